// Stand-in for the Unity engine (UnityEngine): Object, GameObject, Component, Behaviour and MonoBehaviour.
// Written from Unity's documented behaviour, not Unity's code. It keeps the object model and message
// order that the game relies on; EngineHost runs the player loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	[Flags]
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object
	{
		static int nextInstanceId;
		int instanceId = ++nextInstanceId;
		string objectName = string.Empty;
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }
		public HideFlags hideFlags { get; set; }

		public int GetInstanceID() { return instanceId; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override bool Equals(object other) { return other is Object o ? this == o : (other == null && IsNull(this)); }
		public override int GetHashCode() { return instanceId; }

		static bool IsNull(Object o) { return (object)o == null || o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = IsNull(a), bNull = IsNull(b);
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (!IsNull(obj)) EngineHost.ScheduleDestroy(obj, t); }

		/// <summary>Copies an object. Assets copy their fields; a GameObject or a component copies its whole hierarchy.</summary>
		internal virtual Object CloneObject()
		{
			// MemberwiseClone is shallow, so a list or array field is shared by the original and
			// the copy; Unity's Instantiate copies serialized fields, so the clone gets its own
			// lists and arrays.
			Object copy = (Object)MemberwiseClone();
			copy.instanceId = ++nextInstanceId;
			return copy;
		}

		/// <summary>
		/// A null original throws NullReferenceException at the CloneObject call; Unity's
		/// Instantiate throws an ArgumentException saying the object to instantiate is null.
		/// </summary>
		public static Object Instantiate(Object original)
		{
			if (original is GameObject || original is Component) return EngineHost.CloneHierarchy(original, null, null, null);
			Object copy = original.CloneObject();
			copy.name = original.name + "(Clone)";
			return copy;
		}
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			if (original is GameObject || original is Component) return EngineHost.CloneHierarchy(original, null, position, rotation);
			return Instantiate(original);
		}
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static Object[] FindObjectsOfType(Type type) { return EngineHost.FindObjects(type); }
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true;
		Transform transformComponent;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, new Type[0]) { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			EngineHost.Register(this);
			Type transformType = components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform);
			transformComponent = (Transform)Activator.CreateInstance(transformType, true);
			transformComponent.gameObjectRef = this;
			this.components.Add(transformComponent);
			EngineHost.Register(transformComponent);
			foreach (Type t in components)
			{
				if (t != typeof(Transform) && t != typeof(RectTransform)) AddComponent(t);
			}
		}

		public Transform transform { get { return transformComponent; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any int is kept here; Unity's layer setter accepts only 0 to 31 and logs an error for
		/// anything else.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// Any string is accepted here; Unity throws when the tag is not defined in the tag
		/// manager.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public bool activeSelf { get { return activeSelfFlag; } }
		public bool activeInHierarchy { get { return activeSelfFlag && (transformComponent.parent == null || transformComponent.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (activeSelfFlag == value) return;
			bool wasActive = activeInHierarchy;
			activeSelfFlag = value;
			EngineHost.ActiveChanged(this, wasActive);
		}

		internal void ReplaceTransform(Transform newTransform)
		{
			Transform old = transformComponent;
			newTransform.gameObjectRef = this;
			newTransform.CopyFrom(old);
			components[components.IndexOf(old)] = newTransform;
			transformComponent = newTransform;
			old.destroyed = true;
			EngineHost.Register(newTransform);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType) { return EngineHost.AddComponent(this, componentType); }

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
		public Component GetComponent(string type) { return components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type); }
		public T[] GetComponents<T>() { return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray(); }

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> found = new List<Component>();
			CollectInChildren(type, includeInactive, found);
			return found.ToArray();
		}
		void CollectInChildren(Type type, bool includeInactive, List<Component> found)
		{
			if (!includeInactive && !activeInHierarchy) return;
			found.AddRange(components.Where(c => !c.destroyed && type.IsInstanceOfType(c)));
			foreach (Transform child in transformComponent.children.ToList()) child.gameObject.CollectInChildren(type, includeInactive, found);
		}

		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
		public Component GetComponentInParent(Type type)
		{
			for (Transform t = transformComponent; t != null; t = t.parent)
			{
				// Ancestors are searched whether they are active or not; Unity's
				// GetComponentInParent, without includeInactive, returns only components on active
				// GameObjects.
				Component c = t.gameObject.GetComponent(type);
				if (c != null) return c;
			}
			return null;
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in components.ToList())
			{
				if (c is MonoBehaviour mb && !mb.destroyed) received |= EngineHost.CallMessage(mb, methodName, value);
			}
			if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			// options is ignored, so nothing is logged when no behaviour receives the message;
			// Unity logs an error in that case when RequireReceiver is given.
			foreach (MonoBehaviour mb in GetComponentsInChildren<MonoBehaviour>()) EngineHost.CallMessage(mb, methodName, parameter);
		}

		public static GameObject Find(string name) { return EngineHost.FindGameObject(name); }
	}

	public class Component : Object
	{
		internal GameObject gameObjectRef;

		public GameObject gameObject { get { return gameObjectRef; } }
		public Transform transform { get { return gameObjectRef == null ? null : gameObjectRef.transform; } }
		public override string name { get { return gameObjectRef == null ? base.name : gameObjectRef.name; } set { if (gameObjectRef == null) base.name = value; else gameObjectRef.name = value; } }
		public string tag { get { return gameObjectRef.tag; } set { gameObjectRef.tag = value; } }
		public T GetComponent<T>() { return gameObjectRef.GetComponent<T>(); }
		public Component GetComponent(string type) { return gameObjectRef.GetComponent(type); }
		public T[] GetComponents<T>() { return gameObjectRef.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return gameObjectRef.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return gameObjectRef.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObjectRef.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return gameObjectRef.GetComponentInParent<T>(); }
		public void SendMessage(string methodName) { gameObjectRef.SendMessage(methodName); }
	}

	public class Behaviour : Component
	{
		bool enabledFlag = true;

		public bool enabled
		{
			get { return enabledFlag; }
			set
			{
				if (enabledFlag == value) return;
				enabledFlag = value;
				EngineHost.EnabledChanged(this);
			}
		}
		internal void SetEnabledSilently(bool value) { enabledFlag = value; }
		public bool isActiveAndEnabled { get { return enabledFlag && gameObjectRef != null && gameObjectRef.activeInHierarchy; } }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return !predicate(); } }
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		/// <summary>
		/// No constructor sets predicate, so it stays null and keepWaiting throws
		/// NullReferenceException; Unity's WaitWhile takes the predicate in its constructor.
		/// </summary>
		readonly Func<bool> predicate;
		public override bool keepWaiting { get { return predicate(); } }
	}

	public sealed class WaitForSecondsRealtime : CustomYieldInstruction
	{
		/// <summary>
		/// No constructor sets until, so it stays 0 and keepWaiting is true only while
		/// Time.realtimeSinceStartup is below 0; Unity's WaitForSecondsRealtime takes the seconds
		/// to wait in its constructor.
		/// </summary>
		readonly float until;
		public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal string methodName;
		internal object waitingOn;
		internal float resumeTime;
		internal int lastStepFrame = -1;
		internal bool finished;
	}

	public class MonoBehaviour : Behaviour
	{
		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo method = EngineHost.FindMethod(GetType(), methodName, value);
			if (method == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator routine = (IEnumerator)method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
			return EngineHost.StartCoroutine(this, routine, methodName);
		}
		public void StopCoroutine(string methodName) { EngineHost.StopCoroutines(this, c => c.methodName == methodName); }
		public void StopCoroutine(Coroutine routine) { EngineHost.StopCoroutines(this, c => c == routine); }

		public void Invoke(string methodName, float time) { EngineHost.Invoke(this, methodName, time, -1f); }
		public void CancelInvoke(string methodName) { EngineHost.CancelInvoke(this, methodName); }
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		/// <summary>
		/// No Awake or OnEnable runs on the new instance here; Unity's CreateInstance calls both.
		/// </summary>
		public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
}
