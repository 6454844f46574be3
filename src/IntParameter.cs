using UnityEngine;

/// <summary>
/// Its name is the key in DalsadexParameter.intValues, so it must be unique on one object.
/// </summary>
[System.Serializable]
public class IntParameter
{
	public string name;
	public int value;
}
