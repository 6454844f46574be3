using UnityEngine;
using UnityEngine.SceneManagement;

public class ClearPlayerPrefs : MonoBehaviour
{
	public bool clearOnStartInDebug = false;

	private void Start ()
	{
		#if UNITY_EDITOR
		if (clearOnStartInDebug)
			PlayerPrefs.DeleteAll ();
		#endif
	}

	private void Update ()
	{
	}
}
