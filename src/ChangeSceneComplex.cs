/*
 * Waits until every configured object is in one of its accepted states, then counts down a set
 * number of seconds and loads a named scene. An optional clip plays on the main camera 3.5 seconds
 * before the load, and Escape loads the scene at once.
 */
using UnityEngine;
using System;

/// <summary>
/// Pairs a watched object with three state values, any one of which satisfies the condition.
/// </summary>
[Serializable]
public class ChangeSceneCondition {

    [SerializeField]
    public GameObject who;

    [SerializeField]
    public int acceptableState1;

    [SerializeField]
    public int acceptableState2;

    [SerializeField]
    public int acceptableState3;
}

[Serializable]
public class ChangeSceneComplex : MonoBehaviour {
	private float finishTime;

    private bool audioPlayed;

    [SerializeField]
	public ChangeSceneCondition[] conditions;

	[SerializeField]
	public int seconds;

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

		// An empty conditions array never starts the countdown. The loop checks every condition
		// without stopping early, so one unmet condition holds it back.
		if (!changed && conditions.Length > 0) {
            bool changeSceneTime = true;
            foreach (ChangeSceneCondition condition in conditions){
                if (!conditionSatisfied(condition)){
                        changeSceneTime = false;
                }
            }

			if (changeSceneTime) {
				changed = true;
				finishTime = Time.time + seconds;
			}
		}

        // With seconds 5 armed at Time.time 10, finishTime is 15 and the clip plays once Time.time
        // passes 11.5. If seconds is 3.5 or less, it plays in the same frame that arms the
        // countdown.
        if (!audioPlayed && finishTime != 0 && finishTime < Time.time + 3.5f)
        {
            audioPlayed = true;
            if (audioClip != null)
            {
                Camera.main.GetComponent<AudioSource>().PlayOneShot(audioClip);
            }
        }
        if (finishTime != 0 && finishTime < Time.time)
        {
            Application.LoadLevel(nameofscene);
        }
	}

    //pomocna fce, spusti se pokud je zadana podminka, zda se stav objektu who rovna stavu state
    private bool conditionSatisfied(ChangeSceneCondition condition)
    {
        int state = DalsadexUtils.getState(condition.who);
        if (state == condition.acceptableState1 || state == condition.acceptableState2 || state == condition.acceptableState3)
        {
            return true;
        }
        return false;
    }


}
