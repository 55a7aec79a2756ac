// A stand-in for the Unity engine (not the engine): UnityEngine.Object, the base of all engine objects.
// A destroyed object reads as null: ==, != and the bool conversion say so.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objName = "";

		public virtual string name { get { return objName; } set { objName = value; } }

		internal virtual bool Dead { get { return destroyed; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.Dead; }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override bool Equals(object o) { return o is Object other ? this == other : o == null && IsNull(this); }

		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null); }

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Clone(original, Tuple.Create(position, rotation));
		}

		public static Object Instantiate(Object original) { return Clone(original, null); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Clone(original, Tuple.Create(position, rotation));
		}

		/// <summary>Removes the object at the end of the frame, or after t seconds of game time.</summary>
		public static void Destroy(Object obj, float t = 0f)
		{
			if (!IsNull(obj)) Engine.destroyQueue.Add(Tuple.Create(obj, Time.time + t));
		}

		// Cloning: a GameObject (or a component's GameObject) is copied with its children and
		// components; references into the copied hierarchy point at the copies, as in the engine.
		static Object Clone(Object original, Tuple<Vector3, Quaternion> place)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject source = original is GameObject g ? g : original is Component c ? c.gameObject : null;
			if (source == null) return (Object)DeepCopy(original, map, true);
			Engine.deferAwake++;
			GameObject copy;
			try
			{
				copy = CopyTree(source, null, map);
				foreach (var pair in new List<KeyValuePair<object, object>>(map))
					if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
				copy.name = source.name + "(Clone)";
				Transform t = copy.transform;
				t.localPosition = place == null ? source.transform.position : place.Item1;
				t.localRotation = place == null ? source.transform.rotation : place.Item2;
			}
			finally { Engine.deferAwake--; }
			Engine.AwakeTree(copy);
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			var go = new GameObject(source.name, source.transform is RectTransform);
			map[source] = go;
			go.layer = source.layer;
			go.tag = source.tag;
			go.activeSelfValue = source.activeSelf;
			if (parent != null) go.transform.SetParentRaw(parent);
			map[source.transform] = go.transform;
			Transform st = source.transform, t = go.transform;
			t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
			foreach (Component sc in source.components)
				if (!(sc is Transform)) map[sc] = go.AddComponentRaw(sc.GetType());
			foreach (Transform child in st.children.ToArray()) CopyTree(child.gameObject, t, map);
			return go;
		}

		// Engine types keep all their state; game scripts keep what the engine serializes (public fields,
		// deep for plain [Serializable] data), the rest as their constructor left it.
		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			for (Type type = from.GetType(); type != typeof(Component) && type != typeof(Object) && type != null; type = type.BaseType)
			{
				bool engine = type.Assembly == typeof(Object).Assembly;
				// Unlike Unity, which also copies a script's private fields marked
				// [SerializeField], this stub copies only a script's public fields. A private
				// serialized field of a clone therefore keeps the value its constructor gave.
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((engine || f.IsPublic) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly)
						f.SetValue(to, DeepCopy(f.GetValue(from), map, false));
			}
		}

		static object DeepCopy(object value, Dictionary<object, object> map, bool top)
		{
			if (value == null || value is string || value is Delegate || value is Type || value.GetType().IsPrimitive || value.GetType().IsEnum) return value;
			if (map.TryGetValue(value, out object known)) return known;
			if (value is Object o && !top) return o;
			Type type = value.GetType();
			if (type.IsValueType && type.Assembly != typeof(Object).Assembly && !type.IsGenericType) return value;
			if (value is Array a)
			{
				Array copy = (Array)a.Clone();
				map[value] = copy;
				for (int i = 0; i < a.Length; i++) copy.SetValue(DeepCopy(a.GetValue(i), map, false), i);
				return copy;
			}
			// For a dictionary held in a public script field, the entries are copied here. Unity
			// does not serialize dictionaries, so it leaves that field of the clone as its
			// constructor set it.
			if (value is IDictionary d)
			{
				var copy = (IDictionary)Activator.CreateInstance(type);
				map[value] = copy;
				foreach (DictionaryEntry e in d) copy[DeepCopy(e.Key, map, false)] = DeepCopy(e.Value, map, false);
				return copy;
			}
			if (value is IList l && type.IsGenericType)
			{
				var copy = (IList)Activator.CreateInstance(type);
				map[value] = copy;
				foreach (object e in l) copy.Add(DeepCopy(e, map, false));
				return copy;
			}
			if (type.IsValueType) return value;
			object made = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
			map[value] = made;
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					f.SetValue(made, f.Name == "destroyed" ? false : DeepCopy(f.GetValue(value), map, false));
			return made;
		}
	}
}
