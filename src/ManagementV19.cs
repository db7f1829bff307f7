/*
 * Locates the core library under NinjaFiles/version, downloads it from the server named by
 * AAFULL_SERVER, and sends report lines and licence queries there. CheckBox or SetVersion must run
 * before any other member, since every path and query uses the version. Failures are printed
 * instead of thrown: with no server Ask returns null, so the licence check gives false.
 */
using System;
using System.IO;
using System.Net;

namespace NinjaTrader.Indicator
{
	/// <summary>
	/// The core's folder and version, its update from the product's server, reports and the licence.
	/// The server's address is the environment variable AAFULL_SERVER (e.g. http://127.0.0.1:8719/).
	/// </summary>
	public class ManagementV19
	{
		private string version;

		private static string Folder
		{
			get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "NinjaFiles"); }
		}

		private static string Server
		{
			get { return Environment.GetEnvironmentVariable("AAFULL_SERVER"); }
		}

		public void CheckBox(string version)
		{
			this.version = version;
			Directory.CreateDirectory(Path.Combine(Folder, version));
		}

		public void SetVersion(string version)
		{
			this.version = version;
		}

		public string GetDemoPath()
		{
			return Path.Combine(Folder, version, "AaFullProjects25262728.dll");
		}

		public void UpDateVersion()
		{
			try
			{
				if (string.IsNullOrEmpty(Server)) throw new InvalidOperationException("AAFULL_SERVER is not set");
				// Overwrites the file at GetDemoPath; its folder is the one that CheckBox creates.
				new WebClient().DownloadFile(Server + "core?version=" + Uri.EscapeDataString(version), GetDemoPath());
			}
			catch (Exception e)
			{
				Console.WriteLine("Обновление ядра не удалось: " + e.Message);
			}
		}

		public void Reload()
		{
			UpDateVersion();
		}

		public void DoManage(string line)
		{
			Ask("report?line=" + Uri.EscapeDataString(line));
		}

		public bool DoManage()
		{
			// True only when the body is exactly "granted". A refusal with an HTTP error status
			// makes WebClient throw WebException, which Ask turns into null, so the result is
			// false.
			return Ask("licence?version=" + Uri.EscapeDataString(version)) == "granted";
		}

		private static string Ask(string query)
		{
			if (string.IsNullOrEmpty(Server)) return null;
			try
			{
				return new WebClient().DownloadString(Server + query);
			}
			catch (WebException e)
			{
				Console.WriteLine(e.Message);
				return null;
			}
		}
	}
}
