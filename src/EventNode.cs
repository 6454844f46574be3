/*
 * Defines the editor graph node for an interaction event whose kind is set by actionType (click,
 * drag and drop, move, round, matched drag or checkbox), along with its sounds, source and
 * destination objects, and per-step and end actions. SetActionType maps the kind to the node's
 * displayed name and, for ROUND, derives repeated from the destination count. NodeGUI calls
 * SetActionType on every draw before it shows the editable fields. The IsVisible and Descriptor
 * methods feed the inspector attributes on the fields, and getDescName looks up labels in a static
 * table or builds one from the parameter name.
 */
using IxriTix;
using NodeEditorFramework;
using AdvancedInspector;
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

[Node(false, ID)]
public class EventNode : DalsadexNode
{
    [HideInInspector]
    public static new int NODE_WIDTH = 250;
    [HideInInspector]
    public const string ID = "EventNode";
    /// <summary>
    /// Declared new, hiding a base member of the same name, so every read and write of actionType
    /// in this class uses this field.
    /// </summary>
    public new DalsadexDragType actionType;
    public List<GameObject> dstGameObject = new List<GameObject>();
    public List<GameObject> fakeObjects = new List<GameObject>();
    public SoundActionInEvent fakeSound = new SoundActionInEvent();
    public List<GameObject> notfakeObjects = new List<GameObject>();
    /// <summary>
    /// Repeat count; under ROUND it is overwritten by SetActionType and CalculateRepatedIndex with
    /// the destination count, plus one when isCircle is true.
    /// </summary>
    [InspectAttribute("IsVisibleRepeated")]
    public int repeated = 1;
    [InspectAttribute("IsVisibleRound")]
    public bool isCircle = false;
    [InspectAttribute("IsVisibleRound")]
    public GameObject lineGameObject;
    [InspectAttribute("IsVisibleRound")]
    public Color32 lineColor = new Color32(255, 255, 255, 255);
    [InspectAttribute("IsVisibleRound")]
    public float lineWidth = 0.1f;
    [InspectAttribute("IsVisibleRound")]
    public bool resetSteps = false;
    public bool inversion;
    [InspectAttribute("IsVisibleTextures")]
    public List<Texture2D> textures = new List<Texture2D>();
    [InspectAttribute("IsVisibleRound")]
    public Texture2D activeTexture;
    [InspectAttribute("IsVisibleRound")]
    public Texture2D deactiveTexture;

    [InspectAttribute("IsVisibleRound")]
    public List<Texture2D> activeTextures = new List<Texture2D>();
    [InspectAttribute("IsVisibleRound")]
    public List<Texture2D> deactiveTextures = new List<Texture2D>();

    [InspectAttribute("IsVisiblePatternGameObject")]
    public GameObject patterGameObject;
    [InspectAttribute("IsVisibleDurationTime")]
    public float durationTime =0f;
    [InspectAttribute("IsVisiblePatternGameObject")]
    public List<GameObject> compareGameObjects = new List<GameObject>();

    [DescriptorAttribute("endSoundDescriptor")]
    public SoundActionInEvent endSound = new SoundActionInEvent();

    [DescriptorAttribute("stepSoundDescriptor")]
    public SoundActionInEvent stepSound = new SoundActionInEvent();


    [DescriptorAttribute("srcGameObjectDescriptor")]
    public List<GameObject> srcGameObject = new List<GameObject>();

    [DescriptorAttribute("endActionOnGODescriptor")]
    public List<ActionOnGO> endActionOnGO = new List<ActionOnGO>();
   
    [DescriptorAttribute("stepActionOnGODescriptor")]
    public List<ActionOnGO> stepActionOnGO = new List<ActionOnGO>();
    public bool untouchObjAfterFinished = true;

