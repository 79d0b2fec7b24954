// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour. A destroyed object compares equal to null; Destroy takes effect at the end of
// the frame (see Engine.cs).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string m_Name;

		public virtual string name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) { return an && bn; }
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object other ? this == other : (o == null && IsNull(this)); }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Engine.Clone(original, null, null);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Engine.Clone(original, position, rotation);
		}

		public static void Destroy(Object obj)
		{
			if (obj) { Engine.destroyQueue.Add(obj); }
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// For an object under a parent, this stub marks its root to be kept, whereas Unity
			// applies DontDestroyOnLoad only to root objects and warns otherwise.
			if (go) { go.transform.root.gameObject.keep = true; }
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in Engine.FindAll(type)) { return o; }
			return null;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> list = Engine.FindAll(type);
			Object[] arr = (Object[])Array.CreateInstance(type, list.Count);
			list.CopyTo(arr);
			return arr;
		}

		public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }
	}

	public class Component : Object
	{
		internal GameObject m_GameObject;
		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.transform; } }
		public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }
		public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return m_GameObject.GetComponent<T>(); }
		public Component GetComponent(string type) { return m_GameObject.GetComponent(type); }

		// Copies this component's data into a clone made by Instantiate; map turns references into
		// the original tree into references into the clone.
		internal virtual void CopyTo(Component clone, Func<object, object> map) { }
	}

	public class Behaviour : Component
	{
		bool m_Enabled = true;
		internal bool awoken, onEnabled, started;
		internal long awakeOrder;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) { return; }
				m_Enabled = value;
				Engine.RefreshEnabled(this);
			}
		}

		internal override void CopyTo(Component clone, Func<object, object> map)
		{
			((Behaviour)clone).m_Enabled = m_Enabled;
		}
	}

	public class MonoBehaviour : Behaviour
	{
		// Public (serialized) fields are copied, as Unity copies a prefab's inspector values.
		internal override void CopyTo(Component clone, Func<object, object> map)
		{
			base.CopyTo(clone, map);
			for (Type t = GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
			{
				// Unlike Unity, private [SerializeField] fields are not copied here, while public
				// fields that Unity does not serialize, such as [NonSerialized] ones, are copied.
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
				{
					f.SetValue(clone, map(f.GetValue(this)));
				}
			}
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelf = true;
		internal bool keep;
		internal bool asset;
		readonly Transform m_Transform;

		public GameObject(string name) : this(name, false) { }

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			this.asset = asset;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			components.Add(m_Transform);
			if (!asset) { Engine.roots.Add(this); }
		}

		public Transform transform { get { return m_Transform; } }

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_Transform; t != null; t = t.parent)
				{
					if (!t.gameObject.activeSelf) { return false; }
				}
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (activeSelf == value) { return; }
			bool was = activeInHierarchy;
			activeSelf = value;
			Engine.RefreshActive(this, was);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (!c.destroyed && type.IsInstanceOfType(c)) { return c; }
			}
			return null;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public Component GetComponent(string type)
		{
			foreach (Component c in components)
			{
				if (!c.destroyed && c.GetType().Name == type) { return c; }
			}
			return null;
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			if (!activeInHierarchy) { return null; }
			T found = GetComponent<T>();
			if (found != null) { return found; }
			foreach (Transform child in m_Transform.children)
			{
				found = child.gameObject.GetComponentInChildren<T>();
				if (found != null) { return found; }
			}
			return null;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		internal Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = this;
			components.Add(c);
			Engine.Activate(this);
			return c;
		}

		public void SendMessage(string methodName) { Send(methodName, new object[0]); }

		public void SendMessage(string methodName, object value) { Send(methodName, new[] { value }); }

		void Send(string methodName, object[] args)
		{
			foreach (Component c in components.ToArray())
			{
				if (c is MonoBehaviour && !c.destroyed) { Engine.Call(c, methodName, args); }
			}
		}
	}
}
