/*
 * Defines an editor graph node that holds objects to randomise, position objects and textures,
 * together with a one-texture-per-object flag and a deactivate-hidden flag. Create gives the node
 * empty lists and one input and one output port. duplicateNode copies the settings onto a node
 * made by Create. NodeGUI edits the object, position and texture lists and the texture flag
 * directly on the node body.
 */
using IxriTix;
using NodeEditorFramework;
using AdvancedInspector;
using UnityEngine;
using System.Collections.Generic;

[Node(false, ID)]
public class RandomNode : DalsadexNode
{
    [HideInInspector]
    public static new int NODE_WIDTH = 250;
    [HideInInspector]
    public const string ID = "RandomNode";
    public List<GameObject> randomObjects = new List<GameObject>();
    public List<GameObject> randomPositions = new List<GameObject>();

    public bool oneTexturePerGO;
    public List<Texture2D> randomTextures = new List<Texture2D>();

    public bool deactiviteHidden;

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
        RandomNode node = ScriptableObject.CreateInstance<RandomNode>();
        // Width 200 and height NODE_WIDTH here; SetSize later makes the node 250 wide and 200
        // high.
        node.rect = new Rect(pos.x, pos.y, 200, NODE_WIDTH);
        node.name = ID;
        node.CreateInput("in", "DalsadexNode");
        node.CreateOutput("out", "DalsadexNode");
        node.oneTexturePerGO = false;
        node.randomObjects = new List<GameObject>();
        node.randomPositions = new List<GameObject>();
        node.randomTextures = new List<Texture2D>();
        node.deactiviteHidden = false;
        return node;
    }

    public override Node duplicateNode(Vector2 pos)
    {
        // The name set here after Create is replaced by ID when NodeGUI next draws the node.
        var node = (RandomNode)Create(pos);
        node.name = "WAIT";
        node.InitBase();
        node.oneTexturePerGO = oneTexturePerGO;
        node.randomObjects = DalsadexUtils.listDuplicate(randomObjects);
        node.randomPositions = DalsadexUtils.listDuplicate(randomPositions);
        node.randomTextures = DalsadexUtils.listDuplicate(randomTextures);
        node.deactiviteHidden = deactiviteHidden;
        return node;
    }
    public override void NodeGUI()
    {
        name = ID;
        SetSize();
        GUILayout.BeginVertical();
        randomObjects = ObjectFields<GameObject>("src:", 20, 160, randomObjects);
        randomPositions = ObjectFields<GameObject>("positions:", 60, 100, randomPositions);
        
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
        // deactiviteHidden is not drawn on the node body; only this flag and the three lists are
        // edited here.
        oneTexturePerGO = showGUIToggle("Only one texture per GO: ", 160,  oneTexturePerGO, 120);
        randomTextures = ObjectFields<Texture2D>("texx: ", 60, 120, randomTextures);
        GUILayout.BeginHorizontal();
        GUILayout.EndHorizontal();
       
        GUILayout.EndVertical();
        

    }

    

    public void SetSize()
    {
        rect.height = 200f;
        rect.width = NODE_WIDTH;
    }
    public override bool Calculate()
    {
        if (!allInputsReady())
            return false;

        Outputs[0].SetValue(Inputs[0].GetValue<float>() * 5);

        return true;
    }

    /// <summary>
    /// Only randomObjects is reported; the position and texture lists are not included.
    /// </summary>
    public override List<GameObject> GetAllUsedGameObjects()
    {
        var list = new List<GameObject>();
       list.AddRange(randomObjects);
       return list;
    }


    

}
