// Stand-in for the trading platform that loads the indicator as a plug-in (the platform can't be had here).
// Only the types and members that src/AaFullBase252627.cs uses; the host program (example/) sets them and calls the handlers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Xml.Serialization;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;

[assembly: InternalsVisibleTo("Example")]
[assembly: InternalsVisibleTo("Tests")]

namespace NinjaTrader.Cbi
{
	public enum Priority { Low, Medium, High }

	public class Instrument
	{
		public string FullName { get; set; }
	}
}

namespace NinjaTrader.Data
{
	public enum MarketDataType { Ask, Bid, Last }

	public class MarketDataEventArgs
	{
		public MarketDataType MarketDataType { get; set; }
		public double Price { get; set; }
		public int Volume { get; set; }
		public DateTime Time { get; set; }

		public override string ToString()
		{
			return string.Format("{0} {1} {2} {3:o}", MarketDataType, Price, Volume, Time);
		}
	}

	public class MarketDepthEventArgs : MarketDataEventArgs
	{
	}

	/// <summary>The bars that the host built, by index from the oldest.</summary>
	public class Bars
	{
		internal readonly List<DateTime> Times = new List<DateTime>();
		internal readonly List<double> Highs = new List<double>(), Lows = new List<double>();

		public int Count { get { return Times.Count; } }
		public DateTime GetTime(int index) { return Times[index]; }
		public double GetHigh(int index) { return Highs[index]; }
		public double GetLow(int index) { return Lows[index]; }
	}
}

namespace NinjaTrader.Gui.Design
{
	public class GridCategoryAttribute : System.ComponentModel.CategoryAttribute
	{
		public GridCategoryAttribute(string category) : base(category) { }
	}

	public class DisplayNameAttribute : System.ComponentModel.DisplayNameAttribute
	{
		public DisplayNameAttribute(string name) : base(name) { }
	}

	public static class SerializableColor
	{
		public static string ToString(Color color)
		{
			return System.ComponentModel.TypeDescriptor.GetConverter(typeof(Color)).ConvertToInvariantString(color);
		}

		public static Color FromString(string value)
		{
			return (Color)System.ComponentModel.TypeDescriptor.GetConverter(typeof(Color)).ConvertFromInvariantString(value);
		}
	}
}

namespace NinjaTrader.Gui.Chart
{
	/// <summary>The chart: a control whose panel shows the bars FirstBarPainted..LastBarPainted across its width.</summary>
	public class ChartControl : Control
	{
		public ChartControl()
		{
			ChartPanel = new Panel { Dock = DockStyle.Fill, BackColor = Color.White };
			Controls.Add(ChartPanel);
		}

		public Panel ChartPanel { get; private set; }
		public int CanvasLeft { get; set; }
		public int CanvasTop { get; set; }
		public int FirstBarPainted { get; set; }
		public int LastBarPainted { get; set; }

		public int GetXByBarIdx(Bars bars, int index)
		{
			int width = ChartPanel.Width - CanvasLeft, count = LastBarPainted - FirstBarPainted + 1;
			return CanvasLeft + (int)((index - FirstBarPainted + 0.5) * width / count);
		}

		public int GetYByValue(Bars bars, double price)
		{
			IEnumerable<int> painted = Enumerable.Range(FirstBarPainted, LastBarPainted - FirstBarPainted + 1);
			double max = painted.Max(i => bars.GetHigh(i)), min = painted.Min(i => bars.GetLow(i));
			return CanvasTop + (int)((max - price) * (ChartPanel.Height - CanvasTop) / Math.Max(max - min, double.Epsilon));
		}
	}
}

namespace NinjaTrader.Indicator
{
	/// <summary>The platform's base of every indicator: the host sets its state and calls its handlers.</summary>
	public class Indicator
	{
		public bool PlotsConfigurable { get; set; }
		public bool Overlay { get; set; }
		public int CurrentBar { get; set; }
		public bool Historical { get; set; }
		public bool CalculateOnBarClose { get; set; } = true;
		public int BarsInProgress { get; set; }
		public double TickSize { get; set; }
		[XmlIgnore] public Bars Bars { get; set; }
		[XmlIgnore] public Instrument Instrument { get; set; }
		[XmlIgnore] public ChartControl ChartControl { get; set; }

		protected internal virtual void Initialize() { }
		protected internal virtual void OnStartUp() { }
		protected internal virtual void OnTermination() { }
		protected internal virtual void OnBarUpdate() { }
		protected internal virtual void OnMarketData(MarketDataEventArgs marketDataUpdate) { }
		protected internal virtual void OnMarketDepth(MarketDepthEventArgs marketDepthUpdate) { }
		public virtual void Plot(Graphics graphics, Rectangle bounds, double min, double max) { }

		public void Print(string text)
		{
			// Writes to the console; NinjaTrader's Print writes to its Output window.
			Console.WriteLine(text);
		}

		public void Alert(string id, Priority priority, string message, string soundFile, int rearmSeconds, Color backColor, Color foreColor)
		{
			// Only prints one line: nothing is raised in an alerts window, no sound plays, and the
			// colours are ignored, whereas NinjaTrader's Alert shows the alert and plays the sound
			// file.
			Print(string.Format("Alert {0} {1} '{2}' sound={3} rearm={4}s", id, priority, message, soundFile, rearmSeconds));
		}

		public void SendMail(string from, string to, string subject, string text)
		{
			// Only prints the message, whereas NinjaTrader's SendMail sends an email.
			Print(string.Format("Mail from={0} to={1} subject={2}: {3}", from, to, subject, text));
		}
	}
}
