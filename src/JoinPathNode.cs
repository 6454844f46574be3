/*
 * Path node that gathers up to eight incoming DalsadexNode connections into one "Path" output and
 * carries a list of actions on GameObjects. Create fixes the sockets and size, and duplicateNode
 * copies the counter and the action list onto a fresh instance. GetAllUsedGameObjects reports the
 * object of every action.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEditor;
using NodeEditorFramework;
using System.Xml.Serialization;
using AdvancedInspector;

using NodeEditorFramework.Utilities;


[NodeAttribute(false, "Path/Join Path Node", false)]
public class JoinPathNode : IxriTix.DalsadexNode
{
    public const string ID = "JoinPathNode";
    public override string GetID { get { return ID; } }

    /// <summary>
    /// Starts at 0 in Create and is copied by duplicateNode; the code here does not otherwise read
    /// or change it.
    /// </summary>
    public int activePathsOnFinish;
    public List<ActionOnGO> afterAction = new List<ActionOnGO>();

    public override Node Create(Vector2 pos)
    {
        JoinPathNode newNode = ScriptableObject.CreateInstance<JoinPathNode>();

        newNode.rect = new Rect(pos.x, pos.y, 100, 100 + 40);
        newNode.name = "Join paths";
        newNode.CreateInput("Input 1", "DalsadexNode");
        newNode.CreateInput("Input 2", "DalsadexNode");
        newNode.CreateInput("Input 3", "DalsadexNode");
        newNode.CreateInput("Input 4", "DalsadexNode");
        newNode.CreateInput("Input 5", "DalsadexNode");
        newNode.CreateInput("Input 6", "DalsadexNode");
        newNode.CreateInput("Input 7", "DalsadexNode");
        newNode.CreateInput("Input 8", "DalsadexNode");
        newNode.CreateOutput("Path", "DalsadexNode");

        newNode.activePathsOnFinish = 0;

        return newNode;
    }

    public override Node duplicateNode(Vector2 pos)
    {
        JoinPathNode newNode = (JoinPathNode)Create(pos);

        newNode.name = "Join paths";
        newNode.InitBase();

        newNode.activePathsOnFinish = activePathsOnFinish;
        newNode.afterAction = DalsadexUtils.listDuplicate(afterAction);

        return newNode;
    }

    public override void NodeGUI()
    {
        // Height is forced back to 140 on every draw, so the node never grows to fit its eight
        // input rows.
        rect.height = 100 + 40;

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


        // Returns false while any input is not ready, leaving the output unset.
        if (!allInputsReady())
            return false;

        Outputs[0].SetValue<float>(Inputs[0].GetValue<float>() * 5);
        return true;
    }

    public override List<GameObject> GetAllUsedGameObjects()
    {
        List<GameObject> res = new List<GameObject>();
        // One entry per action, in list order, and repeated objects are kept.
        foreach (ActionOnGO act in afterAction)
        {
            res.Add(act.obj);
        }
        return res;
    }

}
