/*
 * Path node that takes one input and offers eight path outputs, with a multitasking toggle and
 * per-parameter GameObject lists. multitasking and onTheTrot exclude each other: updateParameters
 * clears onTheTrot whenever multitasking is set. IsVisibleOnTheTrot, which the Inspect attributes
 * name, ties onTheTrot and doNotShuffle to multitasking being off. Each draw enforces that rule,
 * shows the toggle and resizes the node from the parameter count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEditor;
using NodeEditorFramework;
using System.Xml.Serialization;
using AdvancedInspector;

using NodeEditorFramework.Utilities;

/// <summary>
/// Groups one GameObject under paramName with a list of further objects; the copy constructor keeps
/// the same paramName reference and builds objs through listDuplicate.
/// </summary>
[Serializable]
public class TripleGameObject
{
    public GameObject paramName;
    public List<GameObject> objs = new List<GameObject>();
    public TripleGameObject(TripleGameObject tgo)
    {
        this.paramName = tgo.paramName;
        this.objs = DalsadexUtils.listDuplicate(tgo.objs);
    }
    public TripleGameObject()
    {
        this.paramName = null;
        this.objs = new List<GameObject>();
    }
}

[NodeAttribute(false, "Path/Multi Path Node", false)]
public class MultiPathNode : IxriTix.DalsadexNode
{
    public const string ID = "MultiPathNode";
    public override string GetID { get { return ID; } }

    public List<TripleGameObject> parameters = new List<TripleGameObject>();

    public bool multitasking;
    [Inspect("IsVisibleOnTheTrot")]
    public bool onTheTrot;
    public int numberOfPaths;
    [Inspect("IsVisibleOnTheTrot")]
    public bool doNotShuffle;

    /// <summary>
    /// This is an instance field, so Create reads the width from the node it is called on, and the
    /// new node starts with its own default of 170.
    /// </summary>
    private float NODE_WIDTH = 170;

    public override Node Create(Vector2 pos)
    {
        MultiPathNode newNode = ScriptableObject.CreateInstance<MultiPathNode>();

        newNode.rect = new Rect(pos.x, pos.y, NODE_WIDTH, 100);
        newNode.name = "Multi Path";
        newNode.CreateInput("Input", "DalsadexNode");

        newNode.CreateOutput("Path 1", "DalsadexNode");
        newNode.CreateOutput("Path 2", "DalsadexNode");
        newNode.CreateOutput("Path 3", "DalsadexNode");
        newNode.CreateOutput("Path 4", "DalsadexNode");
        newNode.CreateOutput("Path 5", "DalsadexNode");
        newNode.CreateOutput("Path 6", "DalsadexNode");
        newNode.CreateOutput("Path 7", "DalsadexNode");
        newNode.CreateOutput("Path 8", "DalsadexNode");

        updateParameters();
        return newNode;
    }

    public override Node duplicateNode(Vector2 pos)
    {
        MultiPathNode newNode = (MultiPathNode)Create(pos);

        newNode.name = "Multi Path";
        newNode.InitBase();

        newNode.multitasking = multitasking;
        newNode.parameters = DalsadexUtils.listDuplicate(parameters);
        newNode.onTheTrot = onTheTrot;
        newNode.numberOfPaths = numberOfPaths;
        newNode.doNotShuffle = doNotShuffle;

        // Re-applies the multitasking rule to the copied flags, so the copy never has both
        // onTheTrot and multitasking set.
        newNode.updateParameters();

        return newNode;
    }

    private void updateParameters()
    {
        // Clear 'on the trot' when 'multitasking' is true
        if (multitasking)
            onTheTrot = false;
    }

    public override void NodeGUI()
    {
        // This runs before the toggle below, so turning multitasking on clears onTheTrot on the
        // next draw rather than on this one.
        updateParameters();

        GUILayout.BeginHorizontal();
        GUILayout.BeginVertical();
        Inputs[0].DisplayLayout();
        GUILayout.EndVertical();

        GUILayout.BeginVertical();
        for (int i = 0; i < Outputs.Count; i++)
        {
            Outputs[i].DisplayLayout();
        }
        GUILayout.EndVertical();
        GUILayout.EndHorizontal();
        multitasking = showGUIToggle("Multitasking", 70, multitasking, NODE_WIDTH-70);

        SetSize();
    }

    private void SetSize()
    {
        // With one input and eight outputs the socket term is 160, so the node is 212 high plus 18
        // per parameter; two parameters give 248.
        rect.height = 30 + 20 * Mathf.Max(Inputs.Count, Outputs.Count) + 22 + 18 * parameters.Count;
        rect.width = NODE_WIDTH;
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
        List<GameObject> res = new List<GameObject>();
        // Only the objs lists are flattened; no paramName object is included.
        foreach (TripleGameObject tgo in parameters)
        {
            res.AddRange(tgo.objs);
        }

        return res;
    }

    private bool IsVisibleOnTheTrot()
    {
        return (!multitasking);
    }
}
