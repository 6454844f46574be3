/*
 * Editor node that holds a list of GameObjects and a list of texture-and-count pairs, both edited
 * through fields drawn in NodeGUI. Create gives it a fixed width and adds no sockets, and
 * duplicateNode copies both lists and the repeated value onto a fresh instance. Each draw resizes
 * the node from the list lengths so the fields fit, and Calculate does no work and reports
 * success.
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
/// Pairs a texture with a count; the parameterless constructor starts with a count of 1 and a null
/// texture, and the copy constructor shares the same Texture2D reference rather than cloning the
/// asset.
/// </summary>
[Serializable]
public class TexturePair
{
    public int count;
    public Texture2D texture;
    public TexturePair(int count, Texture2D texture)
    {
        this.count = count;
        this.texture = texture;
    }
    public TexturePair(TexturePair tp)
    {
        this.count = tp.count;
        this.texture = tp.texture;
    }
    public TexturePair()
    {
        this.count= 1;
        this.texture = null;
    }
}

[NodeAttribute(false, "Change GO View", false)]
public class GameObjectViewNode : NodeEditorFramework.Node
{
	public const string ID = "Change GO View";
	public override string GetID { get { return ID; } }

    public static float NODE_WIDTH = 355;

    public List<GameObject> gameObjects = new List<GameObject>();
    public List<TexturePair> texx = new List<TexturePair>();
    public int repeated = 1;

    public override Node Create(Vector2 pos)
    {
        GameObjectViewNode newNode = ScriptableObject.CreateInstance<GameObjectViewNode>();

        newNode.rect = new Rect(pos.x, pos.y, NODE_WIDTH, 190);
        newNode.name = ID;

        return newNode;
    }

    public override NodeEditorFramework.Node duplicateNode(Vector2 pos)
    {
        GameObjectViewNode newNode = (GameObjectViewNode)Create(pos);

        newNode.InitBase();

        newNode.gameObjects = DalsadexUtils.listDuplicate(gameObjects);
        newNode.repeated = repeated;
        newNode.texx = DalsadexUtils.listDuplicate(texx);

        return newNode;
    }

    public override void NodeGUI()
    {
        GUILayout.BeginHorizontal();
        GUILayout.BeginVertical();
        GUILayout.EndVertical();

        GUILayout.BeginVertical();
        for (int i = 0; i < Outputs.Count; i++)
        {
            Outputs[i].DisplayLayout();
        }
        GUILayout.EndVertical();
        GUILayout.EndHorizontal();

        GUILayout.BeginVertical();
        gameObjects = this.ObjectFields("go: ", 60, NODE_WIDTH - 70, gameObjects);
        GUILayout.EndVertical();

        SetSize();

        texx = PairIntFields("textures", 70, NODE_WIDTH - 20, texx, 4);
    }
    private void SetSize()
    {

        // Fixed chrome plus 20 per socket row, 84 per group of four textures (rounded up, matching
        // the 4 passed to PairIntFields) and 16 per GameObject; with no sockets, 5 textures and 2
        // objects this is 30+0+22+14+168+32+20 = 286.
        rect.height = 30 + 20 * Mathf.Max(Inputs.Count, Outputs.Count) + 22 + 14 + 84f * Mathf.Ceil(texx.Count / 4f) + gameObjects.Count * 16 + 20f;
        rect.width = NODE_WIDTH;

    }
	public override bool Calculate ()
	{
		return true;
	}
}
