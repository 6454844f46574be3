/*
 * Defines the graph's entry node. It has an output port but no input, and it stores objects, a
 * HIDE or SHOW action and a flag for child objects. duplicateNode copies these onto a node built
 * by Create. NodeGUI draws only the ports, and GetAllUsedGameObjects returns the stored objects.
 */
using IxriTix;
using NodeEditorFramework;
using AdvancedInspector;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[Node(false, ID)]
public class StartNode : DalsadexNode
{
    public const string ID = "StartNode";
    public bool withChildObjects;
    [Inspect]
    [Restrict("ValidEnumValues")]
    public ActionOnGOType type;
    [Collection]
    public List<GameObject> objects = new List<GameObject>();

    public override string GetID
    {
        get
        {
            return ID;
        }
    }
    /// <summary>
    /// Supplies the only values the Restrict attribute on type offers, HIDE and SHOW.
    /// </summary>
    IList ValidEnumValues()
    {
        return new[] { ActionOnGOType.HIDE, ActionOnGOType.SHOW };
    }

    public override Node Create(Vector2 pos)
    {
        StartNode node = ScriptableObject.CreateInstance<StartNode>();
        // A fixed 100 by 60 rect; this class has no SetSize, so NodeGUI keeps the size set here.
        node.rect = new Rect(pos.x, pos.y, 100, 60);
        node.name = "START";
        node.withChildObjects = false;

        // Only an output port is created, so the input loop in NodeGUI has no ports from Create to
        // draw.
        node.CreateOutput("out", "DalsadexNode");
        return node;
    }

    public override Node duplicateNode(Vector2 pos)
    {
        var node = (StartNode)Create(pos);
        node.withChildObjects = withChildObjects;
        node.type = type;
        node.objects = DalsadexUtils.listDuplicate(objects);
        return node;
    }

    public override void NodeGUI()
    {
        GUILayout.BeginHorizontal();
        GUILayout.BeginVertical();
        for (int i = 0; i < Inputs.Count; i++)
        {
            Inputs[i].DisplayLayout();
        }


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

        return true;
    }


    public override List<GameObject> GetAllUsedGameObjects()
    {
        var list = new List<GameObject>();
        list.AddRange(objects);
        return list;
    }


    
}
