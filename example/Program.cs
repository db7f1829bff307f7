// The platform's part, no more: a chart window on the stand-in of stubs/, one-minute bars from a ticks file,
// and AaFullBase252627 set up and fed as the platform does. Usage: Example.exe TICKS_FILE [SECONDS_OPEN]
// A ticks file line: time <tab> depth|data <tab> Ask|Bid|Last <tab> price <tab> volume.
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;
using NinjaTrader.Indicator;

static class Program
{
	/// <summary>
	/// Prints an exception's type and message to the console instead of letting it end the run, so
	/// a failing handler leaves the next calls running.
	/// </summary>
	static void Call(Action handler)
	{
		try { handler(); }
		catch (Exception e) { Console.WriteLine(e.GetType().Name + ": " + e.Message); }
	}

	[STAThread]
	static void Main(string[] args)
	{
		// A line whose second field is "depth" becomes a depth event and any other becomes a data
		// event; the third field must name a MarketDataType member exactly.
		var ticks = File.ReadAllLines(args[0]).Select(line => line.Split('\t')).Select(p =>
		{
			MarketDataEventArgs tick = p[1] == "depth" ? new MarketDepthEventArgs() : new MarketDataEventArgs();
			tick.Time = DateTime.Parse(p[0], CultureInfo.InvariantCulture);
			tick.MarketDataType = (MarketDataType)Enum.Parse(typeof(MarketDataType), p[2]);
			tick.Price = double.Parse(p[3], CultureInfo.InvariantCulture);
			tick.Volume = int.Parse(p[4]);
			return tick;
		}).ToList();
		// A bar is stamped with the end of the tick's minute: 10:01:30 gives 10:02:00, and
		// 10:01:00 exactly also gives 10:02:00.
		Func<MarketDataEventArgs, DateTime> barTime = t => new DateTime(t.Time.Ticks - t.Time.Ticks % TimeSpan.TicksPerMinute).AddMinutes(1);
		Func<MarketDataEventArgs, bool> isTrade = t => !(t is MarketDepthEventArgs) && t.MarketDataType == MarketDataType.Last;
		var trades = ticks.Where(isTrade).ToList();
		var barTimes = trades.Select(barTime).Distinct().ToList();
		// The middle distinct bar time splits history from live (six bar times give index 3), so
		// the file needs at least one Last data line.
		DateTime firstLiveBar = barTimes[barTimes.Count / 2];

		var bars = new Bars();
		var chart = new ChartControl { Dock = DockStyle.Fill };
		var form = new Form { Text = "ES 12-26 (1 Min)", Width = 800, Height = 500 };
		form.Controls.Add(chart);
		// A trade later than the last bar's time opens a new bar; any other trade only widens the
		// last bar's high and low.
		Action<MarketDataEventArgs> addTrade = t =>
		{
			int last = bars.Count - 1;
			if (last < 0 || barTime(t) > bars.Times[last])
			{
				bars.Times.Add(barTime(t));
				bars.Highs.Add(t.Price);
				bars.Lows.Add(t.Price);
				return;
			}
			bars.Highs[last] = Math.Max(bars.Highs[last], t.Price);
			bars.Lows[last] = Math.Min(bars.Lows[last], t.Price);
		};
		// The historical bars exist before the indicator is created, so its start-up sees them.
		trades.Where(t => barTime(t) < firstLiveBar).ToList().ForEach(addTrade);

		var indicator = new AaFullBase252627 { Bars = bars, ChartControl = chart, Instrument = new Instrument { FullName = "ES 12-26" }, TickSize = 0.25 };
		Call(indicator.Initialize);
		indicator.IsUpdateVersion = true;
		Call(indicator.OnStartUp);

		indicator.Historical = true;
		for (int i = 0; i < bars.Count; i++)
		{
			indicator.CurrentBar = i;
			Call(indicator.OnBarUpdate);
		}
		indicator.Historical = false;
		// A trade that opens a new bar first triggers OnBarUpdate for the bar just closed (index
		// count - 1), and only then is the tick itself delivered to the indicator.
		foreach (MarketDataEventArgs tick in ticks.Where(t => barTime(t) >= firstLiveBar))
		{
			if (isTrade(tick))
			{
				int count = bars.Count;
				addTrade(tick);
				if (bars.Count > count)
				{
					indicator.CurrentBar = count - 1;
					Call(indicator.OnBarUpdate);
				}
			}
			if (tick is MarketDepthEventArgs) Call(() => indicator.OnMarketDepth((MarketDepthEventArgs)tick));
			else Call(() => indicator.OnMarketData(tick));
		}

		chart.ChartPanel.Paint += (s, e) =>
		{
			// LastBarPainted is set to the last bar before drawing, so the stub's coordinate
			// mapping spans every bar.
			chart.LastBarPainted = bars.Count - 1;
			for (int i = 0; i < bars.Count; i++)
				e.Graphics.DrawLine(Pens.Black, chart.GetXByBarIdx(bars, i), chart.GetYByValue(bars, bars.Highs[i]), chart.GetXByBarIdx(bars, i), chart.GetYByValue(bars, bars.Lows[i]) + 1);
			Call(() => indicator.Plot(e.Graphics, chart.ChartPanel.ClientRectangle, bars.Lows.Min(), bars.Highs.Max()));
		};
		form.FormClosed += (s, e) => Call(indicator.OnTermination);
		// The optional second argument closes the window after that many seconds; closing runs
		// OnTermination.
		if (args.Length > 1) new Timer { Interval = int.Parse(args[1]) * 1000, Enabled = true }.Tick += (s, e) => form.Close();
		Application.Run(form);
	}
}
