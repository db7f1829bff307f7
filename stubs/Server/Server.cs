// Stand-in for the product's update and licence server and for the SMS gateway, on 127.0.0.1 only.
// Usage: Server.exe PORT CORE_DLL. It serves CORE_DLL at /core, logs /report lines,
// refuses every /licence request and logs any other GET with its query string.
using System;
using System.IO;
using System.Net;
using System.Text;

public static class Server
{
	public static void Main(string[] args)
	{
		var listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + args[0] + "/");
		listener.Start();
		Console.WriteLine("server: listening on " + args[0]);
		while (true)
		{
			HttpListenerContext context = listener.GetContext();
			string path = context.Request.Url.AbsolutePath, query = Uri.UnescapeDataString(context.Request.Url.Query);
			byte[] body;
			if (path == "/core")
			{
				body = File.ReadAllBytes(args[1]);
			}
			else
			{
				if (path == "/licence") context.Response.StatusCode = 403;
				body = Encoding.UTF8.GetBytes(path == "/licence" ? "refused" : "ok");
			}
			Console.WriteLine("server: {0}{1} -> {2}", path, query, context.Response.StatusCode);
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}
	}
}
