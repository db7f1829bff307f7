/*
 * xUnit tests that drive the indicator the way the platform does, through Rig: start-up against
 * the local stub server, each signal rule on small hand-built tick sequences, saving and replaying
 * history, alerts, chart drawing with its buttons, and settings serialization. They share the
 * NinjaFiles folder, the AAFULL_SERVER variable and the console, which is why Rig turns off
 * parallel test runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml.Serialization;
using NinjaTrader.Data;
using NinjaTrader.Indicator;
using Xunit;

public class StartUpTests
{
	/// <summary>
	/// The variable is set before ManagementV19 reads it, and the core file is deleted first, so
	/// the final assert shows whether start-up downloaded it: present exactly when a server was
	/// given.
	/// </summary>
	private static string Start(Rig rig, string server)
	{
		Environment.SetEnvironmentVariable("AAFULL_SERVER", server);
		var management = new ManagementV19();
		management.SetVersion(rig.VersionNN);
		if (File.Exists(management.GetDemoPath())) File.Delete(management.GetDemoPath());
		rig.IsUpdateVersion = true;
		string output = Rig.Capture(rig.OnStartUp);
		Assert.Equal(server != null, File.Exists(management.GetDemoPath()));
		return output;
	}

	[Fact]
	public void UpdateLoadsTheCoreReportsAndTheRefusedLicenceLeavesMetodsEmpty()
	{
		var rig = new Rig();
		string output = Start(rig, Rig.ServerUrl);
		Assert.Equal("V25.26.27.28 - tsv8", rig.Get[18]());
		// The stub server answers /licence with 403, so Met is expected to stay empty even though
		// the core was loaded.
		Assert.Empty(rig.Met);
		Assert.Contains("/report?line=V25.26.27 - tsv3.1  V25.26.27.28 - tsv8 V25.26.27.28 - tsv8", output);
		Assert.Contains("/licence?version=V25.26.27.28 - tsv8 -> 403", output);
	}

	[Fact]
	public void AnotherCoreVersionIsReloaded()
	{
		var rig = new Rig { VersionNN = "V-old" };
		string output = Start(rig, Rig.ServerUrl);
		// A core of another version is expected to be fetched twice.
		Assert.Equal(2, Regex.Matches(output, "/core\\?version=V-old").Count);
		Assert.Empty(rig.Met);
	}

	[Fact]
	public void WithoutTheServerNothingIsDownloadedAndStartUpReturnsBeforeLoading()
	{
		var rig = new Rig { VersionNN = "V-none" };
		Start(rig, null);
		// Without a server, start-up is expected to leave Get and Met unset.
		Assert.Null(rig.Get);
		Assert.Null(rig.Met);
	}
}

public class SignalTests
{
	[Fact]
	public void VisibleVolume25IsTheRemainderWhereASeriesTradesIntoTheBook()
	{
		var rig = new Rig().Wire();
		rig.Depth(MarketDataType.Ask, 100.25, 20);
		rig.Quote(100, 100.25);
		rig.Trade(100.25, 1);
		Assert.Empty(rig.Signals(25));
		// The second ask trade at 100.25 makes a two-trade ask series where the book holds 20. The
		// trades at 100 hit the bid, open a bid series and find no bid volume at 100, so exactly
		// one 25 with volume 20 is expected.
		rig.Trade(100.25, 1, 1);
		rig.Trade(100, 1, 1);
		object[] signal = Assert.Single(rig.Signals(25));
		Assert.Equal(new object[] { 3, 25, true, 20, 0, 100.25 }, signal.Take(6));
	}

	[Fact]
	public void TickVolume26NeedsTicksVolumeAndShift()
	{
		var rig = new Rig().Wire();
		rig.Quote(100, 100.25);
		rig.Trade(100.25, 1);
		rig.Quote(100.25, 100.5);
		rig.Trade(100.5, 1);
		Assert.Empty(rig.Signals(26));
		// The series opens at 100.25 and reaches 100.5 (shift 1). The first trade at 100.75 makes
		// three trades, volume 3 and shift 2, and raises 26; the second adds none, since 26 fires
		// once per series.
		rig.Trade(100.75, 1);
		rig.Trade(100.75, 1);
		object[] signal = Assert.Single(rig.Signals(26));
		Assert.Equal(new object[] { 3, 26, true, 3, 2, 100.75 }, signal.Take(6));
	}

	[Fact]
	public void ExplicitImbalance27NeedsVolumeTradesAndMoreThanTheOtherSide()
	{
		var rig = new Rig().Wire();
		rig.Quote(100, 100.25);
		rig.Trade(100, 12);
		rig.Quote(99.75, 100);
		// The 12 at 100 hit a bid of 100 and count as bid. After the requote, 100 is the ask: 6
		// and 5 give ask 11 in two trades, not more than bid 12. The 2 makes ask 13 in three
		// trades, so 27 carries 13.
		rig.Trade(100, 6, 5);
		Assert.Empty(rig.Signals(27));
		rig.Trade(100, 2);
		object[] signal = Assert.Single(rig.Signals(27));
		Assert.Equal(new object[] { 3, 27, true, 13, 0, 100.0 }, signal.Take(6));
	}

	[Fact]
	public void LargeTrade28AndIsPrintPrintsEachTick()
	{
		var rig = new Rig { IsPrint = true }.Wire();
		string output = Rig.Capture(() =>
		{
			rig.Quote(100, 100.25);
			// Only the 150 trade is expected to raise 28. Two quotes and two trades give the four
			// data lines at 10:01:01 to 10:01:04.
			rig.Trade(100.25, 99, 150);
		});
		object[] signal = Assert.Single(rig.Signals(28));
		Assert.Equal(new object[] { 3, 28, true, 150, 0, 100.25 }, signal.Take(6));
		Assert.Equal(4, Regex.Matches(output, "2026-12-18T10:01:0\\d.*\tdata\t").Count);
		Assert.Contains("\tLast\t100.25\t150", output);
	}
}

public class HistoryTests
{
	private static readonly string Folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "NinjaFiles");

	[Fact]
	public void HistorySavedAtTerminationIsReplayedIntoAHistoricalBar()
	{
		string file = Path.Combine(Folder, "TEST 12-26_AaFull252627_test.txt");
		Directory.CreateDirectory(Folder);
		File.Delete(file);
		var live = new Rig { IsUseExt28 = true, IsSave = true }.Wire();
		live.Quote(100, 100.25);
		// One quote (two lines) and one trade, saved at termination, give the three lines of the
		// history file.
		live.Trade(100.25, 150);
		live.OnTermination();
		Assert.Equal(3, File.ReadAllLines(file).Length);

		var chart = new Rig { IsUseExt28 = true, Historical = true }.Wire();
		// The saved ticks at T0 + 1 to 3 s lie after bar 0's time and no later than bar 1's, so
		// replay is expected to file the 28 under bar 1. Being historical, it stays out of Get key
		// 31.
		chart.OnBarUpdate();
		object[] signal = Assert.Single(chart.Signals(28));
		Assert.Equal(new object[] { 1, 28, true, 150 }, signal.Take(4));
		Assert.Empty((List<object[]>)chart.Get[31]());
	}

	[Fact]
	public void IsSaveDescriptionWritesTheDescription()
	{
		string file = Path.Combine(Folder, "Description7.txt");
		File.Delete(file);
		// VolTrade127 is set before Wire, which writes the description, so the file shows 40.
		new Rig { IsSaveDescription = true, VolTrade127 = 40 }.Wire();
		Assert.Contains("VolTrade127 = 40", File.ReadAllText(file));
	}
}

public class AlertTests
{
	[Fact]
	public void EachNewSignalAlertsOnceWithinMaxSmsAndMaxMessages()
	{
		var rig = new Rig
		{
			IsSendSMS25 = true, IsCallMail25 = true, IsCallSound25 = true, MaxSMS = 1, MaxMessages = 1,
			SMSString = Rig.ServerUrl + "sms?text=", EmailTo = "to@example.org"
		}.Wire();
		string output = Rig.Capture(() =>
		{
			rig.Depth(MarketDataType.Ask, 100.25, 20);
			rig.Depth(MarketDataType.Ask, 100.5, 30);
			rig.Quote(100, 100.25);
			// Three ask trades at 100.25 raise 25 with 20. After the requote, the trade at 100.5
			// still counts as ask in the same bar, extends the series and raises 25 at 100.5 with
			// 30.
			rig.Trade(100.25, 1, 1, 1);
			rig.Quote(100, 100.5);
			rig.Trade(100.5, 1, 1);
		});
		Assert.Equal(2, rig.Signals(25).Count);
		// MaxSMS and MaxMessages of 1 are expected to let one SMS and one mail through, while each
		// of the two signals still sounds its alert.
		Assert.Equal(1, Regex.Matches(output, "/sms\\?text=TEST 12-26 2ю.D.25 - RA - 100.25 - 20 -> 200").Count);
		Assert.Equal(1, Regex.Matches(output, "Mail from= to=to@example.org subject=Видимый объем").Count);
		Assert.Equal(2, Regex.Matches(output, "Alert minO2x\\d High '' sound=Alert1.wav").Count);
	}
}

public class ChartTests
{
	[Fact]
	public void RealTimeBarUpdateReachesTheCoreOncePerBar()
	{
		var rig = new Rig().Wire();
		var calls = new List<object[]>();
		// The core's replay action is swapped for a recorder, so the test sees the exact array the
		// indicator passes: {bars in progress, count, flag, time, previous bar's time, bar index,
		// historical}.
		rig.Met[3] = calls.Add;
		rig.OnBarUpdate();
		rig.OnBarUpdate();
		object[] call = Assert.Single(calls);
		Assert.Equal(new object[] { 0, 4, true, Rig.T0.AddMinutes(3), Rig.T0.AddMinutes(2), 3, false }, call.Take(7));
	}

	[Fact]
	public void PlotDrawsEachKindAtItsPlaceAndButtonsTurnThemOnAndOff()
	{
		var rig = new Rig().Wire();
		// Get key 12 returns the core's own dictionary, so signals written here are the ones Plot
		// draws.
		var signals = (Dictionary<int, List<object[]>>)rig.Get[12]();
		DateTime t = Rig.T0;
		signals[0] = new List<object[]> { new object[] { 0, 28, true, 150, 0, 99.5, t } };
		signals[1] = new List<object[]> { new object[] { 1, 25, true, 50, 0, 100.5, t } };
		signals[2] = new List<object[]> { new object[] { 2, 26, true, 5, 2, 100.0, t } };
		signals[3] = new List<object[]> { new object[] { 3, 27, true, 20, 0, 99.5, t } };
		var chart = rig.ChartControl;
		var other = new Label();
		chart.ChartPanel.Controls.Add(other);
		// Renders Plot onto a fresh white 400 × 300 bitmap and samples the pixel at an offset from
		// where the signal's bar and price map.
		Func<int, double, int, int, Color> plot = (bar, price, dx, dy) =>
		{
			using (var bitmap = new Bitmap(400, 300))
			{
				using (Graphics graphics = Graphics.FromImage(bitmap))
				{
					graphics.Clear(Color.White);
					rig.Plot(graphics, new Rectangle(0, 0, 400, 300), 99, 101);
				}
				return bitmap.GetPixel(chart.GetXByBarIdx(rig.Bars, bar) + dx, chart.GetYByValue(rig.Bars, price) + dy);
			}
		};
		Assert.Equal(Color.Red.ToArgb(), plot(1, 100.5, 50, 0).ToArgb());
		Assert.Equal(Color.Cyan.ToArgb(), plot(2, 100.0, -50, 37).ToArgb());
		Assert.NotEqual(Color.White.ToArgb(), plot(3, 99.5, 0, 0).ToArgb());
		Assert.Equal(Color.White.ToArgb(), plot(0, 99.5, 1, 1).ToArgb());

		// The label already on the panel stays first, so the buttons are expected to be added
		// after existing controls.
		Assert.Same(other, chart.ChartPanel.Controls[0]);
		var buttons = chart.ChartPanel.Controls.OfType<Button>().ToDictionary(b => b.Name);
		Assert.Equal(new[] { "2D25", "2D26", "2D27", "2D28" }, buttons.Keys);
		// One click each turns 25 to 27 off and 28 on, so 28 is expected to start hidden: white at
		// bar 0 before the clicks, magenta after.
		foreach (Button button in buttons.Values) button.PerformClick();
		Assert.False(rig.IsUse25 || rig.IsUse26 || rig.IsUse27);
		Assert.True(rig.IsUse28);
		Assert.Equal(Color.FromArgb(255, 255, 155, 170), buttons["2D25"].BackColor);
		Assert.Equal(Color.FromArgb(255, 80, 200, 120), buttons["2D28"].BackColor);
		Assert.Equal(Color.Magenta.ToArgb(), plot(0, 99.5, 1, 1).ToArgb());
		Assert.Equal(Color.White.ToArgb(), plot(1, 100.5, 50, 0).ToArgb());
		Assert.Equal(Color.White.ToArgb(), plot(2, 100.0, -50, 37).ToArgb());
		Assert.Equal(Color.White.ToArgb(), plot(3, 99.5, 0, 0).ToArgb());
	}

	[Fact]
	public void TerminationRemovesTheButtonsAndTellsTheCore()
	{
		var rig = new Rig().Wire();
		bool told = false;
		// The core's save action is replaced to observe that termination calls it.
		rig.Met[6] = a => told = true;
		// A Plot call, even with an empty rectangle, is expected to add the button to the panel.
		using (var bitmap = new Bitmap(10, 10)) rig.Plot(Graphics.FromImage(bitmap), Rectangle.Empty, 0, 0);
		Button button = Assert.IsType<Button>(rig.ChartControl.ChartPanel.Controls[0]);
		rig.OnTermination();
		Assert.Empty(rig.ChartControl.ChartPanel.Controls);
		Assert.True(button.IsDisposed && told);
	}

	[Fact]
	public void ColoursAreKeptAsStringsInTheSavedSettings()
	{
		var serializer = new XmlSerializer(typeof(AaFullBase252627));
		var text = new StringWriter();
		serializer.Serialize(text, new AaFullBase252627 { ColorAsk26 = Color.Orange, ColorBid26 = Color.FromArgb(10, 20, 30) });
		var restored = (AaFullBase252627)serializer.Deserialize(new StringReader(text.ToString()));
		// Color values are compared with ToArgb, which ignores whether a restored colour carries a
		// name.
		Assert.Equal(Color.Orange, restored.ColorAsk26);
		Assert.Equal(Color.FromArgb(10, 20, 30).ToArgb(), restored.ColorBid26.ToArgb());
	}
}
