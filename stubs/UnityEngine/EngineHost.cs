// Stand-in for the Unity engine (UnityEngine): the player loop. It is not part of Unity's API; it plays the
// part of Unity's native player. It keeps the scene's objects and runs a frame as Unity documents it:
// Awake and OnEnable when an object becomes active, Start before the first Update, then FixedUpdate,
// Update, coroutines and Invoke, LateUpdate, OnRenderImage, OnGUI, end-of-frame coroutines, and deferred Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		class Invocation
		{
			public MonoBehaviour Target;
			public string Method;
			public float Time;
			public float Repeat;
		}

		class PendingDestroy
		{
			public Object Target;
			public float Time;
		}

		static readonly List<GameObject> gameObjects = new List<GameObject>();
		static readonly List<GameObject> roots = new List<GameObject>();
		static readonly List<Component> components = new List<Component>();
		static readonly HashSet<Component> awoken = new HashSet<Component>();
		static readonly HashSet<Component> started = new HashSet<Component>();
		static readonly HashSet<Component> enableCalled = new HashSet<Component>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Invocation> invocations = new List<Invocation>();
		static readonly List<PendingDestroy> destroyQueue = new List<PendingDestroy>();
		static readonly HashSet<GameObject> prefabs = new HashSet<GameObject>();
		static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>Where print and Debug.Log go.</summary>
		public static Action<string> Log = Console.WriteLine;
		/// <summary>Exceptions that escaped a message or a coroutine; Unity logs them and goes on.</summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();
		public static bool QuitRequested { get; internal set; }
		/// <summary>Seconds of game time per frame; the loop runs at a fixed rate, as with Time.captureFramerate.</summary>
		public static float FrameTime = 1f / 60f;

		/// <summary>Makes a GameObject a prefab asset: it stays out of the scene, and Instantiate gives an active copy.</summary>
		public static GameObject Prefab(GameObject go)
		{
			go.SetActive(false);
			prefabs.Add(go);
			return go;
		}

		internal static void Register(GameObject go)
		{
			gameObjects.Add(go);
			roots.Add(go);
		}

		internal static void Register(Component c) { components.Add(c); }
		internal static void AddRoot(GameObject go) { if (!roots.Contains(go)) roots.Add(go); }
		internal static void RemoveRoot(GameObject go) { roots.Remove(go); }
		internal static int RootIndex(GameObject go) { return roots.IndexOf(go); }

		internal static Object[] FindObjects(Type type)
		{
			if (type == typeof(GameObject) || type == typeof(Object)) return gameObjects.Where(g => !g.destroyed && g.activeInHierarchy).ToArray();
			return components.Where(c => !c.destroyed && type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy).ToArray();
		}

		internal static GameObject FindGameObject(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				GameObject root = roots.FirstOrDefault(g => !g.destroyed && g.activeInHierarchy && g.name == parts[0]);
				Transform t = root == null ? null : root.transform.Find(parts[1]);
				return t != null && t.gameObject.activeInHierarchy ? t.gameObject : null;
			}
			return gameObjects.FirstOrDefault(g => !g.destroyed && g.activeInHierarchy && g.name == name);
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			if (type == typeof(Transform)) return go.transform;
			if (type == typeof(RectTransform))
			{
				if (go.transform is RectTransform existing) return existing;
				RectTransform rt = (RectTransform)Activator.CreateInstance(typeof(RectTransform), true);
				go.ReplaceTransform(rt);
				return rt;
			}
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
				{
					if (t != null && go.GetComponent(t) == null) AddComponent(go, t);
				}
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObjectRef = go;
			go.components.Add(c);
			components.Add(c);
			if (go.activeInHierarchy) Activate(c);
			return c;
		}

		static void Activate(Component c)
		{
			if (!awoken.Contains(c))
			{
				awoken.Add(c);
				Call(c, "Awake");
			}
			if (c is Behaviour b && b.enabled && !c.destroyed && c.gameObject.activeInHierarchy && enableCalled.Add(c)) Call(c, "OnEnable");
		}

		static void Deactivate(Component c)
		{
			if (enableCalled.Remove(c)) Call(c, "OnDisable");
			if (c is MonoBehaviour mb) StopCoroutines(mb, co => true);
		}

		static IEnumerable<GameObject> Subtree(GameObject go, bool activeOnly)
		{
			yield return go;
			foreach (Transform child in go.transform.children.ToList())
			{
				if (activeOnly && !child.gameObject.activeSelf) continue;
				foreach (GameObject g in Subtree(child.gameObject, activeOnly)) yield return g;
			}
		}

		internal static void ActiveChanged(GameObject go, bool wasActive)
		{
			bool nowActive = go.activeInHierarchy;
			if (nowActive == wasActive) return;
			foreach (GameObject g in Subtree(go, true).ToList())
			{
				foreach (Component c in g.components.ToList())
				{
					if (c.destroyed) continue;
					if (nowActive) Activate(c);
					else Deactivate(c);
				}
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (b.gameObject == null || !b.gameObject.activeInHierarchy || b.destroyed) return;
			if (b.enabled)
			{
				if (enableCalled.Add(b)) Call(b, "OnEnable");
			}
			else if (enableCalled.Remove(b))
			{
				Call(b, "OnDisable");
			}
		}

		internal static MethodInfo FindMethod(Type type, string name, object argument)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name) continue;
					ParameterInfo[] p = m.GetParameters();
					if (p.Length == 0 || (p.Length == 1 && (argument == null || p[0].ParameterType.IsInstanceOfType(argument)))) return m;
				}
			}
			return null;
		}

		static MethodInfo Message(Type type, string name)
		{
			if (!messageCache.TryGetValue((type, name), out MethodInfo m))
			{
				m = FindMethod(type, name, null);
				if (m != null && m.GetParameters().Length != 0) m = null;
				messageCache[(type, name)] = m;
			}
			return m;
		}

		static void Call(Component c, string message)
		{
			if (!(c is MonoBehaviour)) return;
			MethodInfo m = Message(c.GetType(), message);
			if (m == null) return;
			Guard(() =>
			{
				object result = m.Invoke(c, null);
				if (result is IEnumerator routine) StartCoroutine((MonoBehaviour)c, routine, message);
			});
		}

		internal static bool CallMessage(MonoBehaviour mb, string name, object argument)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, argument);
			if (m == null) return false;
			Guard(() =>
			{
				object result = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { argument });
				if (result is IEnumerator routine) StartCoroutine(mb, routine, name);
			});
			return true;
		}

		static void Guard(Action action)
		{
			try
			{
				action();
			}
			catch (TargetInvocationException e)
			{
				Report(e.InnerException);
			}
			catch (Exception e)
			{
				Report(e);
			}
		}

		static void Report(Exception e)
		{
			if (e is QuitException) throw e;
			Exceptions.Add(e);
			Log(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		internal sealed class QuitException : Exception { }

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			Coroutine co = new Coroutine { routine = routine, owner = owner, methodName = methodName };
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				co.finished = true;
				return co;
			}
			coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
		{
			foreach (Coroutine co in coroutines.Where(c => c.owner == (object)owner && match(c)).ToList())
			{
				co.finished = true;
				coroutines.Remove(co);
			}
		}

		static void Step(Coroutine co)
		{
			co.lastStepFrame = Time.frameCount;
			co.waitingOn = null;
			bool more = false;
			try
			{
				more = co.routine.MoveNext();
			}
			catch (Exception e)
			{
				Report(e);
			}
			if (!more || co.finished)
			{
				co.finished = true;
				coroutines.Remove(co);
				return;
			}
			co.waitingOn = co.routine.Current;
			if (co.waitingOn is WaitForSeconds w) co.resumeTime = Time.time + w.seconds;
		}

		static bool Ready(Coroutine co)
		{
			object w = co.waitingOn;
			if (co.lastStepFrame == Time.frameCount) return false;
			if (w is WaitForEndOfFrame || w is WaitForFixedUpdate) return false;
			if (w is WaitForSeconds) return Time.time >= co.resumeTime;
			if (w is Coroutine inner) return inner.finished;
			if (w is AsyncOperation op) return op.isDone;
			// A yielded enumerator is moved one step each frame and whatever it yields is not
			// waited on, whereas Unity runs it as a nested coroutine that honours its own yields.
			if (w is IEnumerator e) return !e.MoveNext();
			return true;
		}

		static void ResumeCoroutines(Func<Coroutine, bool> ready)
		{
			foreach (Coroutine co in coroutines.ToList())
			{
				if (co.finished || !coroutines.Contains(co)) continue;
				if (co.owner.destroyed) { coroutines.Remove(co); continue; }
				if (ready(co)) Step(co);
			}
		}

		internal static void Invoke(MonoBehaviour target, string method, float time, float repeat)
		{
			invocations.Add(new Invocation { Target = target, Method = method, Time = Time.time + time, Repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour target, string method)
		{
			invocations.RemoveAll(i => i.Target == (object)target && (method == null || i.Method == method));
		}

		static void RunInvocations()
		{
			foreach (Invocation i in invocations.Where(i => i.Time <= Time.time).ToList())
			{
				if (i.Repeat > 0f) i.Time += i.Repeat;
				else invocations.Remove(i);
				if (i.Target.destroyed || !i.Target.gameObject.activeInHierarchy) continue;
				MethodInfo m = FindMethod(i.Target.GetType(), i.Method, null);
				if (m == null)
				{
					Debug.LogError("Trying to Invoke method: " + i.Target.GetType().Name + "." + i.Method + " couldn't be called.");
					continue;
				}
				Guard(() => m.Invoke(i.Target, null));
			}
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			destroyQueue.Add(new PendingDestroy { Target = obj, Time = Time.time + delay });
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go)
			{
				foreach (GameObject g in Subtree(go, false).Reverse().ToList())
				{
					foreach (Component c in g.components.ToList()) DestroyComponent(c, false);
				}
				foreach (GameObject g in Subtree(go, false).ToList())
				{
					g.destroyed = true;
					gameObjects.Remove(g);
				}
				if (go.transform.parentRef != null) go.transform.parentRef.children.Remove(go.transform);
				roots.Remove(go);
			}
			else if (obj is Component c)
			{
				// Destroying a Transform silently does nothing here, whereas Unity logs an error.
				if (c is Transform) return;
				DestroyComponent(c, true);
			}
			else
			{
				obj.destroyed = true;
			}
		}

		static void DestroyComponent(Component c, bool detach)
		{
			if (c.destroyed) return;
			if (enableCalled.Remove(c)) Call(c, "OnDisable");
			if (awoken.Remove(c)) Call(c, "OnDestroy");
			if (c is MonoBehaviour mb)
			{
				StopCoroutines(mb, co => true);
				CancelInvoke(mb, null);
			}
			c.destroyed = true;
			started.Remove(c);
			components.Remove(c);
			if (detach) c.gameObject.components.Remove(c);
		}

		static void RunDestroyQueue()
		{
			foreach (PendingDestroy p in destroyQueue.Where(p => p.Time <= Time.time).ToList())
			{
				destroyQueue.Remove(p);
				DestroyNow(p.Target);
			}
		}

		internal static Object CloneHierarchy(Object original, Transform parent, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original is Component oc ? oc.gameObject : (GameObject)original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(source, map);
			if (prefabs.Contains(source)) copy.activeSelfFlag = true;
			foreach (KeyValuePair<Object, Object> pair in map.ToList())
			{
				if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
			}
			copy.name = source.name + "(Clone)";
			if (parent != null) copy.transform.SetParent(parent, false);
			if (position.HasValue) copy.transform.position = position.Value;
			if (rotation.HasValue) copy.transform.rotation = rotation.Value;
			if (copy.activeInHierarchy)
			{
				foreach (GameObject g in Subtree(copy, true).ToList())
				{
					foreach (Component c in g.components.ToList()) if (!c.destroyed) Activate(c);
				}
			}
			return original is Component ? map[original] : copy;
		}

		static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
			copy.activeSelfFlag = source.activeSelfFlag;
			copy.layer = source.layer;
			copy.tag = source.tag;
			copy.transform.CopyLocal(source.transform);
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				cc.gameObjectRef = copy;
				copy.components.Add(cc);
				components.Add(cc);
				map[c] = cc;
			}
			foreach (Transform child in source.transform.children)
			{
				GameObject childCopy = CopyTree(child.gameObject, map);
				roots.Remove(childCopy);
				childCopy.transform.parentRef = copy.transform;
				copy.transform.children.Add(childCopy.transform);
			}
			return copy;
		}

		static bool Serialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized) return false;
			return f.IsPublic || f.GetCustomAttribute<SerializeField>() != null;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (typeof(MonoBehaviour).IsAssignableFrom(t) && !Serialized(f)) continue;
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
			}
			if (from is Behaviour b) ((Behaviour)to).SetEnabledSilently(b.enabled);
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
			if (value is Array a)
			{
				Array copy = (Array)a.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(Remap(item, map));
				return copy;
			}
			// Plain class instances and other reference values are shared by the original and the
			// copy here, whereas Unity's Instantiate copies serializable classes field by field.
			return value;
		}

		/// <summary>Runs one frame of the player loop.</summary>
		public static void Step()
		{
			Time.Advance(FrameTime);
			Input.BeginFrame();
			RunStarts();
			while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 0.0001f)
			{
				Time.BeginFixedStep();
				ForEachBehaviour("FixedUpdate");
				ResumeCoroutines(co => co.waitingOn is WaitForFixedUpdate);
				Time.EndFixedStep();
			}
			ForEachBehaviour("Update");
			ResumeCoroutines(Ready);
			RunInvocations();
			ForEachBehaviour("LateUpdate");
			RunRenderImage();
			RunGUI();
			ResumeCoroutines(co => co.waitingOn is WaitForEndOfFrame);
			// Deferred destroys run after OnRenderImage and OnGUI, so both still reach those
			// objects in this frame, whereas Unity destroys them before rendering.
			RunDestroyQueue();
		}

		/// <summary>Runs frames until the count is reached or Application.Quit is called.</summary>
		public static void Run(int frames)
		{
			for (int i = 0; i < frames && !QuitRequested; i++)
			{
				try
				{
					Step();
				}
				catch (QuitException)
				{
				}
			}
		}

		static void RunStarts()
		{
			bool any = true;
			while (any)
			{
				any = false;
				foreach (Component c in components.ToList())
				{
					if (c is MonoBehaviour mb && !mb.destroyed && awoken.Contains(mb) && !started.Contains(mb) && mb.isActiveAndEnabled)
					{
						started.Add(mb);
						Call(mb, "Start");
						any = true;
					}
				}
			}
		}

		static void ForEachBehaviour(string message)
		{
			foreach (Component c in components.ToList())
			{
				if (c is MonoBehaviour mb && !mb.destroyed && started.Contains(mb) && mb.isActiveAndEnabled) Call(mb, message);
				if (QuitRequested) return;
			}
		}

		/// <summary>Image effects: each camera's behaviours get OnRenderImage with a blank frame, as nothing is drawn.</summary>
		static void RunRenderImage()
		{
			foreach (Camera camera in components.OfType<Camera>().Where(c => !c.destroyed && c.isActiveAndEnabled).ToList())
			{
				RenderTexture frame = new RenderTexture(Screen.width, Screen.height, 0);
				foreach (MonoBehaviour mb in camera.GetComponents<MonoBehaviour>())
				{
					MethodInfo m = mb.GetType().GetMethod("OnRenderImage", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
					if (m != null && started.Contains(mb) && mb.isActiveAndEnabled) Guard(() => m.Invoke(mb, new object[] { frame, null }));
				}
			}
		}

		static void RunGUI()
		{
			List<MonoBehaviour> receivers = components.OfType<MonoBehaviour>().Where(mb => Message(mb.GetType(), "OnGUI") != null).ToList();
			// Only queued input events and one Repaint are sent here; Unity also sends a Layout
			// event ahead of them, so GUILayout code never sees a Layout pass in this loop.
			foreach (Event e in Input.TakeGUIEvents().Concat(new[] { new Event { type = EventType.Repaint } }))
			{
				Event.current = e;
				foreach (MonoBehaviour mb in receivers)
				{
					if (!mb.destroyed && started.Contains(mb) && mb.isActiveAndEnabled) Call(mb, "OnGUI");
				}
			}
			Event.current = null;
		}

		internal static void Quit()
		{
			if (QuitRequested) return;
			foreach (Component c in components.ToList()) Call(c, "OnApplicationQuit");
			QuitRequested = true;
			PlayerPrefs.Save();
		}
	}
}
