// Stand-in for the Unity engine (UnityEngine): Resources, TextAsset, AssetBundle, AsyncOperation and WWW.
// Written from Unity's documented behaviour, not Unity's code. Resources reads the files under
// <dataPath>/Resources (src/Resources, copied beside the build); art and audio that no file holds answer a
// blank placeholder. An AssetBundle here is a folder of files, named by their lower-case paths.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		byte[] data;

		public TextAsset() : this(string.Empty) { }
		public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text); }
		internal TextAsset(string name, byte[] bytes)
		{
			this.name = name;
			data = bytes;
		}

		public string text { get { return Encoding.UTF8.GetString(data); } }
		public override string ToString() { return text; }
	}

	public static class Resources
	{
		static readonly string[] textExtensions = { ".txt", ".xml", ".bytes", ".json", ".csv", ".html", ".htm", ".yaml" };

		internal static Object LoadFile(string path)
		{
			string full = Path.GetFullPath(path);
			string ext = Path.GetExtension(full).ToLowerInvariant();
			if (textExtensions.Contains(ext)) return new TextAsset(Path.GetFileNameWithoutExtension(full), File.ReadAllBytes(full));
			// Only files with the listed text extensions load; an image or audio file gives null
			// here, so Load answers a placeholder even when that file exists.
			return null;
		}

		static string Find(string root, string path)
		{
			string dir = Path.Combine(root, Path.GetDirectoryName(path) ?? string.Empty);
			if (!Directory.Exists(dir)) return null;
			string file = Path.GetFileName(path);
			// A name given with its extension also matches here, whereas Unity finds resources
			// only by their path without the extension.
			return Directory.GetFiles(dir).FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), file, StringComparison.OrdinalIgnoreCase) || string.Equals(Path.GetFileName(f), file, StringComparison.OrdinalIgnoreCase));
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type systemTypeInstance)
		{
			string file = Find(Path.Combine(Application.dataPath, "Resources"), path);
			Object loaded = file == null ? null : LoadFile(file);
			if (loaded != null && systemTypeInstance.IsInstanceOfType(loaded)) return loaded;
			// A missing asset, or one of another type, answers a placeholder here where Unity
			// returns null; an untyped Load of a missing path gets a blank texture.
			return Placeholder(Path.GetFileName(path), systemTypeInstance);
		}

		/// <summary>Missing art answers a blank texture and missing audio a silent clip; anything else answers null.</summary>
		internal static Object Placeholder(string name, Type type)
		{
			if (type == typeof(AudioClip)) return AudioClip.Create(name, 44100, 1, 44100, false);
			if (type == typeof(Object) || type == typeof(Texture) || type == typeof(Texture2D)) return new Texture2D(64, 64) { name = name };
			if (type == typeof(Sprite)) return Sprite.Create(new Texture2D(64, 64) { name = name }, new Rect(0f, 0f, 64f, 64f), new Vector2(0.5f, 0.5f));
			return null;
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; } = true;
		public int priority { get; set; }
	}

	public class AssetBundleRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}

	/// <summary>A bundle read from a folder; an asset's name is its lower-case path in the folder, without its extension.</summary>
	public class AssetBundle : Object
	{
		readonly Dictionary<string, string> files = new Dictionary<string, string>();

		public static AssetBundle LoadFromFile(string path)
		{
			if (!Directory.Exists(path)) return null;
			AssetBundle bundle = new AssetBundle { name = Path.GetFileName(path) };
			foreach (string file in Directory.GetFiles(path, "*", SearchOption.AllDirectories))
			{
				string key = Path.GetRelativePath(path, file).Replace('\\', '/').ToLowerInvariant();
				bundle.files[key.Substring(0, key.Length - Path.GetExtension(key).Length)] = file;
			}
			return bundle;
		}

		string Resolve(string name)
		{
			string key = name.ToLowerInvariant();
			if (files.ContainsKey(key)) return files[key];
			string withoutExtension = key.Substring(0, key.Length - Path.GetExtension(key).Length);
			return files.TryGetValue(withoutExtension, out string file) ? file : null;
		}

		public bool Contains(string name) { return Resolve(name) != null; }
		public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
		public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name, typeof(T)) as T; }
		public Object LoadAsset(string name, Type type)
		{
			string file = Resolve(name);
			Object loaded = file == null ? null : Resources.LoadFile(file);
			return loaded != null && type.IsInstanceOfType(loaded) ? loaded : null;
		}
		public AssetBundleRequest LoadAssetAsync<T>(string name) { return LoadAssetAsync(name, typeof(T)); }
		/// <summary>
		/// The asset is loaded at once and the request is already done, whereas Unity's request
		/// completes in a later frame.
		/// </summary>
		public AssetBundleRequest LoadAssetAsync(string name, Type type) { return new AssetBundleRequest { asset = LoadAsset(name, type) }; }
	}

	/// <summary>file:// reads the file; http and https go through HttpClient, which follows the HTTP_PROXY setting.</summary>
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient client = new HttpClient();
		readonly Task<byte[]> download;
		readonly string localPath;
		readonly string fileError;

		public WWW(string url)
		{
			this.url = url;
			if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
			{
				localPath = url.Substring("file://".Length);
				download = Task.FromResult(File.Exists(localPath) ? File.ReadAllBytes(localPath) : null);
				if (!File.Exists(localPath)) fileError = "Couldn't open file " + localPath;
				return;
			}
			download = client.GetByteArrayAsync(url);
		}

		public string url { get; }
		public bool isDone { get { return download.IsCompleted; } }
		/// <summary>
		/// Progress jumps from 0 to 1 here, whereas Unity reports the fraction downloaded so far.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
		public override bool keepWaiting { get { return !isDone; } }
		public string error
		{
			get
			{
				if (fileError != null || !download.IsCompleted) return fileError;
				return download.IsFaulted || download.IsCanceled ? (download.Exception?.GetBaseException().Message ?? "cancelled") : null;
			}
		}

		public byte[] bytes { get { return isDone && error == null ? download.Result ?? new byte[0] : new byte[0]; } }

		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public AssetBundle assetBundle { get { return localPath == null ? null : AssetBundle.LoadFromFile(localPath); } }
		public void Dispose() { }
	}
}
