using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs a test body as a fresh start of the game: the game, the stand-ins, the start and the tests are loaded anew,
/// so every static begins at its first value, and persistentDataPath is a new empty folder.
/// </summary>
public static class Isolated
{
	static readonly string[] Fresh = { "Game", "UnityEngine", "Steamworks", "Player", "Game.Tests" };

	class FreshContext : AssemblyLoadContext
	{
		protected override Assembly Load(AssemblyName name)
		{
			return Array.IndexOf(Fresh, name.Name) >= 0 ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
		}
	}

	/// <summary>
	/// The local port every run names as its HTTP proxy. HttpClient reads the proxy once a process, so it is set
	/// before the first run; nothing listens there unless a test starts the level host, so no run leaves this machine.
	/// </summary>
	static readonly int ProxyPort = FreePort();

	static int FreePort()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	/// <summary>Runs a static test body; returns the data folder it ran on.</summary>
	public static string Run(Action body, string dataPath = null)
	{
		dataPath = dataPath ?? Directory.CreateTempSubdirectory("game-test-").FullName;
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataPath);
		Environment.SetEnvironmentVariable("STEAM_STANDIN_PATH", Path.Combine(dataPath, "steam"));
		Environment.SetEnvironmentVariable("HTTP_PROXY", "http://127.0.0.1:" + ProxyPort);
		Environment.SetEnvironmentVariable("http_proxy", null);
		MethodInfo method = body.Method;
		Assembly tests = new FreshContext().LoadFromAssemblyName(typeof(Isolated).Assembly.GetName());
		MethodInfo fresh = tests.GetType(method.DeclaringType.FullName).GetMethod(method.Name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
		try
		{
			fresh.Invoke(null, null);
		}
		catch (TargetInvocationException e)
		{
			ExceptionDispatchInfo.Capture(e.InnerException).Throw();
		}
		return dataPath;
	}
}
