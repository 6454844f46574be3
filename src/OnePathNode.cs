/*
 * Path node with one input and four path outputs that keeps no data of its own. Create sets the
 * sockets and a fixed 100 by 100 rect, and NodeGUI draws the single input beside the outputs.
 * Calculate writes to the first output once all inputs are ready.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEditor;
using NodeEditorFramework;
using System.Xml.Serialization;
using AdvancedInspector;

using NodeEditorFramework.Utilities;

[NodeAttribute(false, "Path/One Path Node", false)]
public class OnePathNode : IxriTix.DalsadexNode
{
    public const string ID = "OnePathNode";
    public override string GetID { get { return ID; } }

    public override Node Create(Vector2 pos)
    {
        OnePathNode newNode = ScriptableObject.CreateInstance<OnePathNode>();

        newNode.rect = new Rect(pos.x, pos.y, 100, 100);
        newNode.name = "One Path";
        newNode.CreateInput("Input", "DalsadexNode");

        newNode.CreateOutput("Path 1", "DalsadexNode");
        newNode.CreateOutput("Path 2", "DalsadexNode");
        newNode.CreateOutput("Path 3", "DalsadexNode");
        newNode.CreateOutput("Path 4", "DalsadexNode");

        return newNode;
    }

    public override void NodeGUI()
    {
        GUILayout.BeginHorizontal();
        GUILayout.BeginVertical();
        // Only the first input is drawn, and Create makes exactly one.
        Inputs[0].DisplayLayout();
        GUILayout.EndVertical();

        GUILayout.BeginVertical();
        for (int i = 0; i < Outputs.Count; i++)
        {
            Outputs[i].DisplayLayout();
        }
        GUILayout.EndVertical();
        GUILayout.EndHorizontal();
    }

    public override bool Calculate()
    {
        if (!allInputsReady())
            return false;

        Outputs[0].SetValue<float>(Inputs[0].GetValue<float>() * 5);
        return true;
    }

    public override List<GameObject> GetAllUsedGameObjects()
    {
        // Returns a new empty list on each call, since this node holds no GameObjects.
        return new List<GameObject>();
    }
}
