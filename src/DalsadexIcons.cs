using UnityEngine;
using System;
using System.Collections.Generic;

public class InAppBuy : MonoBehaviour
{
}

public class DalsadexIcon : MonoBehaviour
{
	/// <summary>
	/// DalsadexRandomIcon sets this to the chosen scene when it loads scene_helpus instead.
	/// </summary>
	public static string nextScene = string.Empty;
	private float changeSceneTime;

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
		// Zero means no switch is pending, and resetting it after firing makes the switch happen
		// once.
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
		// The sound starts now and the scene changes one second later.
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

	static void setScene(IconPair icon_pair)
	{
		DalsadexUtils.changeScene(icon_pair.goToScene);
	}

	/// <summary>
	/// Scans every active GameObject for DalsadexIconScene lists that name this icon. If several
	/// pairs match, each one calls changeScene in turn.
	/// </summary>
	void changeScene()
	{
		var gos = GameObject.FindObjectsOfType<GameObject>();
		foreach (var go in gos)
		{
			var iconsScene = go.GetComponent<DalsadexIconScene>();
			if (iconsScene != null)
			{
				foreach (var icons_pair in iconsScene.icons)
				{
					if (icons_pair.icon == this.gameObject)
					{
						setScene(icons_pair);
					}
				}
			}
		}
	}

	/// <summary>
	/// Plays the sound of each DalsadexIconScene whose list contains this icon, once per matching
	/// pair.
	/// </summary>
	void startChangeScene()
	{
		var gos = GameObject.FindObjectsOfType<GameObject>();
		foreach (var go in gos)
		{
			var iconsScene = go.GetComponent<DalsadexIconScene>();
			if (iconsScene != null)
			{
				foreach (var icons_pair in iconsScene.icons)
				{
					if (icons_pair.icon == this.gameObject)
					{
						DalsadexUtils.playSound(iconsScene.sound);
					}
				}
			}
		}
	}
}

[Serializable]
public class IconPair
{
	public GameObject icon;
	public string goToScene;

	public IconPair()
	{
		icon = null;
		goToScene = string.Empty;
	}

	public IconPair(IconPair ip)
	{
		this.icon = ip.icon;
		this.goToScene = ip.goToScene;
	}

	public IconPair(GameObject go)
	{
		this.icon = go;
		this.goToScene = string.Empty;
	}
}

/// <summary>
/// Init gives every listed icon an DalsadexIcon and a 2D collider, which mouse messages require. A
/// pair with no icon assigned throws.
/// </summary>
[Serializable]
public class DalsadexIconScene : MonoBehaviour
{
	public AudioClip sound;
	public List<IconPair> icons;

	/// <summary>
	/// Created in the constructor so that the list is never null.
	/// </summary>
	public DalsadexIconScene()
	{
		icons = new List<IconPair>();
	}

	// Use this for initialization
	void Start()
	{
		Init();
	}

	// Update is called once per frame
	void Update()
	{
	}

	public void Init()
	{
		foreach (var icon_pair in icons)
		{
			var dalsadexIcon = icon_pair.icon.GetComponent<DalsadexIcon>();
			if (dalsadexIcon == null)
			{
				icon_pair.icon.AddComponent<DalsadexIcon>();
			}

			DalsadexUtils.addCollider2d(icon_pair.icon);
		}
	}

	public void OnTouchEnter()
	{
	}

	public void OnTouchExit()
	{
	}

	public void OnMouseDown()
	{
	}

	public void OnMouseUp()
	{
	}
}
