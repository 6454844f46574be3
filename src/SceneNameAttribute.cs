/*
 * Tags a string field for a scene-name drawer; enableOnly defaults to true.
 */
using UnityEngine;

public class SceneNameAttribute : PropertyAttribute
{
	public int selectedValue;
	public bool enableOnly = true;

	public SceneNameAttribute(bool enableOnly = true)
	{
		this.enableOnly = enableOnly;
	}
}
