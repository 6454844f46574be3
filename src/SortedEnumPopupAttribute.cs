/*
 * Marker attribute with no data that tags an enum field for its drawer.
 */
using UnityEngine;

public class SortedEnumPopupAttribute : PropertyAttribute
{
}
