/*
 * Holds a clip plus two flags that mark whether it plays for the source, the destination, or both.
 */
using System;
using UnityEngine;

namespace IxriTix
{
	[Serializable]
	public class SoundActionInEvent
	{
		public AudioClip audioClip;
		[HideInInspector] public bool srcSound;
		[HideInInspector] public bool dstSound;

		public SoundActionInEvent()
		{
			this.audioClip = null;
			srcSound = dstSound = false;
		}

		/// <summary>
		/// Shares the same AudioClip reference with the copied object.
		/// </summary>
		public SoundActionInEvent(SoundActionInEvent saie)
		{
			this.audioClip = saie.audioClip;
			this.dstSound = saie.dstSound;
			this.srcSound = saie.srcSound;
		}

		public SoundActionInEvent(bool src, bool dst, AudioClip clip)
		{
			this.audioClip = clip;
			this.srcSound = src;
			this.dstSound = dst;
		}
	}
}
