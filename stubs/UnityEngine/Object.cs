// Stand-in for the Unity engine's object model (UnityEngine.Object, ScriptableObject, Component,
// Behaviour, MonoBehaviour, GameObject, Transform): a plain hierarchy kept by World, no engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objectName = string.Empty;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b))
				return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public override bool Equals(object other)
		{
			return ReferenceEquals(this, other);
		}

		public override int GetHashCode()
		{
			return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		}

		internal object CloneMembers()
		{
			return MemberwiseClone();
		}

		public override string ToString()
		{
			return name + " (" + GetType().Name + ")";
		}

		public static Object Instantiate(Object original)
		{
			GameObject go = original as GameObject;
			if (go != null)
				return World.Clone(go, null);
			Component c = original as Component;
			if (c != null)
				return World.Clone(c.gameObject, null).GetComponent(c.GetType());
			// A shallow copy that shares arrays and referenced objects with the original, whereas
			// Unity's Instantiate gives the copy its own serialized fields.
			Object copy = (Object)original.MemberwiseClone();
			copy.name = original.name + "(Clone)";
			return copy;
		}

		public static void Destroy(Object obj)
		{
			World.MarkForDestroy(obj);
		}

		public static void DestroyImmediate(Object obj)
		{
			World.DestroyNow(obj);
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			T[] all = FindObjectsOfType<T>();
			return all.Length > 0 ? all[0] : null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> list = new List<T>();
			foreach (Object o in World.FindAll(typeof(T)))
				list.Add((T)o);
			return list.ToArray();
		}
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}

		public static ScriptableObject CreateInstance(Type type)
		{
			// Only the constructor runs here; Unity also calls Awake and OnEnable on the new
			// instance.
			return (ScriptableObject)Activator.CreateInstance(type, true);
		}
	}

	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }

		public override string name
		{
			get { return owner != null ? owner.name : base.name; }
			set { if (owner != null) owner.name = value; else base.name = value; }
		}

		public string tag
		{
			get { return owner.tag; }
			set { owner.tag = value; }
		}

		/// <summary>Called once the component sits on its object.</summary>
		internal virtual void Added() { }

		public bool CompareTag(string tag) { return owner.CompareTag(tag); }
		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public Component GetComponent(Type type) { return owner.GetComponent(type); }
		public Component GetComponent(string type) { return owner.GetComponent(type); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		public static void print(object message)
		{
			Debug.Log(message);
		}

		/// <summary>Calls the named message on this behaviour if it has one, whatever its access.</summary>
		internal bool Call(string method, params object[] args)
		{
			for (Type t = GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != method) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length > args.Length) continue;
					if (ps.Length == 1 && args[0] != null && !ps[0].ParameterType.IsInstanceOfType(args[0])) continue;
					try
					{
						m.Invoke(this, ps.Length == 0 ? null : args);
					}
					catch (TargetInvocationException e)
					{
						Debug.LogException(e.InnerException);
					}
					return true;
				}
			}
			return false;
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool selfActive = true;
		internal bool inScene;
		internal long order;
		Transform own;

		public string tag = "Untagged";
		public int layer;

		public GameObject(string name)
		{
			this.name = name;
			own = new Transform();
			own.owner = this;
			components.Add(own);
			World.Add(this);
		}

		internal GameObject(string name, bool join)
		{
			this.name = name;
			own = new Transform();
			own.owner = this;
			components.Add(own);
			if (join) World.Add(this);
		}

		internal Transform OwnTransform { set { own = value; } }

		public Transform transform { get { return own; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return selfActive; } }

		public bool activeInHierarchy
		{
			get { return selfActive && (own.parent == null || own.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>
		/// Deactivating sends no message here, where Unity calls OnDisable on the object's
		/// behaviours.
		/// </summary>
		public void SetActive(bool value)
		{
			selfActive = value;
			if (value && activeInHierarchy)
				World.AwakeAll(this);
		}

		public bool CompareTag(string tag) { return this.tag == tag; }

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.owner = this;
			components.Add(c);
			c.Added();
			World.ComponentAdded(c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T t && !c.destroyed) return t;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in components)
				for (Type t = c.GetType(); t != null; t = t.BaseType)
					if (t.Name == type && !c.destroyed) return c;
			return null;
		}

		public void SendMessage(string methodName) { World.Send(this, methodName); }
		public void SendMessage(string methodName, object value) { World.Send(this, methodName, value); }

		/// <summary>
		/// Matches the whole name only; Unity also accepts a slash-separated path through the
		/// hierarchy.
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject go in World.Objects())
				if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal List<Transform> children = new List<Transform>();
		Transform parentTransform;

		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;

		public Vector3 position
		{
			// Adds the parent's position without its scale or rotation, where Unity transforms
			// localPosition through both, so positions under a scaled parent differ from Unity's.
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		public Vector3 lossyScale
		{
			get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
		}

		public Transform parent
		{
			get { return parentTransform; }
			set { SetParent(value); }
		}

		public void SetParent(Transform newParent)
		{
			SetParent(newParent, true);
		}

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			Vector3 world = position;
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = newParent;
			if (newParent != null) newParent.children.Add(this);
			if (worldPositionStays) position = world;
		}

		internal void SetParentRaw(Transform newParent)
		{
			parentTransform = newParent;
			if (newParent != null) newParent.children.Add(this);
		}

		public int childCount { get { return children.Count; } }

		/// <summary>
		/// Looks at direct children by exact name only; Unity's Transform.Find also follows a
		/// slash-separated path.
		/// </summary>
		public Transform Find(string childName)
		{
			foreach (Transform child in children)
				if (child.gameObject.name == childName) return child;
			return null;
		}

		public IEnumerator GetEnumerator()
		{
			return new List<Transform>(children).GetEnumerator();
		}
	}
}