    /// <summary>
    /// Keys are a descriptor method name followed by a DalsadexDragType name. Every entry added in
    /// the static constructor uses MATCH_DRAGGED, so other kinds fall through to the generated
    /// label in getDescName.
    /// </summary>
    private static Dictionary<string, Description> descriptions;
    static EventNode()
    {
        descriptions = new Dictionary<string, Description>();
        // Joining a string and an enum uses the enum's name, so this key is
        // stepSoundDescriptorMATCH_DRAGGED.
        descriptions.Add("stepSoundDescriptor" + DalsadexDragType.MATCH_DRAGGED, new Description("Error sound"));
        descriptions.Add("endSoundDescriptor" + DalsadexDragType.MATCH_DRAGGED, new Description("Ok sound"));
        descriptions.Add("srcGameObjectDescriptor" + DalsadexDragType.MATCH_DRAGGED, new Description("Options GO"));
        descriptions.Add("stepActionOnGODescriptor" + DalsadexDragType.MATCH_DRAGGED, new Description("Error action"));
        descriptions.Add("endActionOnGODescriptor" + DalsadexDragType.MATCH_DRAGGED, new Description("Ok action"));
    }

  
    [HideInInspector]
    public override string GetID
    {
        get
        {
            return ID;
        }
    }
    /// <summary>
    /// NodeGUI calls this on each draw, so the node name follows actionType; a kind not listed in
    /// the switch leaves the name unchanged.
    /// </summary>
    public void SetActionType(DalsadexDragType actionType)
    {
        this.actionType = actionType;
        switch (actionType)
        {
            case DalsadexDragType.CLICK:
                name = "CLICK";
                break;

            case DalsadexDragType.DRAG:
                name = "DRAG & DROP";
                break;
            case DalsadexDragType.MOVE:
                name = "MOVE";
                break;

            case DalsadexDragType.ROUND:
                name = "ROUND";
                // Example: three destination objects with isCircle true give repeated 4; with
                // isCircle false they give 3.
                repeated = dstGameObject.Count + (isCircle ? 1 : 0);
                break;

            case DalsadexDragType.MATCH_DRAGGED:
                name = "MATCH_DRAGGED";
                break;
            case DalsadexDragType.CHECKBOX:
                name = "CHECKBOX";
                break;
        }
    }
    public override Node Create(Vector2 pos)
    {
        EventNode node = ScriptableObject.CreateInstance<EventNode>();
        // Width 200 and height NODE_WIDTH here; SetSize replaces both, making the node NODE_WIDTH
        // wide and 320 high when NodeGUI runs.
        node.rect = new Rect(pos.x, pos.y, 200, NODE_WIDTH);
        node.name = "MOVE";
        node.CreateInput("in", "DalsadexNode");
        node.CreateOutput("out", "DalsadexNode");
        node.dstGameObject = new List<GameObject>();
        node.srcGameObject = new List<GameObject>();
        node.endActionOnGO = new List<ActionOnGO>();
        node.stepActionOnGO = new List<ActionOnGO>();
        node.fakeObjects = new List<GameObject>();
        node.notfakeObjects = new List<GameObject>();
        node.textures = new List<Texture2D>();
        node.activeTextures = new List<Texture2D>();
        node.deactiveTextures = new List<Texture2D>();
        node.lineGameObject = null;
        node.lineColor = new Color32(255, 255, 255, 255);
        node.lineWidth = 0.1f;
        node.resetSteps = false;
        node.durationTime = 0;
        node.isCircle = false;
        node.untouchObjAfterFinished = true;
        // Changes repeated only when actionType is ROUND; other kinds keep the initializer value
        // of 1.
        CalculateRepatedIndex(node);
        return node;
    }

    /// <summary>
    /// Shared by Create, duplicateNode and GetAllUsedGameObjects, so repeated is brought back in
    /// line with dstGameObject at each of those points whenever ROUND is selected.
    /// </summary>
    void CalculateRepatedIndex(EventNode node)
    {
        if (node.actionType == DalsadexDragType.ROUND)
        {
            node.repeated = node.dstGameObject.Count + (node.isCircle ? 1 : 0);
        }
    }

    public override Node duplicateNode(Vector2 pos)
    {
        // Create resets every list and setting first. Each field is then taken from this node:
        // lists through DalsadexUtils.listDuplicate, and sounds through new SoundActionInEvent
        // instances built from this node's sounds.
        var node = (EventNode)Create(pos);
        node.InitBase();
        node.srcGameObject = DalsadexUtils.listDuplicate(srcGameObject);
        node.dstGameObject = DalsadexUtils.listDuplicate(dstGameObject);
        node.textures = DalsadexUtils.listDuplicate(textures);
        node.fakeObjects = DalsadexUtils.listDuplicate(fakeObjects);
        node.notfakeObjects = DalsadexUtils.listDuplicate(notfakeObjects);
        node.repeated = repeated;
        node.actionType = actionType;
        node.endSound = new SoundActionInEvent(endSound);
        node.stepSound = new SoundActionInEvent(stepSound);
        node.fakeSound = new SoundActionInEvent(fakeSound);
        node.endActionOnGO = DalsadexUtils.listDuplicate(endActionOnGO);
        node.stepActionOnGO = DalsadexUtils.listDuplicate(stepActionOnGO);
        node.activeTextures = DalsadexUtils.listDuplicate(activeTextures);
        node.deactiveTextures = DalsadexUtils.listDuplicate(deactiveTextures);
        node.lineGameObject = lineGameObject;
        node.lineColor = lineColor;
        node.lineWidth = lineWidth;
        node.resetSteps = resetSteps;
        node.inversion = inversion;
        node.activeTexture = activeTexture;
        node.deactiveTexture = deactiveTexture;
        node.durationTime = durationTime;
        node.patterGameObject = patterGameObject;
        node.compareGameObjects = DalsadexUtils.listDuplicate(compareGameObjects);
        node.isCircle = isCircle;
        node.untouchObjAfterFinished = untouchObjAfterFinished;
        // Runs after actionType, dstGameObject and isCircle are copied, so a ROUND copy gets
        // repeated derived from its own destination list.
        CalculateRepatedIndex(node);
        return node;
    }
    public override void NodeGUI()
    {
        // Runs before the fields are drawn, so under ROUND a value typed into Repeated on the
        // previous draw is replaced by the derived count.
        SetActionType(actionType);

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
        // A change made here affects the name and repeated on the next draw, when SetActionType
        // runs again at the top of NodeGUI.
        actionType = (DalsadexDragType)showGUIEnum("Action: ", 60, actionType, 120);
        endSound.audioClip = showGUIElement<AudioClip>("Sound: ", 60, endSound.audioClip, 120);
        GUILayout.BeginHorizontal();

        GUILayout.EndHorizontal();
        repeated = showGUIInt("Repeated: ", 60, repeated, 120);
        inversion = showGUIToggle("Inversion: ", 60, inversion, 120);
        // Only the end actions can be edited on the node body; stepActionOnGO is not shown here.
        endActionOnGO = PairActionOnGOFields("Actions", 70, NODE_WIDTH - 20, endActionOnGO, 1);
        GUILayout.EndVertical();
    }

