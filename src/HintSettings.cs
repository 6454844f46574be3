using UnityEngine;

public class HintSettings : MonoBehaviour {
	
	//HINT_STATE
	public int[] notHintStates;
	
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
