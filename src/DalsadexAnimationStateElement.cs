/*
 * Plain data with public fields and no behavior, stored and edited through Unity's serialization.
 */
using System;
using UnityEngine;

/// <summary>
/// Needed so Unity serializes instances of this class nested inside other serialized objects.
/// </summary>
[System.Serializable]
public class DalsadexAnimationStateElement {
	
	[SerializeField]
	public float waitTime;
	[SerializeField]
	public int myStateFrom = 0;
	[SerializeField]
	public int myStateTo;
	[SerializeField]
	public Sprite sprite = null;
	[SerializeField]
	public bool selfSprite = false;
	[SerializeField]
	public DalsadexColidorState colidor2d = null;
	[SerializeField]
	public float scale;
	[SerializeField]
	public float scale_y;
	
}
