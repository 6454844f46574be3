using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEditor;

namespace NodeEditorFramework
{
	/// <summary>
	/// Base of every node on a NodeCanvas: its rect, knobs and transitions, and the labelled fields
	/// its NodeGUI draws with.
	/// </summary>
	public abstract class Node : ScriptableObject
	{
		public Rect rect; // Position and size on the canvas
		public List<NodeInput> Inputs = new List<NodeInput>();
		public List<NodeOutput> Outputs = new List<NodeOutput>();
		public List<Transition> transitions = new List<Transition>();

		public abstract string GetID { get; }

		public abstract Node Create(Vector2 pos);

		public abstract void NodeGUI();

		public abstract bool Calculate();

		/// <summary>
		/// A new node of the same type at pos; nodes with settings override this to copy them.
		/// </summary>
		public virtual Node duplicateNode(Vector2 pos)
		{
			Node node = Create(pos);
			node.InitBase();
			return node;
		}

		/// <summary>
		/// Readies a new node: its outputs are calculated once, so the nodes after it find them set.
		/// </summary>
		public void InitBase()
		{
			Calculate();
		}

		public NodeInput CreateInput(string inputName, string inputType)
		{
			return NodeInput.Create(this, inputName, inputType);
		}

		public NodeOutput CreateOutput(string outputName, string outputType)
		{
			return NodeOutput.Create(this, outputName, outputType);
		}

		/// <summary>
		/// True when every input is unconnected or its connected output holds a value.
		/// </summary>
		public bool allInputsReady()
		{
			for (int i = 0; i < Inputs.Count; i++)
			{
				if (Inputs[i].connection != null && Inputs[i].connection.value == null)
					return false;
			}
			return true;
		}

		public Enum showGUIEnum(string label, float labelWidth, Enum value, float width)
		{
			BeginField(label, labelWidth);
			value = EditorGUILayout.EnumPopup(value, GUILayout.Width(width));
			GUILayout.EndHorizontal();
			return value;
		}

		public T showGUIElement<T>(string label, float labelWidth, T value, float width) where T : UnityEngine.Object
		{
			BeginField(label, labelWidth);
			value = (T)EditorGUILayout.ObjectField(value, typeof(T), true, GUILayout.Width(width));
			GUILayout.EndHorizontal();
			return value;
		}

		public int showGUIInt(string label, float labelWidth, int value, float width)
		{
			BeginField(label, labelWidth);
			value = EditorGUILayout.IntField(value, GUILayout.Width(width));
			GUILayout.EndHorizontal();
			return value;
		}

		public bool showGUIToggle(string label, float labelWidth, bool value, float width)
		{
			BeginField(label, labelWidth);
			value = EditorGUILayout.Toggle(value, GUILayout.Width(width));
			GUILayout.EndHorizontal();
			return value;
		}

		/// <summary>
		/// The label, then one object field for each entry, and the buttons that add or drop one.
		/// </summary>
		public List<T> ObjectFields<T>(string label, float labelWidth, float width, List<T> objects) where T : UnityEngine.Object
		{
			GUILayout.Label(label, GUILayout.Width(labelWidth));
			for (int i = 0; i < objects.Count; i++)
				objects[i] = (T)EditorGUILayout.ObjectField(objects[i], typeof(T), true, GUILayout.Width(width));
			ListButtons(objects, null);
			return objects;
		}

		/// <summary>
		/// Each action as its type over its object, perRow to a row.
		/// </summary>
		public List<ActionOnGO> PairActionOnGOFields(string label, float labelWidth, float width, List<ActionOnGO> actions, int perRow)
		{
			return PairFields(label, labelWidth, width, actions, perRow, new ActionOnGO(), (action, itemWidth) =>
			{
				action.type = (ActionOnGOType)EditorGUILayout.EnumPopup(action.type, GUILayout.Width(itemWidth));
				action.obj = (GameObject)EditorGUILayout.ObjectField(action.obj, typeof(GameObject), true, GUILayout.Width(itemWidth));
			});
		}

		/// <summary>
		/// Each pair as its count over its texture, perRow to a row.
		/// </summary>
		public List<TexturePair> PairIntFields(string label, float labelWidth, float width, List<TexturePair> pairs, int perRow)
		{
			return PairFields(label, labelWidth, width, pairs, perRow, new TexturePair(), (pair, itemWidth) =>
			{
				pair.count = EditorGUILayout.IntField(pair.count, GUILayout.Width(itemWidth));
				pair.texture = (Texture2D)EditorGUILayout.ObjectField(pair.texture, typeof(Texture2D), true, GUILayout.Width(itemWidth));
			});
		}

		private void BeginField(string label, float labelWidth)
		{
			GUILayout.BeginHorizontal();
			GUILayout.Label(label, GUILayout.Width(labelWidth));
		}

		private List<T> PairFields<T>(string label, float labelWidth, float width, List<T> items, int perRow, T newItem, Action<T, float> drawPair)
		{
			GUILayout.Label(label, GUILayout.Width(labelWidth));
			for (int i = 0; i < items.Count; i += perRow)
			{
				GUILayout.BeginHorizontal();
				for (int j = i; j < i + perRow && j < items.Count; j++)
				{
					GUILayout.BeginVertical();
					drawPair(items[j], width / perRow);
					GUILayout.EndVertical();
				}
				GUILayout.EndHorizontal();
			}
			ListButtons(items, newItem);
			return items;
		}

		private void ListButtons<T>(List<T> items, T newItem)
		{
			GUILayout.BeginHorizontal();
			if (GUILayout.Button("+", GUILayout.Width(20)))
				items.Add(newItem);
			if (GUILayout.Button("-", GUILayout.Width(20)) && items.Count > 0)
				items.RemoveAt(items.Count - 1);
			GUILayout.EndHorizontal();
		}
	}
}
