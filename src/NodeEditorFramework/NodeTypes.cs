using System.Reflection;

namespace NodeEditorFramework
{
	/// <summary>
	/// What the node classes declare about themselves.
	/// </summary>
	public static class NodeTypes
	{
		/// <summary>
		/// The Node attribute of the node's class; a class without one allows transitions.
		/// </summary>
		public static NodeAttribute getNodeData(Node node)
		{
			return node.GetType().GetCustomAttribute<NodeAttribute>() ?? new NodeAttribute(false, node.GetID);
		}
	}
}
