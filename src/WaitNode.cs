/*
 * Defines an editor graph node for a wait step. It holds a repeat count and step time, end and
 * step sounds and actions, and conditions on textures, objects, integer parameters and collider
 * holders. Create sets up the ports and empty action and condition lists, and duplicateNode copies
 * every setting onto a node from Create. NodeGUI edits only the end sound clip, the repeat count
 * and the end actions on the node body.
 */
using IxriTix;
using NodeEditorFramework;
using AdvancedInspector;
using UnityEngine;
using System.Collections.Generic;

[Node(false, ID)]
public class WaitNode : DalsadexNode
{
    /// <summary>
    /// Hides the base width. At 180 the node is narrower, and PairActionOnGOFields in NodeGUI gets
    /// a width of 160.
    /// </summary>
    [HideInInspector]
    public static new int NODE_WIDTH = 180;
    [HideInInspector]
    public const string ID = "WaitNode";
    public int repeated = 1;
    public float stepTime = 0;
    [HideInInspector]
    public bool showHideWithSubobjects;
    
    public SoundActionInEvent endSound = new SoundActionInEvent();
    public SoundActionInEvent stepSound = new SoundActionInEvent();
    public List<ActionOnGO> endActionOnGO = new List<ActionOnGO>();
    public List<ActionOnGO> stepActionOnGO = new List<ActionOnGO>();
    public List<Texture2D> conditionTextures = new List<Texture2D>();

    public List<GameObject> conditionObjects = new List<GameObject>();
    public List<GameObject> conditionObjectComparsion = new List<GameObject>();
    public List<IntParameterCondition> intParameterConditions = new List<IntParameterCondition>();
    public List<GameObject> activeCollidersInGO = new List<GameObject>();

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
        WaitNode node = ScriptableObject.CreateInstance<WaitNode>();
        // Width 200 and height 180 here; SetSize replaces them, making the node 180 wide and 250
        // high when NodeGUI runs.
        node.rect = new Rect(pos.x, pos.y, 200, NODE_WIDTH);
        node.name = "WAIT_NODE";
        node.CreateInput("in", "DalsadexNode");
        node.CreateOutput("out", "DalsadexNode");
        // intParameterConditions and activeCollidersInGO are not reset here and keep their field
        // initializers.
        node.endActionOnGO = new List<ActionOnGO>();
        node.stepActionOnGO = new List<ActionOnGO>();
        node.conditionTextures = new List<Texture2D>();
        node.conditionObjects = new List<GameObject>();
        node.conditionObjectComparsion = new List<GameObject>();
        return node;
    }

    public override Node duplicateNode(Vector2 pos)
    {
        var node = (WaitNode)Create(pos);
        // The name set here is replaced by ID when NodeGUI next draws the node.
        node.name = "WAIT";
        node.InitBase();
        node.repeated = repeated;
        node.endSound = new SoundActionInEvent(endSound);
        node.stepSound = new SoundActionInEvent(stepSound);
        node.endActionOnGO = DalsadexUtils.listDuplicate(endActionOnGO);
        node.stepActionOnGO = DalsadexUtils.listDuplicate(stepActionOnGO);
        node.conditionObjects = DalsadexUtils.listDuplicate(conditionObjects);
        node.conditionObjectComparsion = DalsadexUtils.listDuplicate(conditionObjectComparsion);
        node.conditionTextures = DalsadexUtils.listDuplicate(conditionTextures);
        node.intParameterConditions = DalsadexUtils.listDuplicate(intParameterConditions);
        node.activeCollidersInGO = DalsadexUtils.listDuplicate(activeCollidersInGO);
        node.showHideWithSubobjects = showHideWithSubobjects;
        node.stepTime = stepTime;
        return node;
    }
    public override void NodeGUI()
    {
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
        endSound.audioClip = showGUIElement<AudioClip>("Sound: ", 60, endSound.audioClip, 120);
        GUILayout.BeginHorizontal();

        GUILayout.EndHorizontal();
        repeated = showGUIInt("Repeated: ", 60, repeated, 120);
        endActionOnGO = PairActionOnGOFields("Actions", 70, NODE_WIDTH-20, endActionOnGO, 1);
        GUILayout.EndVertical();


    }

    public void SetSize()
    {
        rect.height = 250f;
        rect.width = NODE_WIDTH;
    }
    /// <summary>
    /// Returns false until every input is ready; then writes the first input, read as a float,
    /// times five to the first output.
    /// </summary>
    public override bool Calculate()
    {
        if (!allInputsReady())
            return false;

        Outputs[0].SetValue(Inputs[0].GetValue<float>() * 5);

        return true;
    }

    /// <summary>
    /// Collects the obj of each end action and then of each step action, keeping duplicates and
    /// nulls; the condition object lists and activeCollidersInGO are not included.
    /// </summary>
    public override List<GameObject> GetAllUsedGameObjects()
    {
        var list = new List<GameObject>();

        foreach (ActionOnGO actionOnGO in endActionOnGO)
            list.Add(actionOnGO.obj);
        foreach (ActionOnGO actionOnGO in stepActionOnGO)
            list.Add(actionOnGO.obj);
        return list;
    }




}
