/*
 * Returns to the previous scene through DalsadexUtils.backScene after a touch exit or mouse click.
 * It waits for an optional clip plus a tenth of a second before leaving.
 */
using UnityEngine;
using IxriTix;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

public class backToMenu : MonoBehaviour {

    private float changeSceneTime;
    private AudioClip audioClip;
    private string changeSceneName = string.Empty;
   
    public void changeSceneIfNeeded()
    {
        // changeSceneTime 0 means no exit is pending. The name "back" goes to backScene, and any
        // other name goes to DalsadexUtils.changeScene.
        if (changeSceneTime != 0 && changeSceneTime < Time.time)
        {
            if (changeSceneName == "back"){
                DalsadexUtils.backScene();
            }
            else{
                DalsadexUtils.changeScene(changeSceneName);
            }
        }
    }

    // Use this for initialization
    void Start () {
	
	}

    void Update()
    {
        changeSceneIfNeeded();
    }

    public void OnTouchExit()
    {
        exitFromScene();
    }

    public void OnMouseDown()
    {
        exitFromScene();
    }

    private void exitFromScene()
    {
        changeSceneName = "back";
        if (audioClip != null) {
            DalsadexUtils.playSound(audioClip);
            // A 2-second clip started at Time.time 7 schedules the change just after 9.1.
            changeSceneTime = Time.time + audioClip.length + 0.1f;
        } else {
            changeSceneTime = Time.time + 0.1f;
        }
    }
}
