// Stand-in for the Unity engine (UnityEngine): Social, TouchScreenKeyboard and the namespaces the game imports without using. Written from Unity's documented behaviour, not Unity's code.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		void Authenticate(Action<bool> callback);
	}

	public interface IAchievement { }
}

namespace UnityEngine
{
	/// <summary>There is no social platform here: authentication always fails.</summary>
	public static class Social
	{
		sealed class LocalUser : ILocalUser
		{
			public void Authenticate(Action<bool> callback) { callback(false); }
		}

		public static ILocalUser localUser { get; } = new LocalUser();
	}

	public enum TouchScreenKeyboardType { Default = 0, ASCIICapable = 1 }

	/// <summary>A desktop has no on-screen keyboard: one that is opened is at once done and cancelled, and never visible.</summary>
	public class TouchScreenKeyboard
	{
		TouchScreenKeyboard(string text) { this.text = text; }

		public static bool visible { get { return false; } }

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder)
		{
			return new TouchScreenKeyboard(text);
		}

		public string text { get; set; }
		public bool done { get { return true; } }
		public bool wasCanceled { get { return true; } }
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager { }
}

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }
}
