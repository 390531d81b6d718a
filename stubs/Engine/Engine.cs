// Stand-in for the Unity engine's player loop: the scene registry, the messages it sends to
// scripts (Awake, OnEnable, Start, Update, OnGUI, OnDisable, OnDestroy), coroutines, the simulated
// fixed-step clock, scene loading, Instantiate and Destroy. The host drives it one frame at a time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>
		/// Every frame advances game time by exactly this step, so a Wait of two seconds always
		/// runs 60 frames, unlike Unity, whose frame time varies.
		/// </summary>
		public const float FrameStep = 1f / 30f;

		/// <summary>Where everything a player would notice is written, one line at a time.</summary>
		public static Action<string> Output = Console.WriteLine;
		public static Action<GameObject, bool> OnActiveChanged;
		/// <summary>Runs once a frame after the scripts' Update (tweens, gestures, camera paths).</summary>
		public static event Action Tick;
		/// <summary>Runs at the end of every frame, after scene loads and destroys.</summary>
		public static event Action EndOfFrame;

		static List<GameObject> objects = new List<GameObject>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static List<KeyValuePair<float, Object>> pendingDestroys = new List<KeyValuePair<float, Object>>();
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
		static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static long created;
		static int deferring;
		static bool templateMode;
		internal static string pendingLevel;
		internal static AsyncOperation pendingAsync;

		public static int frameCount;
		public static bool quitRequested;

		public static void Print(string line) { Output?.Invoke(line); }

		public static void RegisterScene(string name, Action builder) { scenes[name] = builder; }

		public static void RegisterPrefab(string path, Func<GameObject> builder) { prefabBuilders[path] = builder; }

		internal static GameObject LoadPrefab(string path)
		{
			GameObject template;
			if (prefabs.TryGetValue(path, out template))
				return template;
			Func<GameObject> builder;
			if (!prefabBuilders.TryGetValue(path, out builder))
				return null;
			bool was = templateMode;
			templateMode = true;
			try { template = builder(); }
			finally { templateMode = was; }
			prefabs[path] = template;
			return template;
		}

		internal static void Register(GameObject go)
		{
			go.order = created++;
			if (templateMode)
			{
				go.template = true;
				return;
			}
			objects.Add(go);
			if (deferring == 0)
				go.awakened = true;
		}

		/// <summary>The live scene objects, in the order they were created.</summary>
		public static List<GameObject> Live()
		{
			List<GameObject> live = new List<GameObject>();
			foreach (GameObject g in objects)
				if (!g.isDestroyed)
					live.Add(g);
			return live;
		}

		/// <summary>
		/// The name is compared whole, so a path such as "parent/child" finds nothing here, unlike
		/// Unity's GameObject.Find, which accepts paths.
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject g in objects)
				if (!g.isDestroyed && g.name == name && g.activeInHierarchy)
					return g;
			return null;
		}

		#region messages
		static Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();

		internal static MethodInfo FindMethod(Type type, string name, int parameters)
		{
			string key = type.FullName + ":" + name + ":" + parameters;
			MethodInfo method;
			if (methodCache.TryGetValue(key, out method))
				return method;
			for (Type t = type; t != null && method == null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length == parameters)
					{
						method = m;
						break;
					}
				}
			}
			methodCache[key] = method;
			return method;
		}

		/// <summary>Calls a message on one component; a thrown exception is logged, as the engine does.</summary>
		public static object Call(Component c, string name, params object[] args)
		{
			MethodInfo m = FindMethod(c.GetType(), name, args.Length);
			if (m == null)
				return null;
			try
			{
				object result = m.Invoke(c, args);
				if (result is IEnumerator routine && c is MonoBehaviour mb)
					return StartCoroutine(mb, routine);
				return result;
			}
			catch (TargetInvocationException e)
			{
				LogException(e.InnerException);
			}
			return null;
		}

		/// <summary>
		/// Only the exception's type, message and first stack frame are logged, as one error line,
		/// unlike Unity's Debug.LogException, which logs the full stack trace.
		/// </summary>
		internal static void LogException(Exception e)
		{
			Debug.LogError(e.GetType().Name + ": " + e.Message + " " + FirstFrame(e));
		}

		static string FirstFrame(Exception e)
		{
			string trace = e.StackTrace ?? string.Empty;
			int end = trace.IndexOf('\n');
			return (end < 0 ? trace : trace.Substring(0, end)).Trim();
		}

		internal static void SendMessage(GameObject go, string name, object value, bool hasValue)
		{
			bool received = false;
			foreach (Component c in new List<Component>(go.components))
			{
				if (c.isDestroyed)
					continue;
				MethodInfo m = FindMethod(c.GetType(), name, hasValue ? 1 : 0) ?? (hasValue ? null : FindMethod(c.GetType(), name, 1));
				if (m == null)
					continue;
				received = true;
				object[] args = m.GetParameters().Length == 0 ? new object[0] : new object[] { value };
				Call(c, name, args);
			}
			if (!received)
				Debug.LogError("SendMessage " + name + " has no receiver on " + go.name);
		}

		/// <summary>Sends a message to every script of every live, active object (Photon's callbacks).</summary>
		public static void Broadcast(string name, params object[] args)
		{
			foreach (GameObject g in Live())
			{
				if (!g.activeInHierarchy || !g.awakened)
					continue;
				foreach (Component c in new List<Component>(g.components))
					if (!c.isDestroyed && c is MonoBehaviour)
						Call(c, name, args);
			}
		}

		internal static void AwakeComponent(Component c)
		{
			if (c is MonoBehaviour)
			{
				Call(c, "Awake");
				if (!c.isDestroyed && c.gameObject.activeInHierarchy)
					Call(c, "OnEnable");
			}
		}

		internal static void Enable(GameObject go)
		{
			if (go.template || go.isDestroyed || deferring > 0 && !go.awakened)
				return;
			bool first = !go.awakened;
			go.awakened = true;
			foreach (Component c in new List<Component>(go.components))
			{
				if (c.isDestroyed || !(c is MonoBehaviour))
					continue;
				if (first)
					Call(c, "Awake");
				if (go.activeInHierarchy)
					Call(c, "OnEnable");
			}
		}

		internal static void Disable(GameObject go)
		{
			if (go.template || !go.awakened)
				return;
			foreach (Component c in new List<Component>(go.components))
				if (!c.isDestroyed && c is MonoBehaviour)
					Call(c, "OnDisable");
		}

		internal static void ActiveChanged(GameObject go, bool value)
		{
			if (!go.template && deferring == 0)
				OnActiveChanged?.Invoke(go, value);
		}

		/// <summary>Builds objects whose Awake waits until the whole group is built, as a scene's or prefab's.</summary>
		public static void Build(Action builder)
		{
			int first = objects.Count;
			deferring++;
			try { builder(); }
			finally { deferring--; }
			if (deferring == 0)
				AwakeFrom(first);
		}

		static void AwakeFrom(int first)
		{
			List<GameObject> built = objects.GetRange(first, objects.Count - first);
			foreach (GameObject g in built)
			{
				if (g.isDestroyed || g.awakened)
					continue;
				if (g.activeInHierarchy)
					Enable(g);
			}
		}
		#endregion

		#region coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null)
				return null;
			if (owner == null || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + (owner == null ? "" : owner.gameObject.name) + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine(owner, routine);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (Coroutine co in coroutines)
				if (co.owner == (object)owner && (routine == null || co.routine == routine))
					co.done = true;
		}

		static void Step(Coroutine co)
		{
			try
			{
				if (!co.routine.MoveNext())
				{
					co.done = true;
					return;
				}
			}
			catch (Exception e)
			{
				co.done = true;
				LogException(e);
				return;
			}
			object wait = co.routine.Current;
			co.waitFrame = frameCount + 1;
			co.waitTime = -1f;
			co.waitOn = null;
			if (wait is WaitForSeconds w)
				co.waitTime = Time.time + w.seconds;
			else if (wait is YieldInstruction)
				co.waitOn = (YieldInstruction)wait;
		}

		static bool Ready(Coroutine co)
		{
			if (frameCount < co.waitFrame)
				return false;
			if (co.waitTime >= 0f && Time.time < co.waitTime - 0.0001f)
				return false;
			if (co.waitOn != null && !co.waitOn.Finished())
				return false;
			return true;
		}

		static void RunCoroutines()
		{
			foreach (Coroutine co in new List<Coroutine>(coroutines))
			{
				if (co.done)
					continue;
				if (co.owner.isDestroyed || !co.owner.gameObject.activeInHierarchy)
				{
					co.done = true;
					continue;
				}
				if (Ready(co))
					Step(co);
			}
			coroutines.RemoveAll(c => c.done);
		}
		#endregion

		#region frames
		/// <summary>Runs one frame of the simulated clock.</summary>
		public static void Frame()
		{
			frameCount++;
			Time.Advance(FrameStep);
			Physics.Step(FrameStep);

			List<GameObject> live = Live();
			foreach (GameObject g in live)
			{
				if (g.isDestroyed || !g.awakened || !g.activeInHierarchy)
					continue;
				foreach (Component c in new List<Component>(g.components))
				{
					if (!c.started && !c.isDestroyed && c is MonoBehaviour && g.activeInHierarchy)
					{
						c.started = true;
						Call(c, "Start");
					}
				}
			}
			// Start, Update and OnGUI are called whatever a script's enabled flag says, unlike
			// Unity, which skips these messages for a disabled behaviour.
			foreach (GameObject g in live)
			{
				if (g.isDestroyed || !g.awakened || !g.activeInHierarchy)
					continue;
				foreach (Component c in new List<Component>(g.components))
					if (c.started && !c.isDestroyed && c is MonoBehaviour && g.activeInHierarchy)
						Call(c, "Update");
			}
			RunCoroutines();
			Tick?.Invoke();
			// OnGUI runs once a frame here, unlike Unity, which calls it several times a frame,
			// once for each GUI event such as layout and repaint.
			foreach (GameObject g in Live())
			{
				if (!g.awakened || !g.activeInHierarchy)
					continue;
				foreach (Component c in new List<Component>(g.components))
					if (c.started && !c.isDestroyed && c is MonoBehaviour)
						Call(c, "OnGUI");
			}
			Input.EndFrame();
			if (pendingAsync != null)
				pendingAsync.Advance();
			RunDestroys();
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				LoadScene(level);
			}
			EndOfFrame?.Invoke();
		}

		public static void LoadScene(string level)
		{
			foreach (GameObject g in Live())
				if (!g.transform.root.gameObject.keepOnLoad)
					DestroyNow(g);
			objects.RemoveAll(g => g.isDestroyed);
			Application.loadedLevelName = level;
			Time.LevelLoaded();
			Print("scene " + level);
			Action builder;
			if (scenes.TryGetValue(level, out builder))
				Build(builder);
			else
				Debug.LogError("Level '" + level + "' couldn't be loaded");
		}
		#endregion

		#region instantiate and destroy
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			int first = objects.Count;
			Dictionary<object, object> map = new Dictionary<object, object>();
			GameObject copy;
			deferring++;
			try
			{
				copy = CopyTree(source, map);
				foreach (KeyValuePair<object, object> pair in map)
					if (pair.Key is Component c && !(c is Transform))
						CopyFields(c, (Component)pair.Value, map);
			}
			finally { deferring--; }
			copy.name = source.name + "(Clone)";
			copy.transform.localPos = position ?? source.transform.position;
			copy.transform.localRot = rotation ?? source.transform.rotation;
			if (deferring == 0)
				AwakeFrom(first);
			return original is Component ? (Object)map[original] : copy;
		}

		static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
		{
			GameObject copy = new GameObject(source.name);
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.activeSelfValue = source.activeSelfValue;
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.localPos = source.transform.localPos;
			copy.transform.localRot = source.transform.localRot;
			copy.transform.localScl = source.transform.localScl;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.isDestroyed)
					continue;
				Component n = (Component)Activator.CreateInstance(c.GetType());
				n.gameObject = copy;
				copy.components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in source.transform.children)
			{
				GameObject childCopy = CopyTree(child.gameObject, map);
				childCopy.transform.SetParent(copy.transform, false);
			}
			return copy;
		}

		/// <summary>Copies what the engine would serialize: public fields and [SerializeField] ones.</summary>
		static void CopyFields(Component from, Component to, Dictionary<object, object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Private fields of any type declared in this assembly are copied too, beyond
					// the public and [SerializeField] fields named in the summary above.
					bool serialized = f.IsPublic || f.GetCustomAttribute<SerializeField>() != null || f.DeclaringType.Assembly == typeof(Engine).Assembly;
					if (!serialized || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType))
						continue;
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
			}
		}

		static object Remap(object value, Dictionary<object, object> map)
		{
			if (value == null)
				return null;
			object mapped;
			if (value is Object && map.TryGetValue(value, out mapped))
				return mapped;
			// Only generic lists get a fresh copy. Arrays and other reference values, such as
			// nested serializable classes, are shared with the original here, unlike Unity's
			// Instantiate, which gives the clone its own copies.
			if (value is IList list && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list)
					copy.Add(Remap(item, map));
				return copy;
			}
			return value;
		}

		internal static void Destroy(Object obj, float delay)
		{
			if ((object)obj == null)
				return;
			pendingDestroys.Add(new KeyValuePair<float, Object>(Time.time + delay, obj));
		}

		static void RunDestroys()
		{
			List<KeyValuePair<float, Object>> due = pendingDestroys.FindAll(p => p.Key <= Time.time + 0.0001f);
			pendingDestroys.RemoveAll(p => p.Key <= Time.time + 0.0001f);
			foreach (KeyValuePair<float, Object> p in due)
				DestroyNow(p.Value);
		}

		static void DestroyNow(Object obj)
		{
			if (obj.isDestroyed)
				return;
			if (obj is GameObject go)
			{
				List<GameObject> tree = new List<GameObject>();
				go.transform.Collect(tree);
				foreach (GameObject g in tree)
				{
					if (g.activeInHierarchy)
						Disable(g);
					if (g.awakened && !g.template)
						foreach (Component c in new List<Component>(g.components))
							if (c is MonoBehaviour)
								Call(c, "OnDestroy");
				}
				if (go.transform.parent != null)
					go.transform.parent.children.Remove(go.transform);
				foreach (GameObject g in tree)
				{
					g.isDestroyed = true;
					foreach (Component c in g.components)
						c.isDestroyed = true;
				}
			}
			else if (obj is Component c)
			{
				if (c is MonoBehaviour && c.gameObject.awakened)
				{
					if (c.gameObject.activeInHierarchy)
						Call(c, "OnDisable");
					Call(c, "OnDestroy");
				}
				c.isDestroyed = true;
				c.gameObject.components.Remove(c);
			}
			else
				obj.isDestroyed = true;
		}
		#endregion
	}

	public class YieldInstruction
	{
		internal virtual bool Finished() { return true; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		internal int waitFrame;
		internal float waitTime = -1f;
		internal YieldInstruction waitOn;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
		}

		internal override bool Finished() { return done; }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class AsyncOperation : YieldInstruction
	{
		readonly string level;
		public float progress { get; private set; }
		public bool isDone { get; private set; }
		public bool allowSceneActivation { get; set; } = true;

		internal AsyncOperation(string level) { this.level = level; }

		/// <summary>Progress rises a tenth a frame and holds at 0.9 until activation is allowed.</summary>
		internal void Advance()
		{
			if (progress < 0.9f)
			{
				progress = Mathf.Min(0.9f, progress + 0.1f);
				return;
			}
			if (allowSceneActivation)
			{
				Engine.pendingAsync = null;
				progress = 1f;
				isDone = true;
				Engine.pendingLevel = level;
			}
		}

		internal override bool Finished() { return isDone; }
	}

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class RPC : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }
}
