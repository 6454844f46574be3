// Stand-in for the Unity player's scene: the objects of the loaded scene, the behaviours in creation
// order, their messages, destruction and scene loading. Player (the host side) drives it frame by frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class World
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Object> toDestroy = new List<Object>();
		static long counter;

		internal static string sceneName = string.Empty;
		internal static string pendingScene;
		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();

		internal static void Add(GameObject go)
		{
			go.inScene = true;
			go.order = ++counter;
			objects.Add(go);
		}

		internal static IEnumerable<GameObject> Objects()
		{
			return objects.ToArray();
		}

		/// <summary>Objects of the given type on active objects of the scene (GameObjects themselves too).</summary>
		internal static List<Object> FindAll(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in objects)
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c) && !c.destroyed) found.Add(c);
			}
			return found;
		}

		internal static void ComponentAdded(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || !c.gameObject.inScene) return;
			behaviours.Add(mb);
			if (c.gameObject.activeInHierarchy) Awake(mb);
		}

		static void Awake(MonoBehaviour mb)
		{
			if (mb.awoken) return;
			mb.awoken = true;
			mb.Call("Awake");
		}

		internal static void AwakeAll(GameObject go)
		{
			if (!go.inScene) return;
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb) Awake(mb);
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeInHierarchy) AwakeAll(child.gameObject);
		}

		static IEnumerable<GameObject> Hierarchy(GameObject root)
		{
			yield return root;
			foreach (Transform child in root.transform.children.ToArray())
				foreach (GameObject go in Hierarchy(child.gameObject))
					yield return go;
		}

		/// <summary>Takes an object and its children out of the scene: a prefab, updated never.</summary>
		internal static void MakePrefab(GameObject root)
		{
			foreach (GameObject go in Hierarchy(root))
			{
				go.inScene = false;
				objects.Remove(go);
				foreach (Component c in go.components)
					if (c is MonoBehaviour mb) behaviours.Remove(mb);
			}
		}

		/// <summary>Instantiate: a copy of the hierarchy in the loaded scene, components with their fields copied.</summary>
		internal static GameObject Clone(GameObject original, Transform parent)
		{
			GameObject copy = CloneTree(original, parent);
			copy.name = original.name + "(Clone)";
			if (copy.activeInHierarchy) AwakeAll(copy);
			return copy;
		}

		static GameObject CloneTree(GameObject original, Transform parent)
		{
			GameObject copy = new GameObject(original.name, false);
			copy.components.Clear();
			copy.tag = original.tag;
			copy.layer = original.layer;
			copy.selfActive = original.selfActive;
			Add(copy);
			foreach (Component c in original.components)
			{
				if (c.destroyed) continue;
				Component cc = (Component)c.CloneMembers();
				cc.owner = copy;
				if (cc is Transform t)
				{
					t.children = new List<Transform>();
					copy.OwnTransform = t;
					t.SetParentRaw(parent);
				}
				else if (cc is MonoBehaviour mb)
				{
					mb.awoken = false;
					mb.started = false;
				}
				copy.components.Add(cc);
				if (cc is MonoBehaviour b) behaviours.Add(b);
			}
			foreach (Transform child in original.transform.children)
				CloneTree(child.gameObject, copy.transform);
			return copy;
		}

		internal static void MarkForDestroy(Object obj)
		{
			if (!ReferenceEquals(obj, null) && !toDestroy.Contains(obj)) toDestroy.Add(obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				foreach (GameObject g in Hierarchy(go))
				{
					foreach (Component c in g.components.ToArray())
						DestroyComponent(c);
					g.destroyed = true;
					objects.Remove(g);
				}
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				return;
			}
			if (obj is Component comp)
			{
				DestroyComponent(comp);
				comp.gameObject.components.Remove(comp);
				return;
			}
			obj.destroyed = true;
		}

		/// <summary>
		/// Only OnDestroy is sent here; Unity first sends OnDisable to a behaviour that was enabled
		/// on an active object.
		/// </summary>
		static void DestroyComponent(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				if (mb.awoken) mb.Call("OnDestroy");
				behaviours.Remove(mb);
			}
			c.destroyed = true;
		}

		internal static void Send(GameObject go, string method, params object[] args)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed) mb.Call(method, args);
		}

		internal static void StartNew()
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (mb.started || mb.destroyed || !mb.enabled || !mb.gameObject.activeInHierarchy) continue;
				Awake(mb);
				mb.started = true;
				mb.Call("Start");
			}
		}

		/// <summary>
		/// Only Update is sent each frame; Unity also sends FixedUpdate and LateUpdate, which this
		/// loop does not.
		/// </summary>
		internal static void UpdateAll()
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.started && !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy)
					mb.Call("Update");
		}

		internal static void EndFrame()
		{
			while (toDestroy.Count > 0)
			{
				Object[] list = toDestroy.ToArray();
				toDestroy.Clear();
				foreach (Object o in list) DestroyNow(o);
			}
			if (pendingScene != null)
			{
				string name = pendingScene;
				pendingScene = null;
				Load(name);
			}
		}

		internal static void Clear()
		{
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent == null) DestroyNow(go);
			foreach (GameObject go in objects.ToArray())
				DestroyNow(go);
			objects.Clear();
			behaviours.Clear();
			toDestroy.Clear();
			Physics2D.Forget();
		}

		/// <summary>
		/// The scene is cleared even when name has no registered build, which leaves an empty
		/// scene; Unity refuses to load a scene it cannot find and keeps the current one.
		/// </summary>
		internal static void Load(string name)
		{
			Clear();
			sceneName = name;
			Action build;
			if (scenes.TryGetValue(name, out build)) build();
		}

		internal static IEnumerable<T> Active<T>() where T : Component
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components)
					if (c is T t && !c.destroyed) yield return t;
			}
		}
	}
}
