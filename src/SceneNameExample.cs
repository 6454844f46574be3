using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif

public class SceneNameExample : MonoBehaviour
{
	[SceneName(true)]
	public string sceneName;

	[SceneName(false)]
	public string sceneName2;
}
