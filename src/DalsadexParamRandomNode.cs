/*
 * Defines an editor graph node that holds settings for a random parameter: a min/max range, a draw
 * count, target GameObjects with actions, and a parameter name with its own GameObjects. Create
 * builds a fresh node with one input port, one output port and empty lists. duplicateNode starts
 * from Create and copies every setting across. NodeGUI draws only the ports and resizes the node
 * on each draw.
 */
using IxriTix;
using NodeEditorFramework;
using AdvancedInspector;
using UnityEngine;
using System.Collections.Generic;

[Node(false, ID)]
public class DalsadexParamRandomNode : DalsadexNode
{
    /// <summary>
    /// Declared new so that Create and SetSize in this class use 250 instead of the base class
    /// width.
    /// </summary>
    [HideInInspector]
    public static new int NODE_WIDTH = 250;
    [HideInInspector]
    public const string ID = "DalsadexParamRandomNode";

    private const string PARAMETER_RANDOM_NAME = "PARAMETER_RANDOM";
    
    public int randMin;
    public int randMax;
    /// <summary>
    /// Defaults to one, and Create does not set it, so a fresh node keeps this initializer value.
    /// </summary>
    public int randCount = 1;
    public bool firstRandomValueIsGORandomCount;
    public List<GameObject> gameObjects;
    public List<ActionOnGO> actions;

    public string setDalsadexParamName;
    public List<GameObject> setDalsadexParameterGO;

   

    [HideInInspector]
    public override string GetID
    {
        get
        {
            return ID;
        }
    }

    public override Node Create(Vector2 pos)
    {
        DalsadexParamRandomNode node = ScriptableObject.CreateInstance<DalsadexParamRandomNode>();
        node.rect = new Rect(pos.x, pos.y, NODE_WIDTH, 200);
        node.name = PARAMETER_RANDOM_NAME;
        node.CreateInput("in", "DalsadexNode");
        node.CreateOutput("out", "DalsadexNode");
        node.gameObjects = new List<GameObject>();
        node.actions = new List<ActionOnGO>();
        node.setDalsadexParameterGO = new List<GameObject>();
        node.setDalsadexParamName = string.Empty;
        node.firstRandomValueIsGORandomCount = false;
        return node;
    }

    /// <summary>
    /// Create supplies the rect, ports and empty lists first; the lines after it replace each list
    /// with DalsadexUtils.listDuplicate of this node's list and copy the scalar settings.
    /// </summary>
    public override Node duplicateNode(Vector2 pos)
    {
        var node = (DalsadexParamRandomNode)Create(pos);
        node.name = PARAMETER_RANDOM_NAME;
        node.InitBase();
        node.gameObjects = DalsadexUtils.listDuplicate(gameObjects);
        node.actions = DalsadexUtils.listDuplicate(actions);
        node.randMin = randMin;
        node.randMax = randMax;
        node.randCount = randCount;
        node.setDalsadexParameterGO = DalsadexUtils.listDuplicate(setDalsadexParameterGO);
        node.setDalsadexParamName = setDalsadexParamName;
        node.firstRandomValueIsGORandomCount = firstRandomValueIsGORandomCount;
        return node;
    }
    public override void NodeGUI()
    {
        // Renames the node to ID on every draw, replacing the PARAMETER_RANDOM name set by Create
        // and duplicateNode.
        name = ID;
        SetSize();
        GUILayout.BeginVertical();
        
        
        GUILayout.EndVertical();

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
        GUILayout.BeginVertical();
        GUILayout.BeginHorizontal();
        GUILayout.EndHorizontal();
        
        GUILayout.EndVertical();


    }

    public void SetSize()
    {
        rect.height = 200f;
        rect.width = NODE_WIDTH;
    }
    /// <summary>
    /// Returns false until every input is ready; then writes the first input, read as a float,
    /// times five to the first output, so an input of 2 gives 10.
    /// </summary>
    public override bool Calculate()
    {
        if (!allInputsReady())
            return false;

        Outputs[0].SetValue(Inputs[0].GetValue<float>() * 5);

        return true;
    }

    /// <summary>
    /// Returns a new empty list on each call; gameObjects, actions and setDalsadexParameterGO are
    /// not included.
    /// </summary>
    public override List<GameObject> GetAllUsedGameObjects()
    {
        var list = new List<GameObject>();
        return list;
    }




}
