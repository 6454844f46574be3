/*
 * Describes one action applied to a GameObject: type chooses the action, and the other fields hold
 * its arguments. The predicate methods named in the Inspect attributes tie each optional field to
 * the action types that use it. The copy constructor and listDuplicate give independent action
 * objects, while the GameObject and texture they point to stay shared.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AssemblyCSharpfirstpass
{
	public class ActionOnGOInEvent
	{
		
	}
}

[Serializable]
public class ActionOnGO
{
	public ActionOnGOType type;
	public GameObject obj;
	public Texture2D texture;
	public GameObject copyTextureSource;
	public string animationState;

	[AdvancedInspector.Inspect("IsShowOrHide")] public bool withAllChildObjects;

	[AdvancedInspector.Inspect("IsCopyIntParameterOperation")] public String srcParamName;

	[AdvancedInspector.Inspect("IsIntParameterOperationOrAnimationIntParameter")] public IntParameterOperationType paramType;

	[AdvancedInspector.Inspect("IsIntParameterOperation")] public String paramName;

	[AdvancedInspector.Inspect("IsIntParameterOperationOrAnimationIntParameter")] public int paramValue;

	/// <summary>
	/// Defaults to NEXT_STATE; fields not set here keep their default values, such as null strings
	/// and a paramValue of 0.
	/// </summary>
	public ActionOnGO()
	{
		type = ActionOnGOType.NEXT_STATE;
		obj = null;
		texture = null;
	}

	/// <summary>
	/// Copies every field one by one, so a field added to the class must be added here too or
	/// duplicates lose it. A null action throws.
	/// </summary>
	public ActionOnGO(ActionOnGO action)
	{
		type = action.type;
		obj = action.obj;
		texture = action.texture;
		animationState = action.animationState;
		copyTextureSource = action.copyTextureSource;
		srcParamName = action.srcParamName;
		paramName = action.paramName;
		paramType = action.paramType;
		paramValue = action.paramValue;
		withAllChildObjects = action.withAllChildObjects;
	}

	public ActionOnGO(GameObject obj, ActionOnGOType type, Texture2D texture, String animationState,
		GameObject copyTextureSource,
		String paramName, IntParameterOperationType paramType, int paramValue, bool withAllChildObjects)
	{
		this.type = type;
		this.obj = obj;
		this.texture = texture;
		this.animationState = animationState;
		this.copyTextureSource = copyTextureSource;
		this.paramName = paramName;
		this.paramType = paramType;
		this.paramValue = paramValue;
		this.withAllChildObjects = withAllChildObjects;
	}


	/// <summary>
	/// Each element goes through the copy constructor, so editing a duplicate's fields leaves the
	/// source list unchanged. An empty list gives an empty list, and a null element throws.
	/// </summary>
	public static List<ActionOnGO> listDuplicate(List<ActionOnGO> listToDuplicate)
	{
		List<ActionOnGO> new_list = new List<ActionOnGO>();
		foreach (var item in listToDuplicate)
		{
			new_list.Add(new ActionOnGO(item));
		}

		return new_list;
	}

	bool IsShowOrHide()
	{
		return type == ActionOnGOType.SHOW
		       || type == ActionOnGOType.HIDE
		       || type == ActionOnGOType.ACTIVATE
		       || type == ActionOnGOType.DEACTIVATE;
	}

	bool IsCopyIntParameterOperation()
	{
		return type == ActionOnGOType.COPY_DALSADEX_PARAMETER;
	}

	bool IsIntParameterOperation()
	{
		return type == ActionOnGOType.PARAMETER_ACTION || type == ActionOnGOType.COPY_DALSADEX_PARAMETER;
	}

	/// <summary>
	/// For example, ANIMATION_PARAM_CHANGE shows paramType and paramValue but not paramName,
	/// because IsIntParameterOperation is false for that type.
	/// </summary>
	bool IsIntParameterOperationOrAnimationIntParameter()
	{
		return (type == ActionOnGOType.PARAMETER_ACTION) || (type == ActionOnGOType.ANIMATION_PARAM_CHANGE)
		                                                 || (type == ActionOnGOType.ANIMATION_PARAMETER_ACTION) ||
		                                                 (type == ActionOnGOType.COPY_DALSADEX_PARAMETER);
	}
}
