using IxriTix;
using NodeEditorFramework;
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The end of a path: after secondsBeforeExit its clip plays and the game leaves the scene, for
/// changeSceneTo when that scene is in the build, else back to the previous one.
/// </summary>
[Node(false, ID)]
public class EndNode : DalsadexNode
{
    public const string ID = "EndNode";
    public float secondsBeforeExit;
    public AudioClip audioClip;
    public string changeSceneTo;
    /// <summary>
    /// When the exit happens; 0 until KGAlgorithm starts counting.
    /// </summary>
    [NonSerialized]
    public float endTime;

    public override string GetID
    {
        get
        {
            return ID;
        }
    }

    public override Node Create(Vector2 pos)
    {
        EndNode node = ScriptableObject.CreateInstance<EndNode>();
        node.rect = new Rect(pos.x, pos.y, 200, 80);
        node.name = "END";
        node.CreateInput("in", "DalsadexNode");
        return node;
    }

    public override Node duplicateNode(Vector2 pos)
    {
        var node = (EndNode)Create(pos);
        node.InitBase();
        node.secondsBeforeExit = secondsBeforeExit;
        node.audioClip = audioClip;
        node.changeSceneTo = changeSceneTo;
        return node;
    }

    public override void NodeGUI()
    {
        GUILayout.BeginVertical();
        for (int i = 0; i < Inputs.Count; i++)
        {
            Inputs[i].DisplayLayout();
        }
        audioClip = showGUIElement<AudioClip>("Sound: ", 60, audioClip, 120);
        GUILayout.EndVertical();
    }

    public override bool Calculate()
    {
        return allInputsReady();
    }

    public override List<GameObject> GetAllUsedGameObjects()
    {
        return new List<GameObject>();
    }
}
