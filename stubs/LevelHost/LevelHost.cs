// Stand-in for the game's level host, the web server the game downloads the level of the week from
// (http://www.levelhost.example/.../lotw.xml). It serves lotw.xml, kept beside this file, for any GET of a path
// ending in /lotw.xml and answers 404 to anything else. The game reaches it as its HTTP proxy:
// run it with `dotnet run --project stubs/LevelHost -- <port>` and start the game with HTTP_PROXY=http://127.0.0.1:<port>.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

public static class LevelHost
{
	static readonly string LevelFile = Path.Combine(AppContext.BaseDirectory, "lotw.xml");

	public static void Main(string[] args)
	{
		TcpListener listener = Start(int.Parse(args[0]));
		Console.WriteLine("Level host listening on " + listener.LocalEndpoint);
		Thread.Sleep(Timeout.Infinite);
	}

	/// <summary>Listens on the loopback port and serves each connection until Stop is called.</summary>
	public static TcpListener Start(int port)
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		Task.Run(async () =>
		{
			while (true)
			{
				TcpClient client = await listener.AcceptTcpClientAsync();
				_ = Task.Run(() => Serve(client));
			}
		});
		return listener;
	}

	static void Serve(TcpClient client)
	{
		using (client)
		using (NetworkStream stream = client.GetStream())
		{
			StreamReader reader = new StreamReader(stream, Encoding.ASCII);
			string[] request = (reader.ReadLine() ?? string.Empty).Split(' ');
			while (!string.IsNullOrEmpty(reader.ReadLine())) { }
			// A proxy request names the whole address; a direct one only the path.
			string path = request.Length > 1 ? new Uri(new Uri("http://localhost/"), request[1]).AbsolutePath : string.Empty;
			bool found = request[0] == "GET" && path.EndsWith("/lotw.xml", StringComparison.Ordinal);
			Console.WriteLine(request[0] + " " + path + (found ? " 200" : " 404"));
			byte[] body = found ? File.ReadAllBytes(LevelFile) : new byte[0];
			string head = (found ? "HTTP/1.1 200 OK\r\nContent-Type: text/xml" : "HTTP/1.1 404 Not Found") +
				"\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n";
			stream.Write(Encoding.ASCII.GetBytes(head));
			stream.Write(body);
		}
	}
}
