using System;

namespace NodeEditorFramework
{
	/// <summary>
	/// Marks a node class: hide keeps it out of the editor's menu, contextText is its menu entry,
	/// transitions tells whether it may have transitions.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class NodeAttribute : Attribute
	{
		public bool hide;
		public string contextText;
		public bool transitions;

		public NodeAttribute(bool HideNode, string ContextText, bool Transitions = true)
		{
			hide = HideNode;
			contextText = ContextText;
			transitions = Transitions;
		}
	}
}
