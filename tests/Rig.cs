/*
 * Rig subclasses the indicator to give each test the platform's setup: four one-minute bars at T0
 * to T0 + 3 min with high 101 and low 99, a 400 × 300 chart showing bars 0 to 3, tick size 0.25
 * and current bar 2. The stub server starts once per test run, from the static field initializer.
 * Wire loads the core library and hands it the chart's data. Depth, Data, Quote and Trade then
 * feed ticks one second apart.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;
using NinjaTrader.Indicator;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The indicator on a chart of four one-minute bars, as the platform sets it up.</summary>
public class Rig : AaFullBase252627
{
	/// <summary>
	/// The core library is expected beside the test assembly.
	/// </summary>
	public static readonly string CorePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AaFullProjects25262728.dll");
	public static readonly DateTime T0 = new DateTime(2026, 12, 18, 10, 1, 0);
	public static readonly string ServerUrl = StartServer();
	/// <summary>
	/// Each tick from this Rig is one second after the previous one: the first is at T0 + 1 s.
	/// </summary>
	private int seconds;

	public Rig()
	{
		Instrument = new Instrument { FullName = "TEST 12-26" };
		TickSize = 0.25;
		Bars = new Bars();
		for (int i = 0; i < 4; i++)
		{
			Bars.Times.Add(T0.AddMinutes(i));
			Bars.Highs.Add(101);
			Bars.Lows.Add(99);
		}
		ChartControl = new ChartControl { Width = 400, Height = 300, LastBarPainted = 3 };
		CurrentBar = 2;
		Initialize();
	}

	public Dictionary<int, Func<object>> Get { get { return Getters; } }
	public Dictionary<int, Action<object>> Set { get { return Setters; } }
	public Dictionary<int, Action<object[]>> Met { get { return Metods; } }

	private static string StartServer()
	{
		// Port 0 lets the system choose a free port, which is read, released and passed to the
		// server; the sleep gives the server thread time to start listening.
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		string port = ((IPEndPoint)probe.LocalEndpoint).Port.ToString();
		probe.Stop();
		new Thread(() => Server.Main(new[] { port, CorePath })) { IsBackground = true }.Start();
		Thread.Sleep(500);
		return "http://127.0.0.1:" + port + "/";
	}

	/// <summary>The core wired in as OnStartUp does past the licence check.</summary>
	public Rig Wire()
	{
		// Loads the library from its bytes and builds the core with the one-argument constructor,
		// which reads any existing history file.
		Type type = Assembly.Load(File.ReadAllBytes(CorePath)).GetType("NinjaTrader.Indicator.AaFullProjects25262728");
		object core = Activator.CreateInstance(type, new object[] { "AaFull252627_test.txt" });
		Getters = (Dictionary<int, Func<object>>)type.GetMethod("Get").Invoke(core, null);
		Setters = (Dictionary<int, Action<object>>)type.GetMethod("Set").Invoke(core, null);
		Metods = (Dictionary<int, Action<object[]>>)type.GetMethod("Met").Invoke(core, null);
		typeof(AaFullBase252627).GetMethod("SetSetters", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(this, null);
		if (IsSaveDescription) Metods[9](EmptyOb);
		Setters[11](TickSize);
		// The history window runs from the first to the last bar's time. It is set before Met key
		// 5, because Load filters the lines as it reads them.
		Setters[14](Bars.GetTime(0));
		Setters[15](Bars.GetTime(Bars.Count - 1));
		Metods[5](new object[] { Instrument.FullName });
		return this;
	}

	public void Depth(MarketDataType type, double price, int volume)
	{
		OnMarketDepth(new MarketDepthEventArgs { MarketDataType = type, Price = price, Volume = volume, Time = T0.AddSeconds(++seconds) });
	}

	public void Data(MarketDataType type, double price, int volume)
	{
		OnMarketData(new MarketDataEventArgs { MarketDataType = type, Price = price, Volume = volume, Time = T0.AddSeconds(++seconds) });
	}

	public void Quote(double bid, double ask)
	{
		Data(MarketDataType.Bid, bid, 1);
		Data(MarketDataType.Ask, ask, 1);
	}

	public void Trade(double price, params int[] volumes)
	{
		// One Last tick per volume, each a second after the previous one.
		foreach (int volume in volumes) Data(MarketDataType.Last, price, volume);
	}

	public List<object[]> Signals(int key)
	{
		// Flattens every bar's list and keeps the signals whose key matches.
		return ((Dictionary<int, List<object[]>>)Getters[12]()).Values.SelectMany(l => l).Where(s => (int)s[1] == key).ToList();
	}

	public static string Capture(Action action)
	{
		TextWriter console = Console.Out;
		var output = new StringWriter();
		// Redirects the console for the action only; finally restores it even if the action
		// throws.
		Console.SetOut(output);
		try { action(); }
		finally { Console.SetOut(console); }
		return output.ToString();
	}
}
