// A stand-in for the Unity engine (not the engine): GameObject, a named holder of components in the scene.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		internal bool prefab;
		Transform transformValue;

		public GameObject(string name) : this(name, false) { }

		internal GameObject(string name, bool rect)
		{
			this.name = name;
			prefab = Engine.makingPrefab;
			transformValue = rect ? new RectTransform() : new Transform();
			transformValue.go = this;
			components.Add(transformValue);
			Engine.all.Add(this);
		}

		public Transform transform { get { return transformValue; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any int is kept here as the layer, while Unity takes only layers 0 to 31 and logs an
		/// error for any other value.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// Any string is kept as the tag, defined or not, while Unity throws when the tag set is
		/// not one defined in the project.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public bool activeSelf { get { return activeSelfValue; } }

		public bool activeInHierarchy
		{
			get { return activeSelfValue && !destroyed && (transformValue.parent == null || transformValue.parent.gameObject.activeInHierarchy); }
		}

		internal bool InScene { get { return !destroyed && !transform.root.gameObject.prefab; } }

		public void SetActive(bool value)
		{
			if (value == activeSelfValue) return;
			bool was = activeInHierarchy;
			List<Component> leaving = was && !value ? Engine.ActiveComponents(this) : null;
			activeSelfValue = value;
			if (leaving != null) foreach (Component c in leaving) Engine.Disabled(c, true);
			if (!was && activeInHierarchy) Engine.AwakeTree(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		/// <summary>Adds a component (and the ones its [RequireComponent] asks for); Awake runs at once
		/// on an active scene object unless a scene load or an Instantiate is still building.</summary>
		public Component AddComponent(Type type)
		{
			for (Type t = type; t != typeof(Component); t = t.BaseType)
				foreach (CustomAttributeData a in t.GetCustomAttributesData().Where(a => a.AttributeType.Name.StartsWith("RequireComponent")))
					foreach (CustomAttributeTypedArgument arg in a.ConstructorArguments)
						if (arg.Value is Type need && GetComponent(need) == null) AddComponent(need);
			Component c = AddComponentRaw(type);
			if (Engine.deferAwake == 0 && InScene && activeInHierarchy) Engine.Awake(c);
			return c;
		}

		internal Component AddComponentRaw(Type type)
		{
			if (type == typeof(RectTransform))
			{
				if (!(transformValue is RectTransform)) transformValue = transformValue.ToRect();
				return transformValue;
			}
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			return c;
		}

		internal void ReplaceTransform(Transform t) { components[components.IndexOf(transformValue)] = t; transformValue = t; }

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }

		/// <summary>By class name: the name of the component's class or of one it derives from.</summary>
		public Component GetComponent(string type) { return components.FirstOrDefault(c => !c.destroyed && Engine.IsNamed(c.GetType(), type)); }

		internal IEnumerable<GameObject> Tree(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) yield break;
			yield return this;
			foreach (Transform child in transform.children.ToArray())
				foreach (GameObject g in child.gameObject.Tree(includeInactive)) yield return g;
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return Tree(includeInactive).SelectMany(g => g.components).Where(c => !c.destroyed).OfType<T>().ToArray();
		}

		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

		/// <summary>The array's run-time type is the asked type's array (Transform[] for Transform).</summary>
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			Component[] found = Tree(includeInactive).SelectMany(g => g.components).Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
			var array = (Component[])Array.CreateInstance(type, found.Length);
			found.CopyTo(array, 0);
			return array;
		}

		public void SendMessage(string methodName) { Engine.SendMessage(this, methodName, null, false, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { Engine.SendMessage(this, methodName, value, true, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Engine.SendMessage(this, methodName, value, true, options); }
		public void SendMessage(string methodName, SendMessageOptions options) { Engine.SendMessage(this, methodName, null, false, options); }

		/// <summary>An active scene object by name, "parent/child" path, or "/root/child" path from a root.</summary>
		public static GameObject Find(string name)
		{
			bool rooted = name.StartsWith("/");
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject g in Engine.objects)
			{
				if (!g.activeInHierarchy) continue;
				Transform t = g.transform;
				int i = parts.Length - 1;
				while (i >= 0 && t != null && t.name == parts[i]) { t = t.parent; i--; }
				if (i < 0 && (!rooted || t == null)) return g;
			}
			return null;
		}
	}
}
