using System;
using System.Collections.Generic;
using UnityEngine;

namespace NodeEditorFramework
{
	// Class handling Transitions between different Nodes
	public class Transition : ScriptableObject
	{
		public Node startNode; // The Node the Transition starts at
		public Node endNode; // The Node the Transition leads to

		public List<Func<Transition, bool>>
			conditions; // Conditions Functions for this transition to succeed (all need to be true)

		// To start, the transition has to be added to the Transition List of the start and end Nodes

		// Checks if all conditions are met
		public bool conditionsMet()
		{
			// An empty list counts as met, and checking stops at the first false condition.
			for (int i = 0; i < conditions.Count; i++)
			{
				if (!conditions[i](this))
					return false;
			}
			return true;
		}

		// Create a new instance of this class
		public static Transition Create(Node fromNode, Node toNode)
		{
			// Returns null when either node's type disallows transitions, so callers must check
			// for it.
			if (!NodeTypes.getNodeData(fromNode).transitions || !NodeTypes.getNodeData(toNode).transitions)
				return null;

			Transition newTransition = CreateInstance<Transition>();
			newTransition.name = "Transition " + fromNode.name + "-" + toNode.name;
			newTransition.startNode = fromNode;
			newTransition.endNode = toNode;
			newTransition.conditions = new List<Func<Transition, bool>>();
			// Registered on both nodes so that either one can reach it and Delete can remove it
			// from both.
			fromNode.transitions.Add(newTransition);
			toNode.transitions.Add(newTransition);

			return newTransition;
		}

		// Deleting
		public void Delete()
		{
			startNode.transitions.Remove(this);
			endNode.transitions.Remove(this);
			// After this the object is destroyed, so any remaining references must not be used.
			DestroyImmediate(this);
		}
	}
}
