// Stand-in for the Unity player loop (UnityEngine.StandIn.Engine, not a Unity API), for running the game's scripts outside Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.StandIn
{
	public static class Engine
	{
		class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public float due, rate;
			public bool cancelled;
		}

		/// <summary>
		/// Every frame lasts exactly this long in simulated time, unlike Unity, where the frame
		/// delta follows the wall clock.
		/// </summary>
		public static float frameTime = 1f / 60f;
		public static bool quitRequested;
		public static string activeSceneName { get; private set; } = "";
		internal static int activeSceneIndex = -1;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Invocation> invocations = new List<Invocation>();
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly List<Action> posts = new List<Action>();
		static readonly List<GameObject> pending = new List<GameObject>();
		static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
		static readonly HashSet<KeyCode> tapped = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> tapRelease = new HashSet<KeyCode>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		static string pendingLoad;
		static int suspended;
		static bool inFrame;

		public static void Reset()
		{
			foreach (GameObject go in objects)
				MarkDestroyed(go);
			objects.Clear();
			scenes.Clear();
			coroutines.Clear();
			invocations.Clear();
			destroyQueue.Clear();
			posts.Clear();
			pending.Clear();
			loads.Clear();
			tapped.Clear();
			tapRelease.Clear();
			pendingLoad = null;
			suspended = 0;
			inFrame = false;
			frameTime = 1f / 60f;
			quitRequested = false;
			activeSceneName = "";
			activeSceneIndex = -1;
			Resources.ClearCache();
			Time.Reset();
			Input.Reset();
			Screen.Reset();
			Application.Reset();
			PlayerPrefs.Load();
			// Each reset gives Random the same seed, so runs repeat the same numbers, unlike
			// Unity, which seeds it differently at each start.
			Random.InitState(0);
			StandInResets.ResetAll();
		}

		public static void MarkAsset(Object o)
		{
			GameObject go = Object.GameObjectOf(o);
			if (go == null)
				return;
			go.m_Transform.Attach(null);
			go.m_IsAsset = true;
			Activate(go);
		}

		// Scenes

		public static void RegisterScene(string name, Action build)
		{
			int index = SceneIndex(name);
			if (index < 0)
				scenes.Add(new KeyValuePair<string, Action>(name, build));
			else
				scenes[index] = new KeyValuePair<string, Action>(name, build);
		}

		internal static int SceneIndex(string name) { return scenes.FindIndex(s => s.Key == name); }

		public static void LoadScene(string name)
		{
			if (inFrame)
				pendingLoad = name;
			else
				DoLoad(name);
		}

		internal static AsyncOperation LoadSceneAsync(string name)
		{
			if (SceneIndex(name) < 0) {
				LogMissingScene(name);
				return null;
			}
			AsyncOperation op = new AsyncOperation();
			op.sceneName = name;
			loads.Add(op);
			return op;
		}

		static void LogMissingScene(string name)
		{
			Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
		}

		static void DoLoad(string name)
		{
			int index = SceneIndex(name);
			if (index < 0) {
				LogMissingScene(name);
				return;
			}
			foreach (GameObject go in objects.ToArray())
				if (!go.m_Destroyed && go.m_Transform.m_Parent == null && !go.m_DontDestroy && !go.m_IsAsset)
					DestroyNow(go, true);
			objects.RemoveAll(go => go.m_Destroyed);
			activeSceneName = name;
			activeSceneIndex = index;
			Time.m_LevelLoadTime = Time.m_Time;
			Suspend();
			try {
				scenes[index].Value();
			} catch (Exception e) {
				Debug.LogException(e);
			} finally {
				Resume();
			}
		}

		// Frames

		public static void Post(Action a) { posts.Add(a); }

		public static void RunFrames(int n)
		{
			for (int i = 0; i < n; i++)
				RunFrame();
		}

		public static void RunSeconds(float s) { RunFrames((int)Math.Ceiling(s / frameTime - 1e-4)); }

		public static int RunUntilIdle(int maxFrames = 600)
		{
			int n = 0;
			do {
				RunFrame();
				n++;
			} while (n < maxFrames && Busy());
			return n;
		}

		// Scripts or a scene still to start, or an animation running; counts: the animators that count (all by default)
		public static bool Busy(Func<Animator, bool> counts = null)
		{
			if (posts.Count > 0 || pendingLoad != null)
				return true;
			foreach (AsyncOperation op in loads)
				if (op.allowSceneActivation || op.m_Progress < 0.9f)
					return true;
			foreach (GameObject go in objects)
				if (go.Live)
					foreach (Component c in go.m_Components) {
						if (c.m_OnEnabled && !c.m_Started)
							return true;
						Animator a = c as Animator;
						if (a != null && a.m_OnEnabled && a.StandInBusy && (counts == null || counts(a)))
							return true;
					}
			return false;
		}

		public static void RunFrame()
		{
			if (inFrame)
				return;
			inFrame = true;
			try {
				Time.frameCount++;
				Time.unscaledDeltaTime = frameTime;
				Time.deltaTime = frameTime * Time.timeScale;
				Time.m_Time += Time.deltaTime;
				// Real time also advances by the fixed frame length rather than by the wall clock,
				// unlike Unity's realtime.
				Time.m_Realtime += frameTime;
				foreach (KeyCode k in tapRelease)
					ReleaseKey(k);
				tapRelease.Clear();
				tapRelease.UnionWith(tapped);
				tapped.Clear();
				Input.NextFrame();
				// a scene load reaches 0.9 (all but its activation) in the frame after its request, before the scripts run
				foreach (AsyncOperation op in loads)
					op.m_Progress = 0.9f;

				Action[] posted = posts.ToArray();
				posts.Clear();
				foreach (Action a in posted) {
					try {
						a();
					} catch (Exception e) {
						Debug.LogException(e);
					}
				}

				List<Component> live = new List<Component>();
				for (int i = 0; i < objects.Count; i++)
					if (objects[i].Live)
						live.AddRange(objects[i].m_Components);

				foreach (Component c in live) {
					if (c.m_OnEnabled && !c.m_Started && !c.m_Destroyed) {
						c.m_Started = true;
						IEnumerator routine = Message(c, "Start") as IEnumerator;
						if (routine != null && c is MonoBehaviour)
							StartCoroutine((MonoBehaviour)c, routine);
					}
				}

				float delta = Time.deltaTime;
				while (Time.fixedDeltaTime > 0f && Time.m_FixedTime + Time.fixedDeltaTime <= Time.m_Time + 1e-6) {
					Time.m_FixedTime += Time.fixedDeltaTime;
					Time.deltaTime = Time.fixedDeltaTime;
					Each(live, "FixedUpdate");
					Hooks(live, true);
				}
				Time.deltaTime = delta;

				Hooks(live, false);
				Each(live, "Update");
				RunCoroutines(false);
				RunInvocations();
				Each(live, "LateUpdate");
				Each(live, "OnGUI");
				RunCoroutines(true);

				List<KeyValuePair<Object, float>> due = destroyQueue.FindAll(e => e.Value <= Time.time);
				destroyQueue.RemoveAll(e => e.Value <= Time.time);
				foreach (KeyValuePair<Object, float> e in due)
					DestroyNow(e.Key, true);
				objects.RemoveAll(go => go.m_Destroyed);

				foreach (AsyncOperation op in loads.ToArray()) {
					if (op.allowSceneActivation) {
						loads.Remove(op);
						DoLoad(op.sceneName);
						op.Complete();
					}
				}
				if (pendingLoad != null) {
					string name = pendingLoad;
					pendingLoad = null;
					DoLoad(name);
				}
			} finally {
				inFrame = false;
			}
		}

		static void Each(List<Component> live, string message)
		{
			foreach (Component c in live)
				if (c.m_OnEnabled && c.m_Started && !c.m_Destroyed)
					Message(c, message);
		}

		// The built-in components' own work for this frame or fixed step.
		static void Hooks(List<Component> live, bool fixedStep)
		{
			foreach (Component c in live) {
				if (!c.m_OnEnabled || c.m_Destroyed)
					continue;
				try {
					if (fixedStep)
						c.StandInFixedUpdate();
					else
						c.StandInUpdate();
				} catch (Exception e) {
					Debug.LogException(e, c);
				}
			}
		}

		// Sends message to every live component (OnApplicationQuit).
		internal static void Broadcast(string message, object arg)
		{
			foreach (GameObject go in objects.ToArray())
				if (go.Live)
					foreach (Component c in go.m_Components.ToArray())
						Call(c, message, arg);
		}

		// Input

		public static void PressKey(KeyCode k)
		{
			if (Input.held.Add(k))
				Input.pressedPending.Add(k);
		}

		public static void ReleaseKey(KeyCode k)
		{
			Input.held.Remove(k);
		}

		public static void TapKey(KeyCode k)
		{
			PressKey(k);
			tapped.Add(k);
		}

		public static Vector3 mousePosition { get { return Input.mouse; } set { Input.mouse = value; } }

		// The device has a touch screen (Input.touchSupported)
		public static bool touchScreen { get { return Input.touch; } set { Input.touch = value; } }

		// Messages

		internal static MethodInfo FindMethod(Type type, string name, int argCount)
		{
			MethodInfo found;
			if (methods.TryGetValue((type, name, argCount), out found))
				return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argCount) {
						found = m;
						break;
					}
			methods[(type, name, argCount)] = found;
			return found;
		}

		// Calls a message without arguments; returns its result, null when the target has no such method.
		internal static object Message(Object target, string name)
		{
			MethodInfo m = FindMethod(target.GetType(), name, 0);
			return m == null ? null : Invoke(target, m, null);
		}

		// Calls the method of that name taking one argument (or none); false when there is none.
		internal static bool Call(Object target, string name, object arg)
		{
			Type t = target.GetType();
			MethodInfo m = arg != null ? FindMethod(t, name, 1) ?? FindMethod(t, name, 0) : FindMethod(t, name, 0) ?? FindMethod(t, name, 1);
			if (m == null)
				return false;
			object[] args = null;
			ParameterInfo[] parameters = m.GetParameters();
			if (parameters.Length == 1)
				args = new[] { arg ?? (parameters[0].ParameterType.IsValueType ? Activator.CreateInstance(parameters[0].ParameterType) : null) };
			Invoke(target, m, args);
			return true;
		}

		internal static object Invoke(Object target, MethodInfo m, object[] args)
		{
			try {
				return m.Invoke(target, args);
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException ?? e, target);
			} catch (ArgumentException e) {
				Debug.LogException(e, target);
			}
			return null;
		}

		// Activation: Awake, OnEnable and OnDisable as objects and components change state.

		internal static void Suspend() { suspended++; }

		internal static void Resume()
		{
			if (--suspended > 0)
				return;
			GameObject[] list = pending.ToArray();
			pending.Clear();
			foreach (GameObject go in list)
				SyncTree(go);
		}

		internal static void Activate(GameObject go)
		{
			if (suspended > 0)
				pending.Add(go);
			else
				SyncTree(go);
		}

		internal static void Activate(Component c)
		{
			if (suspended > 0)
				pending.Add(c.m_GameObject);
			else
				Sync(c);
		}

		static void SyncTree(GameObject go)
		{
			if (go.m_Destroyed)
				return;
			foreach (Component c in go.m_Components.ToArray())
				Sync(c);
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
				SyncTree(child.m_GameObject);
		}

		static void Sync(Component c)
		{
			if (c.m_Destroyed)
				return;
			GameObject go = c.m_GameObject;
			if (!c.m_Awoken && go.Live) {
				c.m_Awoken = true;
				Message(c, "Awake");
			}
			bool live = go.Live;
			bool on = live && c.m_Awoken && c.IsEnabled && !c.m_Destroyed;
			if (on && !c.m_OnEnabled) {
				c.m_OnEnabled = true;
				Message(c, "OnEnable");
			} else if (!on && c.m_OnEnabled) {
				c.m_OnEnabled = false;
				Message(c, "OnDisable");
			}
			if (!live && coroutines.Count > 0 && c is MonoBehaviour)
				StopCoroutines((MonoBehaviour)c, r => true);
		}

		// Destroy

		internal static void QueueDestroy(Object o, float t)
		{
			destroyQueue.Add(new KeyValuePair<Object, float>(o, Time.time + t));
		}

		internal static void DestroyNow(Object o, bool messages)
		{
			if (o.m_Destroyed)
				return;
			GameObject go = o as GameObject;
			Component component = o as Component;
			if (go != null) {
				List<GameObject> tree = new List<GameObject>();
				CollectTree(go, tree);
				if (messages) {
					foreach (GameObject g in tree)
						foreach (Component c in g.m_Components.ToArray())
							if (c.m_OnEnabled) {
								c.m_OnEnabled = false;
								Message(c, "OnDisable");
							}
					foreach (GameObject g in tree)
						foreach (Component c in g.m_Components.ToArray())
							if (c.m_Awoken && !c.m_Destroyed)
								Message(c, "OnDestroy");
				}
				go.m_Transform.Attach(null);
				foreach (GameObject g in tree)
					MarkDestroyed(g);
			} else if (component != null) {
				if (component is Transform) {
					Debug.LogError("Destroying the transform component is not allowed.");
					return;
				}
				if (messages && component.m_OnEnabled) {
					component.m_OnEnabled = false;
					Message(component, "OnDisable");
				}
				if (messages && component.m_Awoken)
					Message(component, "OnDestroy");
				component.m_GameObject.m_Components.Remove(component);
				component.m_Destroyed = true;
			} else {
				if (messages && o is ScriptableObject)
					Message(o, "OnDestroy");
				o.m_Destroyed = true;
			}
		}

		static void MarkDestroyed(GameObject go)
		{
			go.m_Destroyed = true;
			foreach (Component c in go.m_Components)
				c.m_Destroyed = true;
		}

		static void CollectTree(GameObject go, List<GameObject> tree)
		{
			tree.Add(go);
			foreach (Transform child in go.m_Transform.m_Children)
				CollectTree(child.m_GameObject, tree);
		}

		// Coroutines and invocations

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) {
				Debug.LogError("Coroutine couldn't be started: the routine is null.");
				return null;
			}
			if (!owner.m_GameObject.Live) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(owner, routine);
			coroutines.Add(c);
			c.Step();
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine c in coroutines)
				if (ReferenceEquals(c.owner, owner) && match(c))
					c.finished = true;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray()) {
				if (c.finished)
					continue;
				if (c.owner.m_Destroyed)
					c.finished = true;
				else if (endOfFrame ? c.waitingFor is WaitForEndOfFrame : c.Ready)
					c.Step();
			}
			coroutines.RemoveAll(c => c.finished);
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
		{
			if (FindMethod(owner.GetType(), method, 0) == null) {
				Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + method + " couldn't be called.");
				return;
			}
			invocations.Add(new Invocation { owner = owner, method = method, due = Time.time + time, rate = rate });
		}

		internal static void CancelInvokes(MonoBehaviour owner, string method)
		{
			foreach (Invocation i in invocations)
				if (ReferenceEquals(i.owner, owner) && (method == null || i.method == method))
					i.cancelled = true;
		}

		internal static bool IsInvoking(MonoBehaviour owner, string method)
		{
			return invocations.Exists(i => !i.cancelled && ReferenceEquals(i.owner, owner) && (method == null || i.method == method));
		}

		static void RunInvocations()
		{
			foreach (Invocation i in invocations.ToArray()) {
				if (i.cancelled)
					continue;
				if (i.owner.m_Destroyed) {
					i.cancelled = true;
					continue;
				}
				if (Time.time < i.due)
					continue;
				if (i.rate > 0f)
					i.due += i.rate;
				else
					i.cancelled = true;
				Message(i.owner, i.method);
			}
			invocations.RemoveAll(i => i.cancelled);
		}
	}
}
