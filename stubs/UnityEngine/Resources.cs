// Stand-in for Unity's Resources (UnityEngine): assets are JSON files under Resources/, for running the game's scripts outside Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public sealed class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
		static readonly JsonDocumentOptions options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		public static Object Load(string path, Type systemTypeInstance) { return Fit(LoadAsset(path), systemTypeInstance); }

		public static AsyncOperation UnloadUnusedAssets()
		{
			// Unloads nothing here and completes at once, unlike Unity, where the operation runs
			// over later frames and frees assets that nothing references.
			AsyncOperation op = new AsyncOperation();
			op.Complete();
			return op;
		}

		internal static void ClearCache() { cache.Clear(); }

		static Object LoadAsset(string path)
		{
			Object asset;
			if (cache.TryGetValue(path, out asset))
				return asset;
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
			if (!File.Exists(file))
				return null;
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), options))
				return Build(doc.RootElement, Path.GetFileName(path), path);
		}

		// Builds an asset ({"type": ..., "fields": ...}) or a prefab ({"type": "GameObject", "components": ..., "children": ...}).
		static Object Build(JsonElement e, string name, string cachePath)
		{
			JsonElement value;
			if (e.TryGetProperty("name", out value))
				name = value.GetString();
			Type type = ResolveType(e.GetProperty("type").GetString());
			if (type == typeof(GameObject)) {
				Engine.Suspend();
				try {
					List<KeyValuePair<Component, JsonElement>> fields = new List<KeyValuePair<Component, JsonElement>>();
					GameObject root = BuildNode(e, name ?? "GameObject", null, fields);
					root.m_IsAsset = true;
					if (cachePath != null)
						cache[cachePath] = root;
					foreach (KeyValuePair<Component, JsonElement> f in fields)
						SetFields(f.Key, f.Value, root);
					return root;
				} finally {
					Engine.Resume();
				}
			}
			Object asset = (Object)Object.Create(type);
			asset.name = name ?? "";
			if (cachePath != null)
				cache[cachePath] = asset;
			if (e.TryGetProperty("fields", out value))
				SetFields(asset, value, null);
			if (asset is ScriptableObject)
				((ScriptableObject)asset).StandInWake();
			return asset;
		}

		static GameObject BuildNode(JsonElement e, string name, Transform parent, List<KeyValuePair<Component, JsonElement>> fields)
		{
			JsonElement value;
			if (e.TryGetProperty("name", out value))
				name = value.GetString();
			GameObject go = new GameObject(name);
			go.m_Transform.Attach(parent);
			if (e.TryGetProperty("active", out value))
				go.m_ActiveSelf = value.GetBoolean();
			if (e.TryGetProperty("components", out value)) {
				HashSet<Component> listed = new HashSet<Component>();
				foreach (JsonElement ce in value.EnumerateArray()) {
					Type t = ResolveType(ce.GetProperty("type").GetString());
					Component c = go.m_Components.Find(x => x.GetType() == t && !listed.Contains(x)) ?? go.AddComponent(t);
					listed.Add(c);
					JsonElement f;
					if (ce.TryGetProperty("fields", out f))
						fields.Add(new KeyValuePair<Component, JsonElement>(c, f));
				}
			}
			if (e.TryGetProperty("children", out value))
				foreach (JsonElement child in value.EnumerateArray())
					BuildNode(child, "GameObject", go.m_Transform, fields);
			return go;
		}

		// Sets each JSON member on the serialized field of that name, else on a settable property.
		static void SetFields(object target, JsonElement fields, GameObject root)
		{
			Type type = target.GetType();
			foreach (JsonProperty p in fields.EnumerateObject()) {
				FieldInfo field = Object.SerializedFields(type).Find(f => f.Name == p.Name);
				if (field != null) {
					field.SetValue(target, Convert(p.Value, field.FieldType, root));
					continue;
				}
				for (Type t = type; t != null; t = t.BaseType) {
					PropertyInfo property = t.GetProperty(p.Name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public);
					if (property != null && property.CanWrite) {
						property.SetValue(target, Convert(p.Value, property.PropertyType, root));
						break;
					}
				}
			}
		}

		static object Convert(JsonElement v, Type t, GameObject root)
		{
			if (v.ValueKind == JsonValueKind.Null)
				return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (t == typeof(string))
				return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
			if (t.IsEnum)
				return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString(), true) : Enum.ToObject(t, v.GetInt64());
			if (t == typeof(bool))
				return v.GetBoolean();
			if (t.IsPrimitive)
				return System.Convert.ChangeType(v.GetDouble(), t, CultureInfo.InvariantCulture);
			if (t.IsArray) {
				Array array = Array.CreateInstance(t.GetElementType(), v.GetArrayLength());
				int i = 0;
				foreach (JsonElement item in v.EnumerateArray())
					array.SetValue(Convert(item, t.GetElementType(), root), i++);
				return array;
			}
			if (Object.IsList(t)) {
				IList list = (IList)Activator.CreateInstance(t);
				foreach (JsonElement item in v.EnumerateArray())
					list.Add(Convert(item, t.GetGenericArguments()[0], root));
				return list;
			}
			if (typeof(Object).IsAssignableFrom(t))
				return Reference(v, t, root);
			object o = t.IsValueType ? Activator.CreateInstance(t) : Object.Create(t);
			SetFields(o, v, root);
			return o;
		}

		// "Teams/Team01": another asset; "#Child/Sub/Type": a component in the same prefab; {"type": ...}: an inline asset.
		static Object Reference(JsonElement v, Type t, GameObject root)
		{
			if (v.ValueKind == JsonValueKind.Object)
				return Fit(Build(v, null, null), t);
			string s = v.GetString();
			if (!s.StartsWith("#"))
				return Fit(LoadAsset(s), t);
			if (root == null)
				return null;
			string[] parts = s.Substring(1).Split('/');
			Transform node = root.m_Transform;
			for (int i = 0; i < parts.Length - 1 && node != null; i++)
				node = node.Find(parts[i]);
			if (node == null)
				return null;
			Type type = ResolveType(parts[parts.Length - 1]);
			return Fit(type == typeof(GameObject) ? (Object)node.m_GameObject : node.GetComponent(type), t);
		}

		static Object Fit(Object o, Type t)
		{
			if ((object)o == null || t.IsInstanceOfType(o))
				return o;
			GameObject go = o as GameObject;
			if (go != null && typeof(Component).IsAssignableFrom(t))
				return go.GetComponent(t);
			Component c = o as Component;
			if (c != null && t == typeof(GameObject))
				return c.m_GameObject;
			return null;
		}

		static bool gameAssemblyLoaded;

		// A type by name: the global namespace (or a full name), else a UnityEngine.* type of that name.
		internal static Type ResolveType(string name)
		{
			Type found;
			if (types.TryGetValue(name, out found))
				return found;
			if (!gameAssemblyLoaded) {
				gameAssemblyLoaded = true;
				try {
					Assembly.Load("Assembly-CSharp");
				} catch (IOException) {
				}
			}
			Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
			foreach (Assembly a in assemblies) {
				found = a.GetType(name);
				if (found != null)
					break;
			}
			for (int i = 0; i < assemblies.Length && found == null; i++) {
				Type[] all;
				try {
					all = assemblies[i].GetTypes();
				} catch (ReflectionTypeLoadException e) {
					all = e.Types;
				}
				foreach (Type t in all)
					if (t != null && t.Name == name && t.Namespace != null && t.Namespace.StartsWith("UnityEngine")) {
						found = t;
						break;
					}
			}
			if (found == null)
				throw new TypeLoadException("Resources: no type named " + name);
			types[name] = found;
			return found;
		}
	}
}
