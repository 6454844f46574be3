/*
 * Menu buttons play an optional click sound, then either quit the application or schedule a scene
 * change one second later, which Update carries out once that time has passed. The pending name
 * and time are shared between the button handlers and Update, and the name "back" returns to the
 * previous scene.
 */
using UnityEngine;

public class ButtonChangeScene : MonoBehaviour {
    public string TutorialSceneName = string.Empty;
    public string OptionSceneName = string.Empty;
    public string PlaySceneName;
    public AudioClip buttonClickSound;
    // Use this for initialization
    void Start () {
        DalsadexGOHelper.Instance.Clear();
    }

    // Update is called once per frame
    void Update () {
		// A zero time means no change has been scheduled yet.
		if (changeSceneTime != 0 && Time.time > changeSceneTime) {
            if (newSceneName == "back")
            {
                DalsadexUtils.backScene();
            }
            else
            {
                DalsadexUtils.changeScene(newSceneName);
            }
		}
	}

	void changeSceneForName(string sceneName)
	{
		// Names of three characters or fewer, including the empty defaults, are ignored; "back"
		// has four, so it passes.
		if (sceneName.Length > 3) {
			newSceneName = sceneName;
			changeSceneTime = Time.time + 1;
		}
	}

	public void ExitGame()
	{
		PlayClickSound ();
		Application.Quit ();
	}

	public void PlayGameScene()
	{
		PlayClickSound ();
		changeSceneForName(PlaySceneName);
	}

	public void OptionsScene()
	{
		PlayClickSound ();
		changeSceneForName(OptionSceneName);
	}

	public void TutorialGameScene()
	{
		PlayClickSound ();
		changeSceneForName(TutorialSceneName);
	}

	void PlayClickSound() {
		if (null != buttonClickSound) {
			DalsadexUtils.playSound (buttonClickSound);
		}
	}

	private string newSceneName;
	private float changeSceneTime = 0;
}
