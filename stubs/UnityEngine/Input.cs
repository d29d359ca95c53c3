// Stand-in for the Unity engine (UnityEngine): Input, KeyCode, Event and the immediate-mode GUI.
// Written from Unity's documented behaviour, not Unity's code. The start feeds Input from its file of timed
// input through the Press, Release, MoveMouse, Scroll and Type calls, which are not part of Unity's API.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41,
		Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
		LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		KeypadPeriod = 266, KeypadDivide = 267, KeypadMultiply = 268, KeypadMinus = 269, KeypadPlus = 270, KeypadEnter = 271, KeypadEquals = 272,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
		Numlock = 300, CapsLock = 301, ScrollLock = 302, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
		RightAlt = 307, LeftAlt = 308, RightCommand = 309, RightApple = 309, LeftCommand = 310, LeftApple = 310, LeftWindows = 311, RightWindows = 312,
		AltGr = 313, Help = 315, Print = 316, SysReq = 317, Break = 318, Menu = 319,
		Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum LocationServiceStatus { Stopped, Initializing, Running, Failed }

	public struct LocationInfo
	{
		public float latitude { get; set; }
		public float longitude { get; set; }
	}

	/// <summary>No location hardware: the user has not enabled it, and starting it fails.</summary>
	public class LocationService
	{
		public bool isEnabledByUser { get { return false; } }
		public LocationServiceStatus status { get; private set; }
		public LocationInfo lastData { get { return new LocationInfo(); } }
		public void Start() { status = LocationServiceStatus.Failed; }
		public void Start(float desiredAccuracyInMeters, float updateDistanceInMeters) { Start(); }
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> pendingDown = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> pendingUp = new HashSet<KeyCode>();
		static readonly List<Event> pendingEvents = new List<Event>();
		static readonly List<Event> frameEvents = new List<Event>();
		static Vector3 pointer, lastPointer, pointerDelta;
		static float pendingScroll, scroll;
		static string pendingText = string.Empty;

		/// <summary>The project's input axes and buttons: the mouse axes, the wheel, and the Pause and Test buttons, which only a gamepad's buttons drive.</summary>
		static readonly Dictionary<string, Func<float>> axes = new Dictionary<string, Func<float>>
		{
			{ "MouseX", () => pointerDelta.x * 0.1f }, { "Mouse X", () => pointerDelta.x * 0.1f },
			{ "MouseY", () => pointerDelta.y * 0.1f }, { "Mouse Y", () => pointerDelta.y * 0.1f },
			{ "Mouse ScrollWheel", () => scroll * 0.1f },
			{ "Horizontal", () => (GetKey(KeyCode.RightArrow) || GetKey(KeyCode.D) ? 1f : 0f) - (GetKey(KeyCode.LeftArrow) || GetKey(KeyCode.A) ? 1f : 0f) },
			{ "Vertical", () => (GetKey(KeyCode.UpArrow) || GetKey(KeyCode.W) ? 1f : 0f) - (GetKey(KeyCode.DownArrow) || GetKey(KeyCode.S) ? 1f : 0f) },
			{ "Pause", () => 0f }, { "Test", () => 0f }
		};

		public static Vector3 mousePosition { get { return pointer; } }
		public static bool anyKeyDown { get { return down.Count > 0; } }
		public static string inputString { get; private set; } = string.Empty;
		/// <summary>
		/// This stub always reports 0 touches and gives an empty array for touches, whatever is fed
		/// in. Unity counts the fingers currently on a touch screen.
		/// </summary>
		public static int touchCount { get { return 0; } }
		public static Touch[] touches { get { return new Touch[0]; } }
		public static LocationService location { get; } = new LocationService();
		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

		static Func<float> Axis(string name)
		{
			if (!axes.TryGetValue(name, out Func<float> axis)) throw new ArgumentException("Input Axis " + name + " is not setup.");
			return axis;
		}
		/// <summary>
		/// Here the Horizontal and Vertical axes jump straight to -1, 0 or 1 from the keys held
		/// this frame. Unity's GetAxis moves a keyboard axis toward its target gradually, by the
		/// axis's sensitivity and gravity.
		/// </summary>
		public static float GetAxis(string axisName) { return Axis(axisName)(); }
		/// <summary>
		/// This stub checks only that the name exists and then always returns false. Unity returns
		/// true in the frame the button's key goes down.
		/// </summary>
		public static bool GetButtonDown(string buttonName) { Axis(buttonName); return false; }

		public static void ResetInputAxes()
		{
			held.Clear();
			down.Clear();
			up.Clear();
			pointerDelta = Vector3.zero;
			scroll = 0f;
		}

		/// <summary>Presses a key or mouse button (KeyCode.Mouse0 and on) for the next frame.</summary>
		public static void Press(KeyCode key)
		{
			pendingDown.Add(key);
			pendingUp.Remove(key);
			Event e = key >= KeyCode.Mouse0
				? new Event { type = EventType.MouseDown, button = key - KeyCode.Mouse0, mousePosition = GUIPoint(pointer) }
				: new Event { type = EventType.KeyDown, keyCode = key, character = key == KeyCode.Return || key == KeyCode.KeypadEnter ? '\n' : key == KeyCode.Backspace ? '\b' : '\0' };
			pendingEvents.Add(e);
		}

		public static void Release(KeyCode key)
		{
			pendingUp.Add(key);
			pendingEvents.Add(key >= KeyCode.Mouse0
				? new Event { type = EventType.MouseUp, button = key - KeyCode.Mouse0, mousePosition = GUIPoint(pointer) }
				: new Event { type = EventType.KeyUp, keyCode = key });
		}

		/// <summary>Moves the pointer to a screen position, origin at the bottom left as in Unity.</summary>
		public static void MoveMouse(float x, float y)
		{
			pointer = new Vector3(x, y, 0f);
		}

		public static void Scroll(float notches) { pendingScroll += notches; }

		/// <summary>Types text: each character reaches OnGUI as a KeyDown event and Input.inputString.</summary>
		public static void Type(string text)
		{
			pendingText += text;
			foreach (char c in text) pendingEvents.Add(new Event { type = EventType.KeyDown, character = c });
		}

		static Vector2 GUIPoint(Vector3 p) { return new Vector2(p.x, Screen.height - p.y); }

		internal static void BeginFrame()
		{
			down.Clear();
			up.Clear();
			foreach (KeyCode k in pendingDown)
			{
				if (held.Add(k)) down.Add(k);
			}
			foreach (KeyCode k in pendingUp)
			{
				if (held.Remove(k) || pendingDown.Contains(k)) up.Add(k);
			}
			pendingDown.Clear();
			pendingUp.Clear();
			pointerDelta = pointer - lastPointer;
			lastPointer = pointer;
			scroll = pendingScroll;
			pendingScroll = 0f;
			inputString = pendingText;
			pendingText = string.Empty;
			frameEvents.Clear();
			frameEvents.AddRange(pendingEvents);
			pendingEvents.Clear();
		}

		internal static List<Event> TakeGUIEvents()
		{
			List<Event> events = frameEvents.ToList();
			frameEvents.Clear();
			return events;
		}
	}

	public enum EventType { MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7, Layout = 8, Used = 12 }

	public class Event
	{
		public static Event current { get; set; }
		public EventType type { get; set; } = EventType.Layout;
		public KeyCode keyCode { get; set; }
		public char character { get; set; }
		public int button { get; set; }
		public Vector2 mousePosition { get; set; }
	}

	public class GUIContent
	{
		public string text { get; set; } = string.Empty;
		public GUIContent() { }
	}

	public class GUIStyle
	{
		public Font font { get; set; }
		public int fontSize { get; set; }

		/// <summary>The size the text takes, from typical glyph widths, since no font is rasterised.</summary>
		public Vector2 CalcSize(GUIContent content)
		{
			float size = fontSize > 0 ? fontSize : 13f;
			string[] lines = (content.text ?? string.Empty).Split('\n');
			float width = lines.Max(l => l.Sum(c => GlyphWidth(c))) * size;
			return new Vector2(width, lines.Length * size * 1.15f);
		}

		static float GlyphWidth(char c)
		{
			if (c == ' ') return 0.28f;
			if ("il.,:;'!|".IndexOf(c) >= 0) return 0.25f;
			if (c == 'M' || c == 'W' || c == 'm' || c == 'w') return 0.8f;
			return char.IsUpper(c) ? 0.65f : 0.52f;
		}
	}

	public class GUISkin : ScriptableObject
	{
		public GUIStyle textField { get; set; } = new GUIStyle();
	}

	public static class GUI
	{
		static string nextControlName = string.Empty;
		static string focusedControl = string.Empty;
		static int focusedFieldFrame = -1;
		static bool textSelected;

		public static GUISkin skin { get; set; }

		public static void SetNextControlName(string name) { nextControlName = name ?? string.Empty; }
		public static void FocusControl(string name) { focusedControl = name ?? string.Empty; }

		static string TakeControlName()
		{
			string name = nextControlName;
			nextControlName = string.Empty;
			return name;
		}

		/// <summary>True on the frame a left click is released inside the rectangle (GUI coordinates, origin top left).</summary>
		public static bool Button(Rect position, string text)
		{
			TakeControlName();
			Event e = Event.current;
			// In this stub, a left-button release inside the rectangle counts as a click even if
			// the press began elsewhere. Unity's Button also needs the press to have started on
			// the same button.
			return e != null && e.type == EventType.MouseUp && e.button == 0 && position.Contains(e.mousePosition);
		}

		/// <summary>
		/// While it has the keyboard focus, typed characters are appended and backspace removes the last one. A field that
		/// takes the focus (it was not drawn with it the frame before) has its text selected: the first key replaces it.
		/// </summary>
		public static string TextField(Rect position, string text)
		{
			string name = TakeControlName();
			Event e = Event.current;
			// Only a named field chosen through FocusControl takes keys here. In Unity, clicking a
			// text field also gives it the keyboard focus, whether or not it has a name.
			if (name.Length == 0 || name != focusedControl) return text;
			if (focusedFieldFrame < Time.frameCount - 1) textSelected = true;
			focusedFieldFrame = Time.frameCount;
			if (e == null || e.type != EventType.KeyDown) return text;
			if (e.character == '\b')
			{
				if (text.Length > 0) text = textSelected ? string.Empty : text.Substring(0, text.Length - 1);
			}
			else if (e.character != '\0' && e.character != '\n' && !char.IsControl(e.character))
			{
				text = (textSelected ? string.Empty : text) + e.character;
			}
			else return text;
			textSelected = false;
			return text;
		}
	}
}
