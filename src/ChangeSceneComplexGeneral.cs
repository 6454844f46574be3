/*
 * Loads a named scene a set number of seconds after every configured object reaches one of its
 * listed accepted states, playing an optional clip on the main camera when the countdown starts.
 * Escape loads the scene at once.
 */
using UnityEngine;
using System;

/// <summary>
/// Pairs a watched object with any number of accepted state values.
/// </summary>
[Serializable]
public class ChangeSceneConditionGeneral
{

    [SerializeField]
    public GameObject who;

    /* napr. {1,2,3, 5} */
    [SerializeField]
    public int[] acceptableStates;
}

[Serializable]
public class ChangeSceneComplexGeneral :  MonoBehaviour
{
    private float finishTime;

    [SerializeField]
    public ChangeSceneConditionGeneral[] conditions;

    [SerializeField]
    public int seconds = 5;

    [SerializeField]
    public string nameofscene;

    [SerializeField]
    public AudioClip audioClip;

    private bool changed;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            Application.LoadLevel(nameofscene);
        }

        // An empty conditions array never arms the countdown, and changed makes arming happen only
        // once.
        if (!changed && conditions.Length > 0)
        {
            bool changeSceneTime = true;
            foreach (ChangeSceneConditionGeneral condition in conditions)
            {
                if (!conditionSatisfied(condition))
                {
                    changeSceneTime = false;
                }
            }

            if (changeSceneTime)
            {
                changed = true;
                // finishTime 0 means not armed. With seconds 5 armed at Time.time 20, the scene
                // loads on the first frame after 25.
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

    //pomocna fce, spusti se pokud je zadana podminka, zda se stav objektu who rovna stavu state
    private bool conditionSatisfied(ChangeSceneConditionGeneral condition)
    {
        int state = DalsadexUtils.getState(condition.who);
        int[] acceptableStates = condition.acceptableStates;
        // An empty acceptableStates array matches nothing, so that condition blocks the change. A
        // state of 5 checked against {1,2,3,5} matches on the fourth entry.
        foreach (int curState in acceptableStates)
        {
            if (state == curState)
            {
                return true;
            }
        }
        return false;
    }


}
