/*
 * Declares enumerations that pick an action to run on a game object and say how an integer
 * parameter is compared or changed.
 */
using UnityEngine;
using System;
using Crosstales.RTVoice.Demo;
using Crosstales.RTVoice;

public enum ActionOnGOType{
	SHOW, HIDE, NEXT_STATE, PREV_STATE, CHANGE_TEXTURE
	, ANIMATION_START, ANIMATION_STOP, COPY_SRC, COPY
	, DEACTIVATE, CHECKBOX, PLAY_SOUND
	, ORDER_ON_SCREEN, PARAMETER_ACTION, ANIMATION_PARAM_CHANGE, ACTIVATE, MOVE_TO_POSITION, ANIMATION_PARAMETER_ACTION, COPY_DALSADEX_PARAMETER
};

[Serializable]
public enum IntParameterConditionType
{
    /// <summary>
    /// Numbering starts at 1, so zero, the default of an unset field, matches no named condition.
    /// </summary>
    EQUAL = 1,
    GREATER,
    LESS,
    GREATER_OR_EQUAL,
    LESS_OR_EQUAL,
    EQUAL_TO_OTHER_OBJECT,
    GREATER_THAN_OTHER_OBJECT,
    LESS_THAN_OTHER_OBJECT,
    GREATER_OR_EQUAL_THAN_OTHER_OBJECT,
    LESS_OR_EQUAL_THAN_OTHER_OBJECT
}
[Serializable]
public enum IntParameterOperationType
{
    /// <summary>
    /// Also starts at 1; zero is no named operation.
    /// </summary>
    ADD = 1,
    SUBTRACT,
    INCREASE,
    DECREASE,
    SET
}
