using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif

public class SelectableLabelExample : MonoBehaviour
{
	[SelectableLabel("Test selection")]
	public string test;
}
