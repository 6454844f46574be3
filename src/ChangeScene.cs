/*
 * Loads a named scene when Escape is pressed, or a set number of seconds after the watched
 * object's DalsadexState first reaches a target state, playing an optional clip on the main camera
 * when that countdown starts.
 */
using UnityEngine;
using System;

[Serializable]
public class ChangeScene : MonoBehaviour {
    private float finishTime;

    [SerializeField]
	public GameObject who;

	[SerializeField]
	public int state;

	[SerializeField]
	public int seconds = 5;

	[SerializeField]
	public string nameofscene;

	[SerializeField]
	public AudioClip audioClip;

	private bool changed;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

		if (Input.GetKeyUp(KeyCode.Escape))
		{
			Application.LoadLevel(nameofscene);
		}

		if (!changed && who != null) {
			DalsadexState dalsadexState = (DalsadexState)who.GetComponent ("DalsadexState");
			if (dalsadexState != null && dalsadexState.state == state) {
			    changed = true;
				// finishTime stays 0 until armed. A match at Time.time 12 with seconds 5 gives 17,
				// and the scene loads on the first frame after 17.
				finishTime = Time.time + seconds;

                if (audioClip != null)
                {
                    Camera.main.GetComponent<AudioSource>().PlayOneShot(audioClip);
                }
			}
		}

        if (finishTime != 0 && finishTime < Time.time)
        {
            Application.LoadLevel(nameofscene);
        }
	}
}
