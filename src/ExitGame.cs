using UnityEngine;

/// <summary>
/// Receives touch exit and mouse down messages but does nothing on either.
/// </summary>
public class ExitGame : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
	}

	public void OnTouchExit()
	{
	}

	public void OnMouseDown()
	{
	}
}
