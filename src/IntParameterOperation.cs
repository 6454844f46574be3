/*
 * Serializable description of one change to a named integer parameter, applied by
 * DalsadexParameter.PerformOperation.
 */
using UnityEngine;

[System.Serializable]
public class IntParameterOperation
{
	public GameObject operationObject;

	public string name;

	public IntParameterOperationType type;

	public int value;
}
