/*
 * Describes a test on a named integer parameter of a game object and evaluates it. The test
 * compares either against the condition's own constant or against a parameter on a second object.
 * The condition type makes that choice, and the same choice decides which fields the
 * AdvancedInspector editor shows. A missing object, component or parameter makes the test return
 * false.
 */
using UnityEngine;
using AdvancedInspector;

[System.Serializable]
public class IntParameterCondition 
{
	/// <summary>
	/// Defaults to an equality test against 1 with no objects set.
	/// </summary>
	public IntParameterCondition() {
		this.conditionObject = null;
		this.name = string.Empty;
		this.conditionType = IntParameterConditionType.EQUAL;
		this.value = 1;
		this.secondObject = null;
	}

	/// <summary>
	/// Copies every field, so the copy refers to the same game objects as the source.
	/// </summary>
	public IntParameterCondition(IntParameterCondition cond) 
	{
		this.conditionObject = cond.conditionObject;
		this.conditionType = cond.conditionType;
		this.name = cond.name;
		this.value = cond.value;
		this.secondObject = cond.secondObject;
		this.secondObjectParamName = cond.secondObjectParamName;
	}

	// to secondObject is only active, when we look for a value inside of the object. 
	// in other case we can compare it with a concret value and we need there no second object!
	public GameObject conditionObject;
	public string name;
	public IntParameterConditionType conditionType;
	/// <summary>
	/// Inspect shows value only while IsValueCondition is true, and the two second-object fields
	/// only while it is false.
	/// </summary>
	[Inspect("IsValueCondition")]
	public int value;
	[Inspect("IsNotValueCondition")]
	public GameObject secondObject;
	[Inspect("IsNotValueCondition")]
	public string secondObjectParamName;

	/// <summary>
	/// The five plain comparisons test against value. Every other type, such as the OTHER_OBJECT
	/// ones, needs the second object's parameter.
	/// </summary>
	public bool IsValueCondition()
	{
		switch (conditionType) {
		case IntParameterConditionType.EQUAL:
		case IntParameterConditionType.GREATER:
		case IntParameterConditionType.LESS:
		case IntParameterConditionType.GREATER_OR_EQUAL:
		case IntParameterConditionType.LESS_OR_EQUAL:
			return true;
		default:
			return false;
		}
	}

	private bool IsNotValueCondition()
	{
		return !IsValueCondition ();
	}


	/// <summary>
	/// Null when the object has no DalsadexParameter or no parameter of that name.
	/// </summary>
	public static IntParameter GetIntParameter(GameObject go, string paramName) {
		DalsadexParameter kp = DalsadexGOHelper.Instance.GetDalsadexParameterComponent(go);
		if (null == kp) {
			return null;
		}
		IntParameter intParameter = null;
		if (!kp.intValues.TryGetValue (paramName, out intParameter)) {		
			return null;
		}
		return intParameter;
	}

	/// <summary>
	/// Reads the first parameter from the passed conditionObject, not from the condition's own
	/// field. For example, a parameter of 3 with GREATER and value 2 gives true, and with
	/// LESS_THAN_OTHER_OBJECT and a second parameter of 5 it also gives true.
	/// </summary>
	public static bool conditionSatisfied(GameObject conditionObject, IntParameterCondition condition) {
		if (null == conditionObject) {
			return false;
		}
		DalsadexParameter dalsadexParameter = DalsadexGOHelper.Instance.GetDalsadexParameterComponent(conditionObject);

		if (null == dalsadexParameter) {
			return false;
		}
		IntParameter firstParameter = GetIntParameter (conditionObject, condition.name);
		IntParameter secondParameter = null;

		if (null == firstParameter) {
			return false;
		}
		int value1 = firstParameter.value;
		int value2 = 0;

		// The second parameter is fetched only for other-object types, so a missing second object
		// has no effect on plain comparisons.
		if (!condition.IsValueCondition ()) {
			secondParameter = GetIntParameter (condition.secondObject, condition.secondObjectParamName);
			if (null == secondParameter) {
				return false;
			}
			value2 = secondParameter.value;
		}

		switch (condition.conditionType)
		{
		case IntParameterConditionType.EQUAL:
			return value1 == condition.value;
		case IntParameterConditionType.GREATER:
			return value1 > condition.value;
		case IntParameterConditionType.GREATER_OR_EQUAL:
			return value1  >= condition.value;
		case  IntParameterConditionType.LESS:
			return value1  < condition.value;
		case IntParameterConditionType.LESS_OR_EQUAL:
			return value1 <= condition.value;		
		case IntParameterConditionType.EQUAL_TO_OTHER_OBJECT:
			return value1 == value2;
		case IntParameterConditionType.GREATER_THAN_OTHER_OBJECT:
			return value1 > value2;
		case IntParameterConditionType.GREATER_OR_EQUAL_THAN_OTHER_OBJECT:
			return value1  >= value2;
		case  IntParameterConditionType.LESS_THAN_OTHER_OBJECT:
			return value1  < value2;
		case IntParameterConditionType.LESS_OR_EQUAL_THAN_OTHER_OBJECT:
			return value1 <= value2;
		default:
			return false;
		}
	}

}
