// Stand-in for Unity's Object (UnityEngine), for running the game's scripts outside Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public class Object
	{
		static int nextInstanceID;

		readonly int m_InstanceID = ++nextInstanceID;
		string m_Name = "";
		internal bool m_Destroyed;

		public string name { get { return GetName(); } set { SetName(value); } }

		internal virtual string GetName() { return m_Name; }
		internal virtual void SetName(string value) { m_Name = value; }

		public override int GetHashCode() { return m_InstanceID; }

		public override bool Equals(object other)
		{
			if (other != null && !(other is Object))
				return false;
			return this == (Object)other;
		}

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		static bool IsNull(Object o) { return (object)o == null || o.m_Destroyed; }

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = IsNull(x), yNull = IsNull(y);
			if (xNull || yNull)
				return xNull && yNull;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public static implicit operator bool(Object exists) { return !IsNull(exists); }

		// Instantiate

		public static Object Instantiate(Object original) { return Clone(original, null, true, false, default(Vector3), default(Quaternion)); }
		public static Object Instantiate(Object original, Transform parent) { return Clone(original, parent, false, false, default(Vector3), default(Quaternion)); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, null, true, true, position, rotation); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Clone(original, parent, true, true, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Instantiate((Object)original, position, rotation, parent); }

		static Object Clone(Object original, Transform parent, bool worldStays, bool setPose, Vector3 position, Quaternion rotation)
		{
			if (IsNull(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject source = GameObjectOf(original);
			if (source == null) {
				Object copy = (Object)Create(original.GetType());
				map[original] = copy;
				CopyFields(original, copy, map);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Engine.Suspend();
			try {
				List<Component> pairs = new List<Component>();
				GameObject root = CloneTree(source, null, map, pairs);
				foreach (Component c in pairs)
					CopyFields(c, map[c], map);
				root.name = source.name + "(Clone)";
				Transform t = root.m_Transform;
				if (parent != null || worldStays) {
					if (worldStays && !setPose) {
						position = source.m_Transform.position;
						rotation = source.m_Transform.rotation;
						setPose = true;
					}
					t.Attach(parent);
				}
				if (setPose) {
					t.position = position;
					t.rotation = rotation;
				}
				Engine.Activate(root);
				return (Object)map[original];
			} finally {
				Engine.Resume();
			}
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map, List<Component> pairs)
		{
			GameObject go = new GameObject(source.name, false);
			go.m_ActiveSelf = source.m_ActiveSelf;
			map[source] = go;
			foreach (Component c in source.m_Components) {
				Component copy = (Component)Create(c.GetType());
				go.Attach(copy);
				map[c] = copy;
				pairs.Add(c);
			}
			if (parent != null)
				go.m_Transform.Attach(parent);
			foreach (Transform child in source.m_Transform.m_Children)
				CloneTree(child.m_GameObject, go.m_Transform, map, pairs);
			return go;
		}

		// The object itself, or the object a component is on; null for other objects.
		internal static GameObject GameObjectOf(Object o)
		{
			Component c = o as Component;
			return c != null ? c.m_GameObject : o as GameObject;
		}

		internal static object Create(Type type)
		{
			try {
				return Activator.CreateInstance(type, true);
			} catch (MissingMethodException) {
				return RuntimeHelpers.GetUninitializedObject(type);
			}
		}

		static readonly Dictionary<Type, List<FieldInfo>> serializedFields = new Dictionary<Type, List<FieldInfo>>();
		static readonly Dictionary<Type, bool> deepStructs = new Dictionary<Type, bool>();

		// Fields Unity serializes: public or [SerializeField], not static, readonly or [NonSerialized].
		internal static List<FieldInfo> SerializedFields(Type type)
		{
			List<FieldInfo> list;
			if (serializedFields.TryGetValue(type, out list))
				return list;
			list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
						list.Add(f);
			serializedFields[type] = list;
			return list;
		}

		internal static bool IsSerializableClass(Type t)
		{
			return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		static void CopyFields(object source, object target, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in SerializedFields(source.GetType())) {
				object value = f.GetValue(source);
				if (value != null && value.GetType().IsClass && !(value is Object) && !(value is Delegate) && !(value is string)
					&& !value.GetType().IsArray && !IsList(value.GetType()) && !IsSerializableClass(value.GetType()))
					continue;
				f.SetValue(target, CopyValue(value, map));
			}
		}

		internal static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		static object CopyValue(object value, Dictionary<object, object> map)
		{
			if (value == null)
				return null;
			object mapped;
			if (value is Object)
				return map.TryGetValue(value, out mapped) ? mapped : value;
			Type t = value.GetType();
			if (t.IsPrimitive || t.IsEnum || value is string || value is decimal)
				return value;
			// Delegate values are copied here, with any target that was cloned swapped for its
			// clone; Unity does not serialize delegate fields, so Instantiate in Unity does not
			// copy them.
			Delegate d = value as Delegate;
			if (d != null) {
				Delegate result = null;
				foreach (Delegate one in d.GetInvocationList())
					result = Delegate.Combine(result, one.Target != null && map.TryGetValue(one.Target, out mapped)
						? Delegate.CreateDelegate(one.GetType(), mapped, one.Method) : one);
				return result;
			}
			if (t.IsValueType) {
				if (!NeedsDeepCopy(t))
					return value;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					f.SetValue(value, CopyValue(f.GetValue(value), map));
				return value;
			}
			if (map.TryGetValue(value, out mapped))
				return mapped;
			if (t.IsArray) {
				Array a = (Array)value;
				Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
				map[value] = copy;
				for (int i = 0; i < a.Length; i++)
					copy.SetValue(CopyValue(a.GetValue(i), map), i);
				return copy;
			}
			if (IsList(t)) {
				IList list = (IList)value;
				IList copy = (IList)Activator.CreateInstance(t, list.Count);
				map[value] = copy;
				foreach (object e in list)
					copy.Add(CopyValue(e, map));
				return copy;
			}
			if (IsSerializableClass(t)) {
				object copy = Create(t);
				map[value] = copy;
				CopyFields(value, copy, map);
				return copy;
			}
			return value;
		}

		static bool NeedsDeepCopy(Type t)
		{
			bool deep;
			if (deepStructs.TryGetValue(t, out deep))
				return deep;
			deepStructs[t] = false;
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
				Type ft = f.FieldType;
				if (!(ft.IsPrimitive || ft.IsEnum || (ft.IsValueType && !NeedsDeepCopy(ft))))
					deep = true;
			}
			deepStructs[t] = deep;
			return deep;
		}

		// Destroy

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t)
		{
			if (!IsNull(obj))
				Engine.QueueDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }

		/// <summary>
		/// allowDestroyingAssets is ignored here; Unity refuses to destroy an asset unless it is
		/// true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			if (!IsNull(obj))
				Engine.DestroyNow(obj, true);
		}

		[Obsolete("use Object.Destroy instead.")]
		public static void DestroyObject(Object obj) { Destroy(obj, 0f); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = GameObjectOf(target);
			if (go == null)
				return;
			if (go.m_Transform.m_Parent != null) {
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
				return;
			}
			go.m_DontDestroy = true;
		}

		// Find

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Engine.objects) {
				if (!go.Live)
					continue;
				if (type.IsInstanceOfType(go))
					found.Add(go);
				foreach (Component c in go.m_Components)
					if (type.IsInstanceOfType(c))
						found.Add(c);
			}
			return found.ToArray();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o);
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
	}
}
