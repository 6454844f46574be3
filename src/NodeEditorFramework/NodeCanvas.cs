using System.Collections.Generic;
using UnityEngine;

namespace NodeEditorFramework
{
	/// <summary>
	/// As a ScriptableObject, a canvas can be stored as an asset.
	/// </summary>
	public class NodeCanvas : ScriptableObject
	{
		public List<Node> nodes = new List<Node>(); // List with active Nodes in the NodeCanvas
	}
}
