using AssemblyCSharpfirstpass;
using UnityEngine;
using System;

[Serializable]
public class DalsadexAction
{
	[SerializeField] public GameObject obj;
	[SerializeField] public int value; // 0 - next state; 1 - prev state; 

	[SerializeField] public DalsadexActionType actionType;
	[SerializeField] public AudioClip audioClip;
	[SerializeField] public AnimationClip animationClip;

	[SerializeField] public DalsadexActionType animatorParamType;
	[SerializeField] public String animatorParam;
	[SerializeField] public int animatorValue;

	/// <summary>
	/// NonSerialized, so it resets on every load. Since Time.time starts at 0, -100 places the last
	/// play 100 seconds in the past and never holds back the first call.
	/// </summary>
	[NonSerialized] 
	[HideInInspector]
	public float lastTimePlayed = -100; //needed for limiting animation recalls, so a recall will only be possible after 1 second
}

/// <summary>
/// Runtime-only record of one touch: its id, where it began and the object it hit. It is not
/// serializable.
/// </summary>
public class DalsadexTouched
{
	public int touchId;
	public Vector3 initPosition;
	public GameObject touchedObject;
}

/// <summary>
/// The StateIn arrays list the states in which the element counts as active.
/// </summary>
[Serializable]
public class DalsadexElement
{
	[SerializeField] public float waittime;

	/// <summary>
	/// Public fields marked HideInInspector are still serialized, so these runtime timers are saved
	/// with the asset.
	/// </summary>
	[HideInInspector] public float nextBehaviourTime;
	[HideInInspector] public float moveTime;
	[SerializeField] public DalsadexDragType dragType;
	[SerializeField] public int myStateFrom;
	[SerializeField] public int myStateTo;
	[SerializeField] public bool srcStateLikeDst;

	[SerializeField] public int[] myStateIn; //used in analisys if this element is activated

	[SerializeField] public GameObject source;
	[SerializeField] public GameObject destation;

	[SerializeField] public int destationStateFrom;
	[SerializeField] public int destationStateTo;
	[SerializeField] public bool dstStateLikeDst;

	[SerializeField] public int[] destationsStateIn; //used in analisys if this element is activated

	[SerializeField] public DalsadexAction[] stateTo; //list of objects to change state when action come
}

/// <summary>
/// Same shape as DalsadexElement but with arrays of sources and destinations. Here the flag is named
/// dstStateLikeSrc, and renaming it drops the values already saved.
/// </summary>
[Serializable]
public class DalsadexElementComplex
{
	[SerializeField] public float waittime;

	[HideInInspector] public float nextBehaviourTime;
	[HideInInspector] public float moveTime;
	[SerializeField] public DalsadexDragType dragType;
	[SerializeField] public int myStateFrom;
	[SerializeField] public int myStateTo;
	[SerializeField] public bool srcStateLikeDst;

	[SerializeField] public int[] myStateIn; //used in analisys if this element is activated

	[SerializeField] public GameObject[] source;
	[SerializeField] public GameObject[] destation;

	[SerializeField] public int destationStateFrom;
	[SerializeField] public int destationStateTo;
	[SerializeField] public bool dstStateLikeSrc;

	[SerializeField] public int[] destationsStateIn; //used in analisys if this element is activated

	[SerializeField] public DalsadexAction[] stateTo; //list of objects to change state when action come
}

/// <summary>
/// One source bound to one destination.
/// </summary>
[Serializable]
public class DalsadexSinglePair
{
	[SerializeField] public GameObject source;
	[SerializeField] public GameObject destation;
	[SerializeField] public bool mixed;
}

/// <summary>
/// Each source is tied to its own destination through pairs instead of two parallel arrays.
/// </summary>
[Serializable]
public class DalsadexPair
{
	[SerializeField] public float waittime;

	[HideInInspector] public float nextBehaviourTime;
	[HideInInspector] public float moveTime;
	[SerializeField] public DalsadexDragType dragType;
	[SerializeField] public int myStateFrom;
	[SerializeField] public int myStateTo;
	[SerializeField] public bool srcStateLikeDst;
	[SerializeField] public int[] myStateIn; //used in analisys if this element is activated


	
	[SerializeField] public DalsadexSinglePair[] pairs;


	[SerializeField] public int destationStateFrom;
	[SerializeField] public int destationStateTo;
	[SerializeField] public bool dstStateLikeSrc;
	[SerializeField] public int[] destationsStateIn; //used in analisys if this element is activated

	[SerializeField] public DalsadexAction[] stateTo; //list of objects to change state when action come
}
