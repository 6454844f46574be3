using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Name2SoundElement
{
	public string Name;
	public  List<AudioClip> sounds;

	public Name2SoundElement()
	{
		Name = string.Empty;
		sounds = new List<AudioClip>();
	}

	public Name2SoundElement(string name)
	{
		Name = name;
		sounds = new List<AudioClip>();
	}

	public Name2SoundElement(AudioClip[] sounds)
	{
		Name = string.Empty;
		this.sounds = new List<AudioClip>();

		foreach (AudioClip sound in sounds)
		{
			this.sounds.Add(sound);
		}
	}
}
