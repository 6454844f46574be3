/*
 * Runs xUnit checks, built on reflection, against each node type the editor handles: creation,
 * duplication, GUI sizing and naming, value calculation, transitions, connection types,
 * used-object lists and the inspector attributes. Every node comes from one factory that places it
 * at (10, 20), so each rect assertion expects that origin. The duplication and used-object tests
 * drive the same field-setting helper with field names taken from the test data. That helper
 * points every object reference at one GameObject, so later checks can match results against that
 * single object or against its name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using AdvancedInspector;
using IxriTix;
using NodeEditorFramework;
using UnityEngine;
using Xunit;

/// <summary>
/// What the node editor calls on the project's nodes, on every node type.
/// </summary>
public class NodeEditorTests
{
	static Node New(Type type)
	{
		// The Create position (10, 20) becomes the rect origin that the Create, Draw and size
		// tests assert.
		return ((Node)ScriptableObject.CreateInstance(type)).Create(new Vector2(10, 20));
	}

	/// <summary>Gives each named field of the node a value other than its default, every object being go.</summary>
	static void Fill(Node node, GameObject go, params string[] fields)
	{
		// A name the type doesn't declare as a public field gives a null FieldInfo, so reading
		// FieldType fails with NullReferenceException.
		foreach (string name in fields)
		{
			FieldInfo f = node.GetType().GetField(name);
			Type t = f.FieldType;
			// A field of a type not listed here throws ArgumentException carrying the field's
			// name. The (object) cast on the TexturePair branch gives the whole conditional chain
			// the type object. For an enum, the value at index 1 of Enum.GetValues is used, so an
			// enum with a single value throws IndexOutOfRangeException.
			object value =
				t == typeof(bool) ? true :
				t == typeof(int) ? 3 :
				t == typeof(float) ? 2.5f :
				t == typeof(string) ? "x" :
				t.IsEnum ? Enum.GetValues(t).GetValue(1) :
				t == typeof(List<GameObject>) ? new List<GameObject> { go } :
				t == typeof(List<Texture2D>) ? new List<Texture2D> { GameScene.Texture("t") } :
				t == typeof(List<ActionOnGO>) ? new List<ActionOnGO> { GameScene.Act(ActionOnGOType.SHOW, go) } :
				t == typeof(List<TripleGameObject>) ? new List<TripleGameObject> { new TripleGameObject { objs = { go } } } :
				t == typeof(List<TexturePair>) ? (object)new List<TexturePair> { new TexturePair(2, GameScene.Texture("t")) } :
				throw new ArgumentException(name);
			f.SetValue(node, value);
		}
	}

	/// <summary>What a field's value stands for: a list's entries by the objects they hold.</summary>
	static object Key(object value)
	{
		// Scalars and strings pass through unchanged and compare by Equals. A list becomes a
		// comma-joined string of its entries. For example, a list holding one SHOW action on "go"
		// becomes "SHOW go", so a copied list can equal the original without being the same
		// object.
		if (!(value is IList list)) return value;
		return string.Join(",", list.Cast<object>().Select(e =>
			e is ActionOnGO a ? a.type + " " + a.obj.name :
			e is TripleGameObject p ? p.objs[0].name :
			e is TexturePair tp ? tp.count + " " + tp.texture.name : ((UnityEngine.Object)e).name));
	}

	// Create
	[Theory]
	[InlineData(typeof(StartNode), "START", 0, 1, 100, 60)]
	[InlineData(typeof(EventNode), "MOVE", 1, 1, 200, 250)]
	[InlineData(typeof(WaitNode), "WAIT_NODE", 1, 1, 200, 180)]
	[InlineData(typeof(RandomNode), "RandomNode", 1, 1, 200, 250)]
	[InlineData(typeof(MultiPathNode), "Multi Path", 1, 8, 170, 100)]
	[InlineData(typeof(JoinPathNode), "Join paths", 8, 1, 100, 140)]
	[InlineData(typeof(OnePathNode), "One Path", 1, 4, 100, 100)]
	[InlineData(typeof(GameObjectViewNode), "Change GO View", 0, 0, 355, 190)]
	[InlineData(typeof(DalsadexParamRandomNode), "PARAMETER_RANDOM", 1, 1, 250, 200)]
	[InlineData(typeof(EndNode), "END", 1, 0, 200, 80)]
	public void CreateGivesNameRectAndTintedDalsadexKnobs(Type type, string name, int inputs, int outputs, float width, float height)
	{
		// Each row gives the expected name, knob counts and initial size. These can differ from
		// the sizes after NodeGUI that the Draw test checks.
		Node node = New(type);

		Assert.IsType(type, node);
		Assert.Equal(name, node.name);
		Assert.Equal(new Rect(10, 20, width, height), node.rect);
		Assert.Equal(inputs, node.Inputs.Count);
		Assert.Equal(outputs, node.Outputs.Count);
		// Inputs and outputs are checked together. Every knob belongs to the node, uses the
		// DalsadexNode connection type, and carries a texture filled with yellow, the colour tied
		// to that type further down.
		foreach (NodeKnob knob in node.Inputs.Cast<NodeKnob>().Concat(node.Outputs))
		{
			Assert.Same(node, knob.body);
			Assert.Equal("DalsadexNode", knob.type);
			Assert.Equal(knob is NodeInput ? "Textures/In_Knob.png" : "Textures/Out_Knob.png", knob.texturePath);
			Assert.All(knob.knobTexture.GetPixels(), c => Assert.Equal(Color.yellow, c));
		}
	}

	// Duplicate
	[Theory]
	[InlineData(typeof(StartNode), "withChildObjects", "type", "objects")]
	[InlineData(typeof(EventNode), "actionType", "repeated", "inversion", "lineWidth", "srcGameObject", "dstGameObject", "compareGameObjects", "textures", "endActionOnGO")]
	[InlineData(typeof(WaitNode), "repeated", "stepTime", "showHideWithSubobjects", "endActionOnGO", "conditionObjects", "conditionTextures")]
	[InlineData(typeof(RandomNode), "oneTexturePerGO", "deactiviteHidden", "randomObjects", "randomPositions", "randomTextures")]
	[InlineData(typeof(MultiPathNode), "multitasking", "numberOfPaths", "doNotShuffle", "parameters")]
	[InlineData(typeof(JoinPathNode), "activePathsOnFinish", "afterAction")]
	[InlineData(typeof(OnePathNode))]
	[InlineData(typeof(GameObjectViewNode), "repeated", "gameObjects", "texx")]
	[InlineData(typeof(DalsadexParamRandomNode), "randMin", "randMax", "randCount", "firstRandomValueIsGORandomCount", "setDalsadexParamName", "gameObjects", "actions", "setDalsadexParameterGO")]
	[InlineData(typeof(EndNode), "secondsBeforeExit", "changeSceneTo")]
	public void DuplicateCopiesTheSettingsIntoANewNode(Type type, params string[] fields)
	{
		// The node is filled with one fresh GameObject named "go", so Key sees "go" in every list
		// it reduces.
		new GameScene();
		Node node = New(type);
		Fill(node, new GameObject("go"), fields);

		// The copy is placed at (50, 60) but keeps the original's width and height.
		Node copy = node.duplicateNode(new Vector2(50, 60));

		Assert.IsType(type, copy);
		Assert.NotSame(node, copy);
		Assert.Equal(new Rect(50, 60, node.rect.width, node.rect.height), copy.rect);
		Assert.Equal(node.Inputs.Count, copy.Inputs.Count);
		Assert.Equal(node.Outputs.Count, copy.Outputs.Count);
		foreach (string name in fields)
		{
			FieldInfo f = type.GetField(name);
			Assert.Equal(Key(f.GetValue(node)), Key(f.GetValue(copy)));
			// Any reference-typed field other than string must hold a separate object in the copy.
			// A duplicated list that still shared its instance with the original would fail here,
			// even if its contents matched.
			if (f.FieldType.IsClass && f.FieldType != typeof(string))
				Assert.NotSame(f.GetValue(node), f.GetValue(copy));
		}
	}

	// Draw
	[Theory]
	[InlineData(typeof(StartNode), "START", 100, 60)]
	[InlineData(typeof(EventNode), "MOVE", 250, 320)]
	[InlineData(typeof(WaitNode), "WaitNode", 180, 250)]
	[InlineData(typeof(RandomNode), "RandomNode", 250, 200)]
	[InlineData(typeof(MultiPathNode), "Multi Path", 170, 212)]
	[InlineData(typeof(JoinPathNode), "Join paths", 100, 140)]
	[InlineData(typeof(OnePathNode), "One Path", 100, 100)]
	[InlineData(typeof(GameObjectViewNode), "Change GO View", 355, 86)]
	[InlineData(typeof(DalsadexParamRandomNode), "DalsadexParamRandomNode", 250, 200)]
	[InlineData(typeof(EndNode), "END", 200, 80)]
	public void NodeGUISizesAndNamesEachNode(Type type, string name, float width, float height)
	{
		Node node = New(type);

		node.NodeGUI();

		// Some names change after NodeGUI. For example, WaitNode goes from "WAIT_NODE" to
		// "WaitNode", and EventNode grows from 200×250 to 250×320.
		Assert.Equal(name, node.name);
		Assert.Equal(new Rect(10, 20, width, height), node.rect);
	}

	[Fact]
	public void SizeFormulasGrowWithRowsOfTexturesObjectsAndParameters()
	{
		// With no rows, NodeGUI leaves this node 86 high, as the Draw test shows.
		GameObjectViewNode view = (GameObjectViewNode)New(typeof(GameObjectViewNode));
		for (int i = 0; i < 5; i++) view.texx.Add(new TexturePair());
		for (int i = 0; i < 3; i++) view.gameObjects.Add(new GameObject("go"));
		view.NodeGUI();
		// Five textures with three objects give 302.
		Assert.Equal(302, view.rect.height);

		view.texx.RemoveAt(0);
		view.NodeGUI();
		// Removing one texture takes the height down by 84, from 302 to 218.
		Assert.Equal(218, view.rect.height); // four textures fill one row

		MultiPathNode multi = (MultiPathNode)New(typeof(MultiPathNode));
		multi.parameters.Add(new TripleGameObject());
		multi.parameters.Add(new TripleGameObject());
		multi.NodeGUI();
		// Two parameter rows make the height 248, which is 36 more than the 212 the Draw test gets
		// with none.
		Assert.Equal(248, multi.rect.height);
	}

	[Theory]
	[InlineData(DalsadexDragType.MOVE, "MOVE")]
	[InlineData(DalsadexDragType.CLICK, "CLICK")]
	[InlineData(DalsadexDragType.DRAG, "DRAG & DROP")]
	[InlineData(DalsadexDragType.MATCH_DRAGGED, "MATCH_DRAGGED")]
	[InlineData(DalsadexDragType.CHECKBOX, "CHECKBOX")]
	public void EventNodeIsNamedByItsActionTypeAndKeepsRepeated(DalsadexDragType action, string name)
	{
		EventNode node = (EventNode)New(typeof(EventNode));
		node.actionType = action;
		node.repeated = 7;
		// One destination is added, yet repeated stays at 7. Only ROUND, checked next, ties
		// repeated to the destination count. The DRAG row expects the displayed name "DRAG & DROP"
		// rather than the enum name.
		node.dstGameObject.Add(new GameObject("dst"));

		node.NodeGUI();

		Assert.Equal(name, node.name);
		Assert.Equal(7, node.repeated);
	}

	[Fact]
	public void RoundCountsItsDestinationsAndOneMoreOnACircle()
	{
		EventNode node = (EventNode)New(typeof(EventNode));
		node.actionType = DalsadexDragType.ROUND;
		for (int i = 0; i < 3; i++) node.dstGameObject.Add(new GameObject("dst"));

		// With three destinations and no circle, NodeGUI sets repeated to 3.
		node.NodeGUI();
		Assert.Equal("ROUND", node.name);
		Assert.Equal(3, node.repeated);

		node.isCircle = true;
		node.NodeGUI();
		// Marking the path as a circle adds one, giving 4. The duplicate at the next step keeps
		// that 4.
		Assert.Equal(4, node.repeated);
		Assert.Equal(4, ((EventNode)node.duplicateNode(Vector2.zero)).repeated);
	}

	[Fact]
	public void MultitaskingClearsOnTheTrot()
	{
		MultiPathNode node = (MultiPathNode)New(typeof(MultiPathNode));
		node.onTheTrot = true;
		node.NodeGUI();
		// While multitasking is off, NodeGUI leaves onTheTrot set.
		Assert.True(node.onTheTrot);

		node.multitasking = true;
		// Once multitasking is on, a duplicate already has onTheTrot false before any NodeGUI
		// call. NodeGUI then clears it on the original as well.
		Assert.False(((MultiPathNode)node.duplicateNode(Vector2.zero)).onTheTrot);
		node.NodeGUI();
		Assert.False(node.onTheTrot);
	}

	// Values
	[Theory]
	[InlineData(typeof(StartNode), null)]
	[InlineData(typeof(EventNode), 10f)]
	[InlineData(typeof(WaitNode), 10f)]
	[InlineData(typeof(RandomNode), 10f)]
	[InlineData(typeof(MultiPathNode), 10f)]
	[InlineData(typeof(JoinPathNode), 10f)]
	[InlineData(typeof(OnePathNode), 10f)]
	[InlineData(typeof(GameObjectViewNode), null)]
	[InlineData(typeof(DalsadexParamRandomNode), 10f)]
	[InlineData(typeof(EndNode), null)]
	public void CalculateGivesTheConnectedInputTimesFive(Type type, object output)
	{
		Node node = New(type);
		// Only nodes with inputs get a predecessor: an EventNode whose first output is preset to
		// 2f, joined in front.
		if (node.Inputs.Count > 0)
		{
			EventNode before = (EventNode)New(typeof(EventNode));
			before.Outputs[0].SetValue(2f);
			GameScene.Join(before, node);
		}

		// Calculate must succeed for every type, including those with no connected input.
		Assert.True(node.Calculate());

		// Nodes with an output expect 10f, which is 2f times five. StartNode has an output but no
		// input, so its value stays null. GameObjectViewNode and EndNode have no outputs, and the
		// ternary gives null for them.
		Assert.Equal(output, node.Outputs.Count > 0 ? node.Outputs[0].value : null);
	}

	[Fact]
	public void UnconnectedInputReadsZeroAndAnUnsetOneHoldsTheNodeBack()
	{
		WaitNode first = (WaitNode)New(typeof(WaitNode));
		WaitNode second = (WaitNode)New(typeof(WaitNode));
		EndNode end = (EndNode)New(typeof(EndNode));
		GameScene.Join(first, second);
		GameScene.Join(second, end);

		// The order matters here. While the first node hasn't calculated, the second's input isn't
		// ready. Its Calculate returns false and leaves its output null, and the end node further
		// along is held back too.
		Assert.False(second.allInputsReady());
		Assert.False(second.Calculate());
		Assert.Null(second.Outputs[0].value);
		Assert.False(end.Calculate());

		// An input with nothing connected reads 0f. The first node therefore outputs 0 × 5 = 0,
		// which releases the second node and then the end node.
		Assert.Equal(0f, first.Inputs[0].GetValue<float>());
		Assert.True(first.Calculate());
		Assert.Equal(0f, first.Outputs[0].value);
		Assert.True(second.Calculate());
		Assert.True(end.Calculate());
	}

	// Transitions
	[Fact]
	public void TransitionJoinsTwoNodesUntilDeleted()
	{
		new GameScene();
		Node from = New(typeof(EventNode)), to = New(typeof(WaitNode));

		Transition transition = Transition.Create(from, to);

		Assert.Same(from, transition.startNode);
		Assert.Same(to, transition.endNode);
		Assert.Equal(new[] { transition }, from.transitions);
		Assert.Equal(new[] { transition }, to.transitions);
		// A transition with no conditions counts as met.
		Assert.True(transition.conditionsMet());
		transition.conditions.Add(t => t.endNode == to);
		Assert.True(transition.conditionsMet());
		transition.conditions.Add(t => false);
		// This condition throws if it is ever evaluated. The false result therefore shows that
		// evaluation stops at the first false condition.
		transition.conditions.Add(t => throw new InvalidOperationException("checked past a false condition"));
		Assert.False(transition.conditionsMet());

		// Delete unhooks the transition from both nodes. Afterwards the reference compares equal
		// to null.
		transition.Delete();

		Assert.Empty(from.transitions);
		Assert.Empty(to.transitions);
		Assert.True(transition == null);
	}

	[Theory]
	[InlineData(typeof(MultiPathNode))]
	[InlineData(typeof(JoinPathNode))]
	[InlineData(typeof(OnePathNode))]
	[InlineData(typeof(GameObjectViewNode))]
	public void NodesWithoutTransitionsRefuseThem(Type type)
	{
		Node node = New(type), other = New(typeof(StartNode));

		// Create returns null whichever end the refusing node is on, and it registers nothing on
		// either node.
		Assert.Null(Transition.Create(node, other));
		Assert.Null(Transition.Create(other, node));
		Assert.Empty(node.transitions);
		Assert.Empty(other.transitions);
	}

	// Connection types
	[Fact]
	public void ConnectionTypesGiveTheirColourAndTintedKnobs()
	{
		// Both registered connection types carry float values and differ only in colour.
		foreach (var (name, colour) in new[] { ("DalsadexNode", Color.yellow), ("Float", Color.cyan) })
		{
			TypeData data = ConnectionTypes.GetTypeData(name);
			Assert.Equal(name, data.declaration.name);
			Assert.Equal(typeof(float), data.Type);
			Assert.Equal(colour, data.col);
			foreach (Texture2D knob in new[] { data.InputKnob, data.OutputKnob })
			{
				Assert.True(knob.width > 0 && knob.height > 0);
				Assert.All(knob.GetPixels(), c => Assert.Equal(colour, c));
			}
		}
		// Asking for a name that isn't registered throws KeyNotFoundException rather than
		// returning null.
		Assert.Throws<KeyNotFoundException>(() => ConnectionTypes.GetTypeData("Int"));
	}

	// Used objects
	[Theory]
	[InlineData(typeof(StartNode), 1, "objects")]
	[InlineData(typeof(EventNode), 4, "srcGameObject", "dstGameObject", "endActionOnGO", "stepActionOnGO", "fakeObjects")]
	[InlineData(typeof(WaitNode), 2, "endActionOnGO", "stepActionOnGO", "conditionObjects")]
	[InlineData(typeof(RandomNode), 1, "randomObjects", "randomPositions")]
	[InlineData(typeof(MultiPathNode), 1, "parameters")]
	[InlineData(typeof(JoinPathNode), 1, "afterAction")]
	[InlineData(typeof(OnePathNode), 0)]
	[InlineData(typeof(DalsadexParamRandomNode), 0, "gameObjects", "actions", "setDalsadexParameterGO")]
	[InlineData(typeof(EndNode), 0)]
	public void UsedGameObjectsListWhatTheNodeChanges(Type type, int count, params string[] fields)
	{
		new GameScene();
		GameObject go = new GameObject("go");
		DalsadexNode node = (DalsadexNode)New(type);
		// Count is the number of entries the node reports from the filled fields, not the number
		// of fields. For example, EventNode fills five fields but expects four entries, and
		// DalsadexParamRandomNode expects none.
		Fill(node, go, fields);

		List<GameObject> used = node.GetAllUsedGameObjects();

		Assert.Equal(count, used.Count);
		// Because Fill used only go, every reported entry must be that same instance.
		Assert.All(used, o => Assert.Same(go, o));
	}

	// Inspector data
	[Fact]
	public void InspectorDataNamesRealMethodsAndKeepsItsSettings()
	{
		var predicates = new Dictionary<Type, Type> { { typeof(InspectAttribute), typeof(bool) }, { typeof(DescriptorAttribute), typeof(Description) }, { typeof(RestrictAttribute), typeof(IList) } };
		int named = 0;
		// Every type in the assembly that declares EventNode is scanned, covering public,
		// non-public, instance and static members each type declares itself.
		foreach (Type type in typeof(EventNode).Assembly.GetTypes())
			foreach (MemberInfo member in type.GetMembers(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly))
				foreach (Attribute attribute in member.GetCustomAttributes())
				{
					// Attributes without a field named MethodName, or whose type isn't in the
					// predicate map, are skipped.
					string method = (string)attribute.GetType().GetField("MethodName")?.GetValue(attribute);
					if (method == null || !predicates.ContainsKey(attribute.GetType())) continue;
					MethodInfo m = type.GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
					// The named method must exist on the declaring type and return the type its
					// attribute needs: bool for Inspect, Description for Descriptor, IList for
					// Restrict.
					Assert.True(m != null, type + "." + member.Name + " names " + method);
					Assert.Equal(predicates[attribute.GetType()], m.ReturnType);
					named++;
				}
		// More than twenty such name references must be found, so a scan that skipped everything
		// would fail.
		Assert.True(named > 20);

		EventNode node = (EventNode)New(typeof(EventNode));
		node.actionType = DalsadexDragType.MATCH_DRAGGED;
		// The described fields shown depend on actionType. MATCH_DRAGGED and CLICK each give their
		// own five labels, in field order.
		Assert.Equal(new[] { "Ok sound", "Error sound", "Options GO", "Ok action", "Error action" }, Descriptions(node));
		node.actionType = DalsadexDragType.CLICK;
		Assert.Equal(new[] { "End Sound", "Step Sound", "Src Game Object", "End Action On GO", "Step Action On GO" }, Descriptions(node));

		Assert.True(typeof(SceneNameExample).GetField("sceneName").GetCustomAttribute<SceneNameAttribute>().enableOnly);
		Assert.False(typeof(SceneNameExample).GetField("sceneName2").GetCustomAttribute<SceneNameAttribute>().enableOnly);
		Assert.Equal("Test selection", typeof(SelectableLabelExample).GetField("test").GetCustomAttribute<SelectableLabelAttribute>().text);
		Assert.NotNull(typeof(SortedEnumPopupExample).GetField("testEnum").GetCustomAttribute<SortedEnumPopupAttribute>());
	}

	/// <summary>The names the inspector shows for the node's described fields, in field order.</summary>
	static IEnumerable<string> Descriptions(EventNode node)
	{
		// Each described field's descriptor method is invoked on the node with no arguments. The
		// Name of the returned Description is the label collected.
		return typeof(EventNode).GetFields().Where(f => f.IsDefined(typeof(DescriptorAttribute))).Select(f =>
			((Description)typeof(EventNode).GetMethod(f.GetCustomAttribute<DescriptorAttribute>().MethodName).Invoke(node, null)).Name);
	}
}
