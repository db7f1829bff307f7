/*
 * Turns a stream of depth and data ticks into signals of kinds 25 to 28, filed by bar index, and
 * can keep, save, load and replay a tab-separated tick history. The caller reaches everything
 * through the three integer-keyed delegate tables that Get, Set and Met return. Set fills the
 * parameters, Met feeds ticks, bar replays, loading, saving and the description, and Get reads the
 * signal table and the live signals not yet collected. Each tick goes through Tick, then Apply,
 * which updates the book or the best quotes or hands a trade to Trade, where the side is decided
 * and every rule is tested before Add files a hit. Load has to run before Replay, which only walks
 * the lines Load read. Parameters are read afresh on every trade, so a new value takes effect from
 * the next tick on.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace NinjaTrader.Indicator
{
	/// <summary>
	/// The calculating core of AaFullBase252627: finds the signals 25-28 in the book and the trades,
	/// keeps and replays the tick history and writes the description. The indicator reaches it only by reflection.
	/// A signal is {bar index, key, ask, volume, ticks of shift, price, time}.
	/// </summary>
	public class AaFullProjects25262728
	{
		/// <summary>
		/// These indexes follow the order of Types: Types[type] turns an index into the name
		/// written in a history line, and Array.IndexOf(Types, name) in Replay turns it back. Only
		/// Ask and Bid may index book, which has two entries.
		/// </summary>
		private const int Ask = 0, Bid = 1, Last = 2;
		private static readonly string[] Types = { "Ask", "Bid", "Last" };
		/// <summary>
		/// Prices, volumes and round-trip times are written and parsed with the invariant culture,
		/// so a history file reads back the same on any machine locale.
		/// </summary>
		private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

		private readonly string fileName;
		private readonly bool isNew;
		/// <summary>
		/// historical holds the flag of the tick being applied; Add reads it to keep historical
		/// signals out of newSignals.
		/// </summary>
		private bool isSave, isPrint, useExt28, autoSave, isOverride, isMain = true, historical;
		/// <summary>
		/// tickSize starts at 1, so the shift in Trade has a nonzero divisor until Set key 11
		/// supplies the real size.
		/// </summary>
		private double volrem25, volTrade26, snos26, volTrade127, tickSize = 1;
		/// <summary>
		/// With summBars at 1 the imbalance window of rule 27 is the current bar alone. currentBar
		/// is the bar that depth ticks from Met key 1 are filed under.
		/// </summary>
		private int minTicks25, minTicks26, minTicks27, volTrade28, saveCount, summBars = 1, currentBar;
		/// <summary>
		/// Load keeps only the history lines whose time lies within firstTime..lastTime, both ends
		/// included; by default every line passes.
		/// </summary>
		private DateTime firstTime = DateTime.MinValue, lastTime = DateTime.MaxValue;
		/// <summary>
		/// A no-op until Set key 16 supplies a printer, so isPrint alone prints nothing.
		/// </summary>
		private Action<string> print = s => { };
		private string instrument = "";

		/// <summary>
		/// Every signal, historical and live, by bar index. Get key 12 hands out this same
		/// dictionary, so the caller sees later additions and can write into it.
		/// </summary>
		private readonly Dictionary<int, List<object[]>> signals = new Dictionary<int, List<object[]>>();
		/// <summary>
		/// Live signals since the last Get key 31, which swaps in a fresh list and returns the
		/// filled one, so each signal is handed out once.
		/// </summary>
		private List<object[]> newSignals = new List<object[]>();

		// the book: volume resting at each price, [Ask] and [Bid]
		private readonly Dictionary<double, int>[] book = { new Dictionary<double, int>(), new Dictionary<double, int>() };
		/// <summary>
		/// Before any quote, price &gt;= double.MaxValue fails and lastAsk starts false, so the
		/// first trade counts as a bid trade.
		/// </summary>
		private double bestAsk = double.MaxValue, bestBid = double.MinValue;
		/// <summary>
		/// Side of the previous trade, reused for a trade strictly inside the spread.
		/// </summary>
		private bool lastAsk;

		// traded at each bar and price: {ask volume, ask trades, bid volume, bid trades}
		private readonly Dictionary<int, Dictionary<double, int[]>> traded = new Dictionary<int, Dictionary<double, int[]>>();
		/// <summary>
		/// Keys "bar|price" that already raised 27, so each bar and price gets it at most once.
		/// </summary>
		private readonly HashSet<string> found27 = new HashSet<string>();

		// the running series
		private int seriesBar = -1, seriesTicks, seriesVolume;
		/// <summary>
		/// seriesBar starts at -1, so the first trade always opens a series; found26 marks that the
		/// current series has raised 26.
		/// </summary>
		private bool seriesAsk, found26;
		private double seriesFirst;
		/// <summary>
		/// Prices that already raised 25 within the current series.
		/// </summary>
		private readonly HashSet<double> found25 = new HashSet<double>();

		/// <summary>
		/// The latest tick lines that Save writes out. Tick trims it to saveCount; the lines Load
		/// adds are not trimmed until the next Tick.
		/// </summary>
		private readonly Queue<string> kept = new Queue<string>();
		/// <summary>
		/// History ticks inside the time window, kept with their split fields for Replay.
		/// </summary>
		private readonly List<KeyValuePair<DateTime, string[]>> loaded = new List<KeyValuePair<DateTime, string[]>>();

		/// <summary>
		/// The one-argument form reads the existing history file, as isNew is false.
		/// </summary>
		public AaFullProjects25262728(string fileName) : this(fileName, false)
		{
		}

		/// <param name="isNew">true: a new history file is started, the old one is not read.</param>
		public AaFullProjects25262728(string fileName, bool isNew)
		{
			this.fileName = fileName;
			this.isNew = isNew;
		}

		/// <summary>
		/// The same NinjaFiles folder under My Documents that ManagementV19 uses.
		/// </summary>
		private static string Folder
		{
			get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "NinjaFiles"); }
		}

		private string HistoryPath
		{
			// The name is instrument + "_" + fileName, e.g. "TEST 12-26_AaFull252627_test.txt".
			// instrument is set by Load or Set key 39, so the path follows the latest of these.
			get { return Path.Combine(Folder, instrument + "_" + fileName); }
		}

		/// <summary>
		/// The lambdas read the fields when called, not when the table is built, so one table stays
		/// valid for the whole life of the core.
		/// </summary>
		public Dictionary<int, Func<object>> Get()
		{
			return new Dictionary<int, Func<object>>
			{
				{ 12, () => signals },
				{ 18, () => "V25.26.27.28 - tsv8" },
				{ 31, () => { List<object[]> found = newSignals; newSignals = new List<object[]>(); return found; } },
			};
		}

		/// <summary>
		/// Bool, DateTime, Action and string keys are cast directly, so a value of another type
		/// throws InvalidCastException. Numeric keys go through Convert and accept any convertible
		/// number. Key 18 here sets minTicks25; it is unrelated to key 18 in Get.
		/// </summary>
		public Dictionary<int, Action<object>> Set()
		{
			return new Dictionary<int, Action<object>>
			{
				{ 3, o => isSave = (bool)o },
				{ 4, o => isPrint = (bool)o },
				{ 5, o => volrem25 = Convert.ToDouble(o) },
				{ 6, o => volTrade26 = Convert.ToDouble(o) },
				{ 7, o => snos26 = Convert.ToDouble(o) },
				{ 8, o => minTicks27 = Convert.ToInt32(o) },
				{ 9, o => volTrade127 = Convert.ToDouble(o) },
				{ 11, o => tickSize = Convert.ToDouble(o) },
				{ 13, o => saveCount = Convert.ToInt32(o) },
				{ 14, o => firstTime = (DateTime)o },
				{ 15, o => lastTime = (DateTime)o },
				{ 16, o => print = (Action<string>)o },
				{ 18, o => minTicks25 = Convert.ToInt32(o) },
				{ 19, o => minTicks26 = Convert.ToInt32(o) },
				{ 39, o => instrument = (string)o },
				{ 40, o => useExt28 = (bool)o },
				{ 41, o => volTrade28 = Convert.ToInt32(o) },
				{ 42, o => summBars = Convert.ToInt32(o) },
				{ 43, o => autoSave = (bool)o },
				{ 44, o => isOverride = (bool)o },
				{ 45, o => currentBar = Convert.ToInt32(o) },
				{ 46, o => isMain = (bool)o },
			};
		}

		/// <summary>
		/// Each action reads only the indexes shown in the layout notes. Key 1 files depth under
		/// currentBar and always as live; key 7 takes its bar and historical flag from the array;
		/// key 3 replays from the previous bar's time (a[4]) to the bar's time (a[3]).
		/// </summary>
		public Dictionary<int, Action<object[]>> Met()
		{
			return new Dictionary<int, Action<object[]>>
			{
				// {type, bars in progress, price, volume, time}
				{ 1, a => Tick((DateTime)a[4], "depth", (int)a[0], (double)a[2], Convert.ToInt32(a[3]), currentBar, false) },
				// {bars in progress, count, flag, time, previous bar's time, bar index, historical, high, low}
				{ 3, a => Replay((DateTime)a[4], (DateTime)a[3], (int)a[5], (bool)a[6]) },
				{ 5, a => Load((string)a[0]) },
				{ 6, a => Save() },
				// {time, type, price, volume, bars in progress, historical, bar index}
				{ 7, a => Tick((DateTime)a[0], "data", (int)a[1], (double)a[2], Convert.ToInt32(a[3]), (int)a[6], (bool)a[5]) },
				{ 9, a => WriteDescription() },
			};
		}

		/// <summary>
		/// The line is built before the tick is applied. With useExt28 it is kept for Save, and it
		/// is appended to the history file only for a live tick on the main instance with autoSave
		/// on.
		/// </summary>
		private void Tick(DateTime time, string kind, int type, double price, int volume, int bar, bool isHistorical)
		{
			// This layout (round-trip time, kind, type name, price, volume) is what TimeOf and
			// Replay parse back.
			string line = string.Format(Inv, "{0:o}\t{1}\t{2}\t{3}\t{4}", time, kind, Types[type], price, volume);
			if (isPrint) print(line);
			if (useExt28)
			{
				// Enqueue comes before the trim, so with saveCount 0 the queue ends up empty.
				kept.Enqueue(line);
				while (kept.Count > saveCount) kept.Dequeue();
				if (autoSave && isMain && !isHistorical) File.AppendAllText(HistoryPath, line + Environment.NewLine);
			}
			// Set before Apply, because Add reads it while Apply runs.
			historical = isHistorical;
			Apply(time, kind, type, price, volume, bar);
		}

		/// <summary>
		/// Shared by live ticks and replayed history. Depth Ask or Bid sets the resting volume at a
		/// price, depth Last is dropped, data Ask or Bid moves only the best quote, and data Last
		/// is a trade.
		/// </summary>
		private void Apply(DateTime time, string kind, int type, double price, int volume, int bar)
		{
			if (kind == "depth")
			{
				// The volume replaces whatever was stored at that price and is not added to it;
				// later trades do not reduce it.
				if (type != Last) book[type][price] = volume;
			}
			else if (type == Ask) bestAsk = price;
			else if (type == Bid) bestBid = price;
			else Trade(time, price, volume, bar);
		}

		/// <summary>
		/// The tests run in a fixed order: side first, then 28, then the per-bar tallies for 27,
		/// then the series for 26 and 25. Each rule reads the parameters as they are at this call.
		/// </summary>
		private void Trade(DateTime time, double price, int volume, int bar)
		{
			// A trade is on the ask side at or above the best ask, on the bid side at or below the
			// best bid, and takes the previous side inside the spread. With bid 100 and ask
			// 100.25, a trade at 100.25 is ask and one at 100 is bid.
			bool ask = price >= bestAsk || (price > bestBid && lastAsk);
			lastAsk = ask;

			// Every trade at or above volTrade28 raises 28. volTrade28 starts at 0, so until Set
			// key 41 every trade qualifies.
			if (volume >= volTrade28) Add(bar, 28, ask, volume, 0, price, time);

			// 27: one side's volume at this price over the last summBars bars
			Dictionary<double, int[]> atBar;
			// Per bar and price, t holds {ask volume, ask trades, bid volume, bid trades}. side is
			// 0 or 2, and side + 1 is its trade count.
			if (!traded.TryGetValue(bar, out atBar)) traded[bar] = atBar = new Dictionary<double, int[]>();
			int[] t;
			if (!atBar.TryGetValue(price, out t)) atBar[price] = t = new int[4];
			int side = ask ? 0 : 2;
			t[side] += volume;
			t[side + 1]++;
			// Sums the bars bar - summBars + 1 through bar; with summBars 3 and bar 5 that is bars
			// 3, 4 and 5. Bars or prices without trades add nothing.
			int[] sum = new int[4];
			for (int b = bar - summBars + 1; b <= bar; b++)
			{
				if (traded.TryGetValue(b, out atBar) && atBar.TryGetValue(price, out t))
					for (int i = 0; i < 4; i++) sum[i] += t[i];
			}
			// 2 - side is the volume index of the other side (0 and 2 swap). found27.Add comes
			// last, so a key is only recorded once the other tests hold; the signal carries the
			// summed volume.
			if (sum[side] >= volTrade127 && sum[side + 1] >= minTicks27 && sum[side] > sum[2 - side] && found27.Add(bar + "|" + price))
				Add(bar, 27, ask, sum[side], 0, price, time);

			// the series: a run of trades of one side within one bar
			if (bar != seriesBar || ask != seriesAsk)
			{
				seriesBar = bar;
				seriesAsk = ask;
				seriesTicks = seriesVolume = 0;
				seriesFirst = price;
				found26 = false;
				found25.Clear();
			}
			seriesTicks++;
			seriesVolume += volume;
			// Ticks between this price and the series' first, rounded: first 100.25, now 100.75,
			// tickSize 0.25 gives 2.
			int shift = (int)Math.Round(Math.Abs(price - seriesFirst) / tickSize);
			// 26 fires on the first trade of a series that meets the tick, volume and shift
			// thresholds together, and at most once per series.
			if (!found26 && seriesTicks >= minTicks26 && seriesVolume >= volTrade26 && shift >= snos26)
			{
				found26 = true;
				Add(bar, 26, ask, seriesVolume, shift, price, time);
			}

			// 25: the remainder that the book still shows where the series trades into
			int rest;
			// An ask series looks at the ask side of the book and a bid series at the bid side, at
			// the trade's price. The signal volume is the remainder last set there by depth,
			// raised once per price per series.
			if (seriesTicks >= minTicks25 && book[ask ? Ask : Bid].TryGetValue(price, out rest) && rest >= volrem25 && found25.Add(price))
				Add(bar, 25, ask, rest, 0, price, time);
		}

		/// <summary>
		/// The signal layout is {bar, key, ask, volume, shift, price, time}. The same array goes
		/// into signals and, for live ticks only, into newSignals.
		/// </summary>
		private void Add(int bar, int key, bool ask, int volume, int shift, double price, DateTime time)
		{
			object[] signal = { bar, key, ask, volume, shift, price, time };
			List<object[]> atBar;
			if (!signals.TryGetValue(bar, out atBar)) signals[bar] = atBar = new List<object[]>();
			atBar.Add(signal);
			if (!historical) newSignals.Add(signal);
		}

		/// <summary>
		/// RoundtripKind keeps the DateTimeKind written by the "o" format; a line whose first field
		/// isn't a date makes Parse throw.
		/// </summary>
		private static DateTime TimeOf(string line)
		{
			return DateTime.Parse(line.Split('\t')[0], Inv, DateTimeStyles.RoundtripKind);
		}

		/// <summary>
		/// instrument is set before any early return, so HistoryPath names this instrument's file
		/// even when nothing is read. Lines go both to loaded, for Replay, and to kept, so that
		/// Save writes them back with the new ticks.
		/// </summary>
		private void Load(string name)
		{
			instrument = name;
			if (!useExt28 || isNew || !File.Exists(HistoryPath)) return;
			foreach (string line in File.ReadAllLines(HistoryPath))
			{
				DateTime time = TimeOf(line);
				if (time < firstTime || time > lastTime) continue;
				loaded.Add(new KeyValuePair<DateTime, string[]>(time, line.Split('\t')));
				kept.Enqueue(line);
			}
		}

		/// <summary>
		/// Only historical bar updates replay. Ticks with from &lt; time &lt;= to are applied to
		/// this bar, so a tick exactly on the bar's time belongs to it. Each call scans all of
		/// loaded. The ticks go straight to Apply, so they are neither printed nor kept again, and
		/// historical keeps their signals out of newSignals.
		/// </summary>
		private void Replay(DateTime from, DateTime to, int bar, bool isHistorical)
		{
			if (!isHistorical) return;
			historical = true;
			foreach (KeyValuePair<DateTime, string[]> tick in loaded.Where(t => t.Key > from && t.Key <= to))
			{
				string[] p = tick.Value;
				Apply(tick.Key, p[1], Array.IndexOf(Types, p[2]), double.Parse(p[3], Inv), int.Parse(p[4], Inv), bar);
			}
		}

		/// <summary>
		/// Without isOverride, an existing file wins when its last line is newer than the last kept
		/// line, or when nothing is kept but the file has lines. E.g. a file ending at 10:05 and
		/// kept ending at 10:03 means no write. Otherwise the file is overwritten with kept.
		/// </summary>
		private void Save()
		{
			if (!isSave || !isMain || !useExt28) return;
			if (!isOverride && File.Exists(HistoryPath))
			{
				string last = File.ReadLines(HistoryPath).LastOrDefault();
				if (last != null && (kept.Count == 0 || TimeOf(last) > TimeOf(kept.Last()))) return;
			}
			File.WriteAllLines(HistoryPath, kept);
		}

		/// <summary>
		/// The text shows the parameter values at the time of the call, so it reflects only what
		/// Set supplied before Met key 9.
		/// </summary>
		private void WriteDescription()
		{
			Directory.CreateDirectory(Folder);
			File.WriteAllText(Path.Combine(Folder, "Description7.txt"), string.Format(Inv,
				"Сигналы индикатора AaFullBase252627, ядро V25.26.27.28 - tsv8\r\n" +
				"25 - Видимый объем: серия из MinTicks25 = {0} и более сделок одной стороны в баре в цену, где стакан ещё показывает Volrem25 = {1} и более; объем сигнала - этот остаток.\r\n" +
				"26 - Тик объем и снос: серия из MinTicks26 = {2} и более сделок одной стороны в баре, объемом VolTrade26 = {3} и более и сносом цены SnosCount26 = {4} тиков и более.\r\n" +
				"27 - Явный дисбаланс: на одной цене за последние SummBarsAgoAll = {5} баров одна сторона купила или продала VolTrade127 = {6} и более за MinTicks27 = {7} сделок и более, и больше другой стороны.\r\n" +
				"28 - Крупная сделка: сделка объемом VolTrade28 = {8} и более.\r\n",
				minTicks25, volrem25, minTicks26, volTrade26, snos26, summBars, volTrade127, minTicks27, volTrade28));
		}
	}
}
