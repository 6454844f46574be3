using UnityEngine;
using System.Collections.Generic;
using AssemblyCSharpfirstpass;
using System;

public class DalsadexRandomIcon : MonoBehaviour
{
	public static string nextScene = string.Empty;
	private float changeSceneTime;
	public List<string> randomScenes = new List<string>();

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
		if (changeSceneTime != 0 && changeSceneTime <= Time.time)
		{
			changeScene();
			changeSceneTime = 0;
		}
	}

	public void OnTouchEnter()
	{
	}

	public void OnTouchExit()
	{
		changeSceneTime = Time.time + 1.0f;
		startChangeScene();
	}

	public void OnMouseDown()
	{
	}

	public void OnMouseUp()
	{
		changeSceneTime = Time.time + 1.0f;
		startChangeScene();
	}

	/// <summary>
	/// Goes straight to the target once help-us is removed. Otherwise it stores the target in
	/// DalsadexIcon.nextScene, not this class's own field, and loads scene_helpus.
	/// </summary>
	static void setScene(IconPair icon_pair)
	{
		if (DalsadexUtils.IsHelpUsRemoved())
		{
			DalsadexUtils.changeScene(icon_pair.goToScene);
		}
		else
		{
			DalsadexIcon.nextScene = icon_pair.goToScene;
			DalsadexUtils.changeScene("scene_helpus");
		}
	}

	static void setScene(string sceneName)
	{
		if (DalsadexUtils.IsHelpUsRemoved())
		{
			DalsadexUtils.changeScene(sceneName);
		}
		else
		{
			DalsadexIcon.nextScene = sceneName;
			DalsadexUtils.changeScene("scene_helpus");
		}
	}

	void changeScene()
	{
		System.Random random = new System.Random();
		// The upper bound is exclusive, so the index falls in 0..Count-1. An empty list yields 0,
		// and the lookup then throws.
		int item = random.Next(0, randomScenes.Count);

		setScene(randomScenes[item]);
	}

	/// <summary>
	/// Plays the sound of the first DalsadexIconScene found, whether or not it lists this icon.
	/// </summary>
	void startChangeScene()
	{
		var gos = GameObject.FindObjectsOfType<GameObject>();
		foreach (var go in gos)
		{
			var iconsScene = go.GetComponent<DalsadexIconScene>();
			if (iconsScene != null)
			{
				DalsadexUtils.playSound(iconsScene.sound);
				return;
			}
		}
	}
}
