/*
 * Attaches a fixed text to a field for its property drawer.
 */
using UnityEngine;

public class SelectableLabelAttribute : PropertyAttribute
{
	public string text;

	public SelectableLabelAttribute(string text)
	{
		this.text = text;
	}
}
