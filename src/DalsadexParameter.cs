/*
 * Keeps named integer parameters on a game object and applies increase, decrease, add, subtract or
 * set operations to them. Start copies the inspector list into a dictionary keyed by name, and
 * PerformOperation can only find a parameter after that has happened.
 */
using UnityEngine;
using System.Collections.Generic;

public class DalsadexParameter : MonoBehaviour {
	public List<IntParameter> ints = new List<IntParameter>();
	public Dictionary<string, IntParameter> intValues = new Dictionary<string, IntParameter>();
	// Use this for initialization
	void Start () {
		foreach (IntParameter param in ints) {
			// Dictionary.Add throws on a repeated name, so each parameter name must be unique on
			// one object.
			intValues.Add (param.name, param);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}


	/// <summary>
	/// Returns false when the name is unknown or the type is none of the five handled cases. For
	/// example, ADD with value 5 turns 3 into 8 and returns true.
	/// </summary>
	public static bool PerformOperation(IntParameterOperation oper, GameObject calledObject) {
		bool result = false;
		IntParameter intParameter = null;
		ModifyIntParameterOperationObject (oper, calledObject);
		DalsadexParameter dalsadexParameter = oper.operationObject.GetComponent<DalsadexParameter> ();
		if (!dalsadexParameter.intValues.TryGetValue (oper.name, out intParameter)) {
			return false;
		}

		switch (oper.type)
		{
		case IntParameterOperationType.INCREASE:
			intParameter.value++;
			result = true;
			break;
		case IntParameterOperationType.DECREASE:
			intParameter.value--;
			result = true;
			break;
		case IntParameterOperationType.ADD:
			intParameter.value += oper.value;
			result = true;
			break;
		case IntParameterOperationType.SUBTRACT:
			intParameter.value -= oper.value;
			result = true;	
			break;
		case IntParameterOperationType.SET:
			intParameter.value = oper.value;
			result = true;	
			break;
		}
		return result;
	}

	protected static void ModifyIntParameterOperationObject(IntParameterOperation oper, GameObject thisGameObject) {
		// The placeholder name "this" is replaced on the operation itself, so the operation keeps
		// pointing at the calling object afterwards.
		if (oper.operationObject.name == "this") {
			oper.operationObject = thisGameObject;
		}
	}

}