    public void SetSize()
    {
        rect.height = 320f;
        rect.width = NODE_WIDTH;
    }
    public override bool Calculate()
    {
        if (!allInputsReady())
            return false;

        Outputs[0].SetValue(Inputs[0].GetValue<float>() * 5);

        return true;
    }

    public override List<GameObject> GetAllUsedGameObjects()
    {
        // Refreshes repeated first as a side effect. It then gathers the source objects, the
        // destination objects and the obj of each end action and each step action, in that order,
        // without removing duplicates or null entries.
        CalculateRepatedIndex(this);
        var list = new List<GameObject>();
        list.AddRange(srcGameObject);
        list.AddRange(dstGameObject);
        foreach (ActionOnGO actionOnGO in endActionOnGO)
            list.Add(actionOnGO.obj);
        foreach (ActionOnGO actionOnGO in stepActionOnGO)
            list.Add(actionOnGO.obj);
        return list;
    }


    /// <summary>
    /// Each IsVisible method returns true only for the action kinds it names; the InspectAttribute
    /// on a field names the method that applies to it.
    /// </summary>
    bool IsVisibleDurationTime()
    {
        if (actionType == DalsadexDragType.MOVE || actionType == DalsadexDragType.CLICK)
            return true;
        return false;
    }

    bool IsVisibleRepeated()
    {
        if (actionType == DalsadexDragType.ROUND || actionType == DalsadexDragType.CLICK || actionType == DalsadexDragType.MOVE)
            return true;
        return false;
    }
    bool IsVisibleRound()
    {
        if (actionType == DalsadexDragType.ROUND)
            return true;
        return false;
    }
    bool IsVisiblePatternGameObject()
    {
        if (actionType == DalsadexDragType.MATCH_DRAGGED)
            return true;
        return false;
    }

    bool IsVisibleTextures()
    {
        if (actionType == DalsadexDragType.CHECKBOX)
            return true;
        return false;
    }

    /// <summary>
    /// Each Descriptor method passes its own name and the current actionType to getDescName, using
    /// the same name given in the DescriptorAttribute on its field.
    /// </summary>
    public Description stepSoundDescriptor()
    {
        return getDescName("stepSoundDescriptor", actionType);
        
    }
    public Description endSoundDescriptor()
    {
        return getDescName("endSoundDescriptor", actionType);
    }

    public Description srcGameObjectDescriptor()
    {
        return getDescName("srcGameObjectDescriptor", actionType);
    }

    public Description stepActionOnGODescriptor()
    {
        return getDescName("stepActionOnGODescriptor", actionType);
    }

    public Description endActionOnGODescriptor()
    {
        return getDescName("endActionOnGODescriptor", actionType);
    }


    static Description getDescName(string paramName, DalsadexDragType actionType)
    {
        // The key is built the same way as in the static constructor: the parameter name followed
        // by the enum name.
        if (descriptions.ContainsKey(paramName + actionType))
        {
            return descriptions[paramName + actionType];
        }
        else
        {
            // Matches the positions between words: before an uppercase letter that begins a
            // capitalised word after other capitals, before any uppercase letter that follows a
            // non-uppercase character, and between a letter and a non-letter. A space is inserted
            // at each match.
            Regex r = new Regex(@"
                (?<=[A-Z])(?=[A-Z][a-z]) |
                 (?<=[^A-Z])(?=[A-Z]) |
                 (?<=[A-Za-z])(?=[^A-Za-z])", RegexOptions.IgnorePatternWhitespace);
            // Example: endActionOnGODescriptor becomes end Action On GO Descriptor, then end
            // Action On GO, and UppercaseFirst turns it into End Action On GO.
            string niceName = r.Replace(paramName, " ").Replace(" Descriptor", string.Empty);
            return new Description(UppercaseFirst(niceName));
        }
    }

    /// <summary>
    /// Null or empty input returns an empty string, which avoids indexing s[0] on an empty value.
    /// </summary>
    static string UppercaseFirst(string s)
    {
        // Check for empty string.
        if (string.IsNullOrEmpty(s))
        {
            return string.Empty;
        }
        // Return char and concat substring.
        return char.ToUpper(s[0]) + s.Substring(1);
    }


}
