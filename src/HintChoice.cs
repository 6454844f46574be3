/*
 * Cycles a saved level index through parallel sprite and level-name arrays, showing the sprite and
 * storing the name in PlayerPrefs on every change.
 */
using UnityEngine;

public class HintChoice : MonoBehaviour
{
	[SerializeField]public Sprite[] choiceSprite;
	[SerializeField]public string[] levelName;
	[SerializeField]public AudioClip sound;
	
	// Use this for initialization
	void Start ()
	{
		// A level that was never saved reads as 0; both arrays are indexed with it, so they need
		// matching lengths.
		int level = PlayerPrefs.GetInt("level");
		PlayerPrefs.SetString("levelName", levelName[level]);
		this.GetComponent<SpriteRenderer>().sprite = choiceSprite[level];
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void NextLevelState()
	{
		DalsadexUtils.playSound(sound);
		int level = PlayerPrefs.GetInt("level");
		// Wraps around: with 3 sprites, level 2 becomes 0.
		level = (++level) % choiceSprite.Length;
		PlayerPrefs.SetInt("level", level);
		PlayerPrefs.SetString("levelName", levelName[level]);
		PlayerPrefs.Save();
		this.GetComponent<SpriteRenderer>().sprite = choiceSprite[level];
	}

	public void OnTouchExit()
	{
		NextLevelState();
	}

	public void OnMouseDown()
	{
		NextLevelState();
	}
}
