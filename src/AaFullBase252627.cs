/*
 * Draws order-flow marks on a NinjaTrader price chart and raises alerts, while the tick and depth
 * analysis runs in a core type loaded by reflection from an assembly file whose path the
 * management object supplies. OnStartUp builds that core and fetches three integer-keyed delegate
 * tables from it: Setters push parameters in, Getters read results out, and Metods run operations.
 * OnMarketDepth, OnMarketData and OnBarUpdate forward raw event data into Metods. OnMarketData
 * then reads newly found ticks back through Getters and sends SMS, mail or sound alerts, while
 * Plot reads the per-bar tick lists and draws kinds 25 to 28. If the core file is missing or
 * management refuses, the tables stay null or empty and the depth and bar handlers return early.
 */
#region Using declarations
using System;
using System.Windows.Forms;
using System.Net;
#endregion
namespace NinjaTrader.Indicator
{
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Xml.Serialization;
	using NinjaTrader.Cbi;
	using NinjaTrader.Data;
	using NinjaTrader.Gui.Chart;
	using NinjaTrader.Gui.Design;
	/// <summary>
	/// AaFullBase252627.
	/// </summary>
	public class AaFullBase252627 : Indicator
	{
		#region Variables

		/// <summary>
		/// Base name of the core's data file. OnStartUp appends VersionNN and ".txt" and passes the
		/// result to the core's constructor.
		/// </summary>
		private string fileName                                         = "AaFull252627_";
		private Font FontGD                                             = new Font(FontFamily.GenericSansSerif, 8, FontStyle.Bold);
		private Brush GreenBrush                                        = new SolidBrush(Color.Green);
		private Brush RedBrush                                          = new SolidBrush(Color.Red);
		/// <summary>
		/// Placeholder pens; OnStartUp replaces both with pens built from ColorAsk26, ColorBid26
		/// and LineDepth26.
		/// </summary>
		private Pen AskPen26                                            = new Pen(Brushes.Cyan, 4);
		private Pen BidPen26                                            = new Pen(Brushes.Magenta, 4);
		/// <summary>
		/// Alpha 50 makes the kind-27 circles semi-transparent, so price bars stay visible beneath
		/// them.
		/// </summary>
		private SolidBrush BidBrush27                                   = new SolidBrush(Color.FromArgb(50, 255, 30, 100));
		private SolidBrush AskBrush27                                   = new SolidBrush(Color.FromArgb(50, 0, 150, 0));
		private bool _IsUse25                                           = true;
		private int _MinTicks25                                         = 2;
		private double _Volrem25                                        = 2;
		private int _LineWidth25                                        = 200;
		private int _MinSizeWrite25                                     = 10;
		private bool _IsSendSMS25                                       = false;
		private bool _IsCallMail25                                      = false;
		private bool _IsCallSound25                                     = false;
		private string _MailSoundAsk25                                  = "Alert1.wav";
		private string _MailSoundBid25                                  = "Alert4.wav";
		/// <summary>
		/// Gatekeeper for loading the core: it supplies the core file path and reports versions,
		/// and its DoManage() result decides whether Metods stays filled.
		/// </summary>
		private ManagementV19 management                                = new ManagementV19();
		/// <summary>
		/// Type of the core object, resolved by name from the loaded assembly in OnStartUp.
		/// </summary>
		private Type coreType;

		/// <summary>
		/// Core entry points keyed by integer codes. The same code means different things in each
		/// table, so Setters[18] and Getters[18] are unrelated.
		/// </summary>
		protected Dictionary<int, Action<object>> Setters;
		protected Dictionary<int, Action<object[]>> Metods;
		protected Dictionary<int, Func<object>> Getters;

		/// <summary>
		/// Gates buttons, drawing, alerts and the termination call. It is true by default and is
		/// not changed in this class.
		/// </summary>
		protected bool isMain                                           = true;
		private string version                                          = "V25.26.27 - tsv3.1";
		/// <summary>
		/// Shared empty argument array for Metods calls that take no data.
		/// </summary>
		protected object[] EmptyOb                                      = new object[0];
		/// <summary>
		/// Running totals for sent SMS, mail and alerts. They only ever increase, so MaxSMS and
		/// MaxMessages cap sends over the indicator's whole lifetime.
		/// </summary>
		private int smsCount                                            = 0;
		private int mailCount                                           = 0;
		private int alertCount                                          = 0;
		private bool _IsUse26                                           = true;
		private int _MinSizeWrite26                                     = 10;
		private int _MinTicks26                                         = 2;
		/// <summary>
		/// Has no initializer, so it is 0 until assigned through LineDepth26, whose setter raises
		/// any value below 1 to 1.
		/// </summary>
		private int _LineDepth26;
		private bool _IsSendSMS26                                       = false;
		private bool _IsCallMail26                                      = false;
		private bool _IsCallSound26                                     = false;
		private double _VolTrade26                                      = 2;
		private double _SnosCount26                                     = 2;
		private string _MailSoundAsk26                                  = "Alert1.wav";
		private string _MailSoundBid26                                  = "Alert4.wav";
		private Color _Ask26                                            = Color.Cyan;
		private Color _Bid26                                            = Color.Magenta;
		private bool _IsSendSMS27                                       = false;
		private bool _IsCallMail27                                      = false;
		private bool _IsCallSound27                                     = false;
		private int _MinTicks27                                         = 2;
		private int _MinSizeWrite27                                     = 100;
		private string _MailSoundAsk27                                  = "Alert1.wav";
		private string _MailSoundBid27                                  = "Alert4.wav";
		private bool _IsUse27                                           = true;
		private double _VolTrade127                                     = 10;
		private double _KoefSize                                        = 1.1;
		private int _VolTradeSize127                                    = 5;

		private bool _IsUse28                                           = false;
		private bool _IsUseExt28                                        = false;
		private int _VolTrade28                                         = 100;
		private int _VolWriteTrade28                                    = 1000;
		private int _VolTrade128                                        = 150;
		private int _VolTrade228                                        = 250;
		private int _VolTrade328                                        = 350;
		private int _VolTrade428                                        = 500;
		private Button button25;
		private Button button26;
		private Button button27;
		private Button button28;
		/// <summary>
		/// Button background for an enabled kind (green) or a disabled kind (pink).
		/// </summary>
		private Color colorGood                                         = Color.FromArgb(255, 80, 200, 120);
		private Color colorBad                                          = Color.FromArgb(255, 255, 155, 170);
		private int _VolSize428                                         = 5;
		private bool _UseWinSound                                       = false;

		private System.Media.SoundPlayer SoundPlayer_Ask25;
		private System.Media.SoundPlayer SoundPlayer_Bid25;
		private System.Media.SoundPlayer SoundPlayer_Ask26;
		private System.Media.SoundPlayer SoundPlayer_Bid26;
		private System.Media.SoundPlayer SoundPlayer_Ask27;
		private System.Media.SoundPlayer SoundPlayer_Bid27;

		/// <summary>
		/// Last CurrentBar forwarded on the real-time path, so the core is told about each new bar
		/// only once.
		/// </summary>
		protected int lastBar;

		private string _VersionNN                                       = "V25.26.27.28 - tsv8";

		private string _ID                                              = "";

		private int _DelaySec                                           = 10;

		private int _SaveCount                                          = 100000;

		private bool _IsSave                                            = false;

		private bool _IsSaveErrors                                      = false;

		private bool _IsSaveDescription                                 = false;

		private bool _IsPrint                                           = false;

		private bool _IsAutoSave                                        = false;

		private bool _IsOverride                                        = false;

		private string _SMSString                                       = "";

		private string _EmailTo                                         = "";

		private string _EmailFrom                                       = "";

		private int _MaxSMS                                             = 10;

		private int _MaxMessages                                        = 10;

		private int _SummBarsAgoAll                                     = 10;

		/// <summary>
		/// Set after the first Plot call adds the buttons, so later repaints don't create them
		/// again. OnTermination also uses it to decide whether there is anything to remove.
		/// </summary>
		private bool buttonsAdded                                       = false;

		/// <summary>
		/// One-shot request. OnStartUp clears it after asking management to update the core.
		/// </summary>
		private bool _IsUpdateVersion                                   = false;
		#endregion

		/// <summary>
		/// Overlay draws on the price panel, which the price-to-pixel mapping in Plot relies on.
		/// </summary>
		public AaFullBase252627()
		{
			PlotsConfigurable = true;
			Overlay = true;
		}

		protected override void Initialize()
		{
			PlotsConfigurable = true;
		}

		#region Method OnMarketDepth

		/// <summary>
		/// Forwards each depth update to core operation 1 as type code, series index, price, volume
		/// and time. Nothing is sent until OnStartUp has loaded a core that offers key 1.
		/// </summary>
		protected override void OnMarketDepth(MarketDepthEventArgs marketDepthUpdate)
		{
			base.OnMarketDepth(marketDepthUpdate);
			if (this.Metods == null || !this.Metods.ContainsKey(1)) return;

			this.Metods[1](new object[]
				{
					(int)marketDepthUpdate.MarketDataType,
					this.BarsInProgress,
					marketDepthUpdate.Price,
					marketDepthUpdate.Volume,
					marketDepthUpdate.Time
				});
		}
		#endregion

		#region Method OnStartUp

		/// <summary>
		/// The order matters. Sound players and pens are built from the current properties first,
		/// then the core is loaded, its version is checked, the three tables are fetched,
		/// management approves, and only then are parameters and chart facts pushed in.
		/// </summary>
		protected override void OnStartUp()
		{
			SoundPlayer_Ask25 = new System.Media.SoundPlayer(MailSoundAsk25);
			SoundPlayer_Bid25 = new System.Media.SoundPlayer(MailSoundBid25);

			SoundPlayer_Ask26 = new System.Media.SoundPlayer(MailSoundAsk26);
			SoundPlayer_Bid26 = new System.Media.SoundPlayer(MailSoundBid26);

			SoundPlayer_Ask27 = new System.Media.SoundPlayer(MailSoundAsk27);
			SoundPlayer_Bid27 = new System.Media.SoundPlayer(MailSoundBid27);

			AskPen26 = new Pen(ColorAsk26, LineDepth26);
			BidPen26 = new Pen(ColorBid26, LineDepth26);

			base.OnStartUp();

			// Management checks and records the version before it is asked for the core path.
			management.CheckBox(VersionNN);

			if (this._IsUpdateVersion)
			{
				management.UpDateVersion();
				this._IsUpdateVersion = false;
			}

			management.SetVersion(VersionNN);

			string sPath = management.GetDemoPath();

			// Without the core file the method returns here with every table still null, so the
			// depth and bar handlers do nothing for the whole session.
			if (!System.IO.File.Exists(sPath))
			{
				return;
			}
			// Reads the file into memory and loads it from those bytes, then looks up the core
			// type by its full name.
			System.Reflection.Assembly assembly = System.Reflection.Assembly.Load(System.IO.File.ReadAllBytes(sPath));
			coreType = assembly.GetType("NinjaTrader.Indicator.AaFullProjects25262728");
			this.fileName = this.fileName + VersionNN + ".txt";

			// The core is built from the data-file name. Its Get() method returns the getter
			// table, whose key 18 holds the core's own version string.
			object core = System.Activator.CreateInstance(this.coreType, new object[] { this.fileName });
			this.Getters = (Dictionary<int, Func<object>>)this.coreType.GetMethod("Get", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public).Invoke(core, null);

			// On a version mismatch, management reloads and a second core is built with an extra
			// true argument. The tables are fetched afresh from whichever core is current.
			if(!string.Equals(VersionNN,(string)this.Getters[18]()))
			{
				management.Reload();
				core = System.Activator.CreateInstance(this.coreType, new object[] {this.fileName, true});
			}

			this.Getters = (Dictionary<int, Func<object>>)this.coreType.GetMethod("Get", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public).Invoke(core, null);
			this.Setters = (Dictionary<int, Action<object>>)this.coreType.GetMethod("Set", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public).Invoke(core, null);
			this.Metods = (Dictionary<int, Action<object[]>>)this.coreType.GetMethod("Met", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public).Invoke(core, null);
			management.DoManage(string.Format("{0} {1} {2}", version, " " + VersionNN, (string)this.Getters[18]()));
			if (this.Getters == null || this.Setters == null || this.Metods == null)
			{
				Print("Ошибка применения ядра по расчету индикатора.");
				return;
			}

			// A management refusal clears Metods rather than nulling it. The ContainsKey checks in
			// the handlers then fail, and the depth, bar and termination paths stop calling the
			// core.
			if (!management.DoManage())
			{
				this.Metods.Clear();
				return;
			}

			SetSetters();

			// Asks the core (operation 9) to write its description when IsSaveDescription is set.
			if (IsSaveDescription) this.Metods[9](EmptyOb);

			// Chart facts the core needs: tick size, then the times of the first and last loaded
			// bars, which are sent only when bars exist.
			this.Setters[11](this.TickSize);

			if (this.Bars != null && this.Bars.Count > 0)
			{
				this.Setters[14](this.Bars.GetTime(0));
				this.Setters[15](this.Bars.GetTime(this.Bars.Count - 1));
			}

			// Operation 5 receives the instrument name last, after all parameters are in place.
			this.Metods[5](new object[] { this.Instrument.FullName });
		}
		#endregion

		#region Method OnTermination

		/// <summary>
		/// Removes the four buttons and unhooks their handlers before disposing them. It then calls
		/// core operation 6, but only for the main instance and only when the core is active.
		/// </summary>
		protected override void OnTermination()
		{
			if (this.isMain)
			{
				if (this.buttonsAdded && this.button25 != null)
				{
					this.ChartControl.Controls.Remove(this.button25);
					this.button25.Click -= this.Button25Click;

					this.button25.Dispose();

					this.ChartControl.Controls.Remove(this.button26);
					this.button26.Click -= this.Button26Click;
					this.button26.Dispose();

					this.ChartControl.Controls.Remove(this.button27);
					this.button27.Click -= this.Button27Click;
					this.button27.Dispose();

					this.ChartControl.Controls.Remove(this.button28);
					this.button28.Click -= this.Button28Click;
					this.button28.Dispose();
				}

				if(this.Metods != null && this.Metods.ContainsKey(6))
				{
					this.Metods[6](EmptyOb);
				}
			} 

			base.OnTermination();
		}

		#endregion

		#region Method OnBarUpdate

		/// <summary>
		/// Feeds the core (operation 3) with bar data. CurrentBar 0 is skipped because the call
		/// also reads the previous bar's time at CurrInd - 1.
		/// </summary>
		protected override void OnBarUpdate()
		{
			if (this.CurrentBar == 0 || this.Metods == null || !this.Metods.ContainsKey(3))
			{
				return;
			}

			// The historical path needs at least three bars. With CalculateOnBarClose it reports
			// the bar before the current one: at CurrentBar 5 it sends bar 4 and the time of bar
			// 3.
			if (this.Historical)
			{
				if (Bars.Count < 3 || CurrentBar < 2)
				{
					return;
				}
				else
				{
					try
					{
						int CurrInd;

						if (this.CalculateOnBarClose)
						{
							CurrInd = CurrentBar - 1;
						}
						else
						{
							CurrInd = CurrentBar;
						}

						// Argument order: series index, bar count, whether at least two bars
						// exist, bar time, previous bar time, bar index, historical flag, high,
						// low.
						this.Metods[3](new object[] {this.BarsInProgress, 
						this.Bars.Count,
						this.Bars != null && !(this.Bars.Count < 2),
						this.Bars.GetTime(CurrInd),
						this.Bars.GetTime(CurrInd - 1),
						CurrInd,
						this.Historical,
						this.Bars.GetHigh(CurrInd),
						this.Bars.GetLow(CurrInd)
						});
					}
					catch (Exception e)
					{
						Print(e.ToString());
					}
				}
			}
			else
			{
				// The real-time path forwards only when CurrentBar changes. With
				// CalculateOnBarClose it sends CurrentBar + 1, and it first stores that index in
				// the core through setter 45.
				if (lastBar != this.CurrentBar)
				{
					lastBar = this.CurrentBar;

					int CurrInd = 0;

					if (this.CalculateOnBarClose)
					{
						CurrInd = CurrentBar + 1;
					}
					else
					{
						CurrInd = CurrentBar;
					}

					this.Setters[45](CurrInd);

					// Same layout as the historical call, except the last two slots carry the
					// fixed value 100d where the historical path sends the bar's high and low.
					object[] data = new object[] 
						{	
							this.BarsInProgress, 
					        this.Bars.Count,
						    this.Bars != null && !(this.Bars.Count < 2),
						    this.Bars.GetTime(CurrInd), 
						    this.Bars.GetTime(CurrInd - 1),
						    CurrInd,
							this.Historical,
						    100d,
							100d
						};

					this.Metods[3](data);
 
					if (this.isMain)
					{
						SetMinTicksVolume();
					}
				}
			}
		}
		#endregion
		
		#region Method OnMarketData

		/// <summary>
		/// Each tick goes to core operation 7. A failure there is printed along with the tick and
		/// does not stop the alert stage below.
		/// </summary>
		protected override void OnMarketData(MarketDataEventArgs marketDataUpdate)
		{
			try
			{
                // Argument order: time, data type code, price, volume, series index, historical
                // flag, and the bar index (CurrentBar + 1 when CalculateOnBarClose is on).
                this.Metods[7](new object[] 
                    {
                      marketDataUpdate.Time, 
                      (int)marketDataUpdate.MarketDataType,
                      marketDataUpdate.Price, 
                      marketDataUpdate.Volume, 
                      this.BarsInProgress,
                      this.Historical,
                      this.CalculateOnBarClose ? this.CurrentBar + 1 : this.CurrentBar
                    });
			}
			catch (Exception ex)
			{
				Print(ex + " data ::" + marketDataUpdate.ToString());
			}

			try
			{
				SetMinTicksVolume();
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
			}

			Dictionary<int, List<object[]>> iTicks = new Dictionary<int, List<object[]>>();
			try
			{
				// Getter 12 returns the per-bar tick lists. The local result is not used further
				// in this method; Plot reads the same getter itself.
				iTicks = (Dictionary<int, List<object[]>>)this.Getters[12]();
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
			}

			if (this.isMain)
			{
				try
				{
					// Getter 31 returns the tick records to alert on. Each record holds the kind
					// at [1] (25 to 28), an ask flag at [2], volume at [3], shift at [4] and price
					// at [5]. Kind 28 and any other kind raise no alert.
					List<object[]> lTic = (List<object[]>)this.Getters[31]();

					foreach (object[] oTic in lTic)
					{
						int key        = (int)oTic[1];

						bool ask       = (bool)oTic[2];
						int volume     = (int)oTic[3],
						shift          = (int)oTic[4];
						double price   = (double)oTic[5];

						string ssTick;
						switch (key)
						{
						// Видимый объем
						case 25:

                            // Message format: instrument, then RA for ask or RNA for the other
                            // side, then price and volume. It is reused for SMS and mail.
                            ssTick = string.Format("{0} 2ю.D.25 - {1} - {2} - {3}",
						    this.Instrument.FullName, ask ? "RA" : "RNA", price, volume);

							if (IsSendSMS25)
							{
								AddSMS(ssTick);
							}
							if (IsCallMail25)
							{
								AddMail("Видимый объем м2ю.D.25", ssTick);
							}
							if (IsCallSound25)
							{
								// The Ask or Bid sound file and its player are chosen by the
								// record's side flag.
								AddSound(ask ? MailSoundAsk25 : MailSoundBid25, ask ? this.SoundPlayer_Ask25 : this.SoundPlayer_Bid25);
							}
							break;

						// тик объем
						case 26:

                            // Kind 26 adds the size again along with the shift, so the message for
                            // volume 7 and shift 3 ends "- 7 - Size = 7 (Shift= 3)".
                            ssTick = string.Format("{0} 2ю.D.26 - {1} - {2} - {3} - Size = {4} (Shift= {5})",
                            this.Instrument.FullName, ask ? "RA" : "RNA", price, volume, volume, shift);

						        if (IsSendSMS26)
						        {
						            AddSMS(ssTick);
						        }
						        if (IsCallMail26)
						        {
						            AddMail("тик объем м2ю.D.26^", ssTick);
						        }
						        if (IsCallSound26)
						        {
						            AddSound(ask ? MailSoundAsk26 : MailSoundBid26, ask ? this.SoundPlayer_Ask26 : this.SoundPlayer_Bid26);
						        }
						        break;

						// Явный дисбаланс
						case 27:

						        // Any exception from a send (for example a failed SMS web request)
						        // jumps to the catch below and skips the remaining records of this
						        // batch.
						        ssTick = string.Format("{0} 2ю.D.27 - {1} - {2} - {3}",
						                               this.Instrument.FullName, ask ? "RA" : "RNA", price, volume);

						        if (IsSendSMS27)
                                {
                                    AddSMS(ssTick);
                                }
                                if (IsCallMail27)
                                {
                                    AddMail("Явный дисбаланс м2ю.D.27 ", ssTick);
                                }
                                if (IsCallSound27)
                                {
                                    AddSound(ask ? MailSoundAsk27 : MailSoundBid27, ask ? this.SoundPlayer_Ask27 : this.SoundPlayer_Bid27);
						        }
						       break;
						}
					}
				}
				catch (Exception e)
				{
					Print(e.ToString());
				}
			}
		}
		#endregion
		#region Method SetMinTicksVolume

		private void SetMinTicksVolume()
		{

		}
		#endregion

		#region Method Plot

		/// <summary>
		/// On the first paint of the main instance it adds the toggle buttons. Then, for each bar
		/// index between FirstBarPainted and LastBarPainted, it fetches the core's tick list for
		/// that bar and draws every record according to its kind. Bars without an entry are
		/// skipped.
		/// </summary>
		public override void Plot(Graphics graphics, Rectangle bounds, double min, double max)
		{
			base.Plot(graphics, bounds, min, max);

			if (isMain)
			{
				if (!this.buttonsAdded)
				{
					AddButtonControl();
					this.buttonsAdded = true;
				}

				try
				{
                    // The lambda is created once and captures the loop variable idx itself, so
                    // each call reads the bar index currently being drawn.
                    Action<object[]> drawTick = null;
					
					for (int idx = ChartControl.FirstBarPainted; idx <= ChartControl.LastBarPainted; idx++)
					{
						Dictionary<int, List<object[]>> iTicks = (Dictionary<int, List<object[]>>)this.Getters[12]();
						if (iTicks.ContainsKey(idx))
						{
							List<object[]> lTic = iTicks[idx];
                            if (drawTick == null)
                                drawTick = tick => { switch ((int)tick[1])
						{
							case 25:

								// Kind 25 draws a horizontal bar 2 px high whose length scales
								// with volume: with LineWidth25 200 and volume 3, the length is
								// 200*3/100 = 6 px. The label sits 1 px past the bar's end and 5
								// px above.
								if (_IsUse25)
								{
									Brush brush = (bool)tick[2] ? RedBrush : GreenBrush;
									
									int x = ChartControl.GetXByBarIdx(Bars,idx);
									
									int y = ChartControl.GetYByValue(Bars,(double)tick[5]);
									
									PointF textPoint = new PointF(x + 1 + LineWidth25 * (int)tick[3] / 100,y - 5);
									
									// The number is written only when volume reaches
									// MinSizeWrite25; the bar is always drawn.
									if (MinSizeWrite25 <= (int)tick[3])
									{
										graphics.DrawString(tick[3].ToString(), FontGD, brush, textPoint);
									}
									
									graphics.FillRectangle(brush, new Rectangle(x, y, LineWidth25 * (int)tick[3] / 100, 2));
								}
								break;

							case 26:

								// Kind 26 draws a slanted line from the previous bar to this bar.
								// For ask it starts shift ticks below the price: at price 100,
								// shift 3 and TickSize 0.25, it starts at 99.25 and ends at 100.
								// For the other side it starts above.
								if (_IsUse26)
								{
									int x1 = ChartControl.GetXByBarIdx(Bars, idx - 1);
									
									int x2 = ChartControl.GetXByBarIdx(Bars, idx);

									int y1, y2;

									if ((bool)tick[2])
									{
										y1 = ChartControl.GetYByValue(Bars, (double)tick[5] - (int)tick[4] * TickSize);
										y2 = ChartControl.GetYByValue(Bars, (double)tick[5]);
									}
									else
									{
										y1 = ChartControl.GetYByValue(Bars, (double)tick[5] + (int)tick[4] * TickSize);
										y2 = ChartControl.GetYByValue(Bars, (double)tick[5]);
									}

									Point point1 = new Point(x1, y1);

									Point point2 = new Point(x2, y2);

									graphics.DrawLine((bool)tick[2] ? AskPen26 : BidPen26, point1, point2);
									
									// The label gives volume, side and shift, anchored at the
									// line's start point.
									if (MinSizeWrite26 <= (int)tick[3])
                                        graphics.DrawString(string.Format("{0} ({1}:{2})", tick[3].ToString(), (bool)tick[2] ? "RA" : "RNA", tick[4]), FontGD, Brushes.Black, point1);
								}
							    break;

							case 27:

								// Kind 27 draws a circle only when volume reaches VolTrade127. Its
								// diameter is VolTradeSize127 * KoefSize * volume / VolTrade127,
								// rounded: with 5, 1.1, volume 20 and 10, the value is about 11,
								// giving an 11 px circle centred on the price (offset 11/2 = 5).
								if (_IsUse27)
								{
									int volume = (int)tick[3], size = 0;

									if (volume >= VolTrade127)
									{
										size = Convert.ToInt32(VolTradeSize127 * KoefSize * volume / VolTrade127);

										int x = ChartControl.GetXByBarIdx(Bars, idx);

										int y = ChartControl.GetYByValue(Bars, (double)tick[5]);

										// Only a negative size can meet this test, and it is
										// raised to 1. A size of 0, for example when KoefSize is
										// 0, draws no circle.
										if (size < 1 && size != 0)
										{
											size        = 1;
										}

										if (size != 0)
                                            graphics.FillEllipse((bool)tick[2] ? AskBrush27 : BidBrush27, x - size/2, y - size/2, size, size);

										PointF point = new PointF(x, y);

										if (MinSizeWrite27 <= volume)
                                            graphics.DrawString(volume.ToString(), FontGD, (bool)tick[2] ? Brushes.DarkOrchid : Brushes.DarkRed, point);
									}
								}
							    break;

							case 28:

								// Kind 28 sizes a square by volume tier. With the defaults (100,
								// 150, 250, 350, 500): volume 120 gives 2 px, 200 gives 3 px, 300
								// gives 4 px, and 600 gives VolSize428. Anything below VolTrade28
								// gives 0.
								if (_IsUse28)
								{
									int squareSize = 0;
									if ((int)tick[3] < VolTrade28)
									{
										squareSize = 0;
									}
									else if ((int)tick[3] >= VolTrade28 && VolTrade128 > (int)tick[3])
									{
										squareSize = 2;
									}
									else if (VolTrade228 > (int)tick[3])
									{
										squareSize = 3;
									}
									else if (VolTrade328 > (int)tick[3])
									{
										squareSize = 4;
									}
									else if (VolTrade428 < (int)tick[3])
									{
										squareSize = VolSize428;
									}

									int x = ChartControl.GetXByBarIdx(Bars, idx);
									
									int y = ChartControl.GetYByValue(Bars, (double)tick[5]);

									// At VolWriteTrade28 or above, the volume number replaces the
									// square. Below it, a square is drawn only when a non-zero
									// size was chosen.
									if ((int)tick[3] >= VolWriteTrade28)
										graphics.DrawString(tick[3].ToString(), FontGD, (bool)tick[2] ? Brushes.Magenta : Brushes.Blue, x, y);
									else
									{
										if (squareSize != 0)
											graphics.FillRectangle((bool)tick[2] ? Brushes.Magenta : Brushes.Blue, new Rectangle(x, y, squareSize, squareSize));
									}
								}

							break;
						} };

						    lTic.ForEach(drawTick);
						}
					}
				}
				catch (Exception e)
				{
					Print(e.ToString());
				}
			}
		}

		#endregion

		#region Method AddSMS

		/// <summary>
		/// Sends the alert text by appending it to SMSString and making a web request to the
		/// result. The counter rises only after the response is received, so a failed request
		/// doesn't use up the MaxSMS allowance.
		/// </summary>
		private void AddSMS(string s)
		{
			if (MaxSMS > smsCount)
			{
				WebRequest request = WebRequest.Create(string.Format("{0}{1}", SMSString, s));
				request.GetResponse().Close();
				smsCount++;
			}
		}
		#endregion
		#region AddSound

		/// <summary>
		/// With Windows sound off, it raises a NinjaTrader alert whose id gets the running counter,
		/// so each alert is distinct, using the given sound file and a 10-second rearm. With it on,
		/// the prebuilt player plays directly.
		/// </summary>
		private void AddSound(string SoundS, System.Media.SoundPlayer sp)
		{
			if (!UseWinSound)
				Alert("minO2x" + this.alertCount, Priority.High, "", SoundS, 10, Color.Black, Color.LightSeaGreen);
			else
				sp.Play();

			alertCount++;
		}
		#endregion
		#region AddMail

		/// <summary>
		/// Sends mail through NinjaTrader's SendMail until MaxMessages messages have gone out.
		/// </summary>
		private void AddMail(string subject, string text)
		{
			if (MaxMessages > mailCount)
			{
				SendMail(EmailFrom, EmailTo, subject, text);
				mailCount++;
			}
		}
		#endregion
		#region AddButtonControl

		/// <summary>
		/// Creates the four toggle buttons along the top of the canvas, 50 px apart, each coloured
		/// by its kind's current enabled state.
		/// </summary>
		void AddButtonControl()
		{
			int x = 0;
			button25 = new Button
			{
				Location = new Point(this.ChartControl.CanvasLeft + x, ChartControl.CanvasTop),
				Name = "2D25",
				Text = "2D25",
				BackColor = IsUse25 ? colorGood : colorBad,
				ForeColor = Color.Black,
				Width = 52,
				Height = 25,
				Font = FontGD,
				TextAlign = ContentAlignment.MiddleCenter
			};

			x += 50;

			button26 = new Button
			{
				Location = new Point(this.ChartControl.CanvasLeft + x, this.ChartControl.CanvasTop),
				Name = "2D26",
				Text = "2D26",
				BackColor = IsUse26 ? colorGood : colorBad,

				ForeColor = Color.Black,
				Width = 52,
				Height = 25,
				Font = FontGD,
				TextAlign = ContentAlignment.MiddleCenter
			};

			x += 50;

			button27 = new Button
			{
				Location = new Point(this.ChartControl.CanvasLeft + x, this.ChartControl.CanvasTop),
				Name = "2D27",
				Text = "2D27",
				BackColor = IsUse27 ? colorGood : colorBad,
				ForeColor = Color.Black,
				Width = 52,
				Height = 25,
				Font = FontGD,
				TextAlign = ContentAlignment.MiddleCenter
			};

			x += 50;

			button28 = new Button
			{
				Location = new Point(this.ChartControl.CanvasLeft + x, this.ChartControl.CanvasTop),
				Name = "2D28",
				Text = "2D28",
				BackColor = IsUse28 ? colorGood : colorBad,
				ForeColor = Color.Black,
				Width = 52,
				Height = 25,
				Font = FontGD,
				TextAlign = ContentAlignment.MiddleCenter
			};

			// Controls with the same names are removed from the panel first, so adding the
			// indicator again does not stack duplicate buttons.
			foreach (string name in new[] { "2D25", "2D26", "2D27", "2D28" }) this.ChartControl.ChartPanel.Controls.RemoveByKey(name);
			this.ChartControl.ChartPanel.Controls.Add(button25);
			this.ChartControl.ChartPanel.Controls.Add(button26);
			this.ChartControl.ChartPanel.Controls.Add(button27);
			this.ChartControl.ChartPanel.Controls.Add(button28);

			button25.Click += Button25Click;
			button26.Click += Button26Click;
			button27.Click += Button27Click;
			button28.Click += Button28Click;
		}
		#endregion

		#region Buttons Click

		/// <summary>
		/// Toggles drawing for kind 25 and recolours the button. Plot reads the flag on each paint,
		/// so the change shows on the next repaint.
		/// </summary>
		void Button25Click(object o, EventArgs e)
		{
			if (IsUse25)
			{
				IsUse25 = false;

				button25.BackColor = IsUse25 ? colorGood : colorBad;
			}
			else
			{
				IsUse25 = true;
				button25.BackColor = IsUse25 ? colorGood : colorBad;
			}
		}

		void Button26Click(object o, EventArgs e)
		{
			if (IsUse26)
			{
				IsUse26 = false;

				button26.BackColor = IsUse26 ? colorGood : colorBad;
			}
			else
			{
				IsUse26 = true;
				button26.BackColor = IsUse26 ? colorGood : colorBad;
			}
		}

		void Button27Click(object o, EventArgs e)
		{
			if (IsUse27)
			{
				IsUse27 = false;

				button27.BackColor = IsUse27 ? colorGood : colorBad;
			}
			else
			{
				IsUse27 = true;
				button27.BackColor = IsUse27 ? colorGood : colorBad;
			}
		}

		void Button28Click(object o, EventArgs e)
		{
			if (IsUse28)
			{
				IsUse28 = false;

				button28.BackColor = IsUse28 ? colorGood : colorBad;
			}
			else
			{
				IsUse28 = true;
				button28.BackColor = IsUse28 ? colorGood : colorBad;
			}
		}
		#endregion

		#region Method SetSetters

		/// <summary>
		/// Copies the user parameters into the core by setter key. It must run after the tables are
		/// fetched and before operation 5 in OnStartUp. Values changed afterwards are not pushed
		/// again here.
		/// </summary>
		private void SetSetters()
		{
			this.Setters[5](this.Volrem25);
			this.Setters[18](this.MinTicks25);
			this.Setters[42](this.SummBarsAgoAll);

			this.Setters[19](this.MinTicks26);
			this.Setters[6](this.VolTrade26);
			this.Setters[7](this.SnosCount26);

			this.Setters[8](this.MinTicks27);
			this.Setters[9](this.VolTrade127);

			this.Setters[40](this.IsUseExt28);
			this.Setters[41](this.VolTrade28);

			this.Setters[3](this.IsSave);
			this.Setters[4](this.IsPrint);
			this.Setters[13](this.SaveCount);
			this.Setters[43](this.IsAutoSave);
			this.Setters[44](this.IsOverride);

			this.Setters[39](this.Instrument.FullName);
			this.Setters[46](this.isMain);

			// Gives the core a callback that prints to the NinjaTrader output window through
			// WText.
			this.Setters[16](new Action<string>(WText));
		}
		#endregion

		#region Properties

		/// <summary>
		/// XmlIgnore keeps this value out of saved workspaces and templates, so it returns to its
		/// field default on reload. The same applies to the other XmlIgnore properties here.
		/// </summary>
		[XmlIgnore()]
		[Description("Версия индикатора")]
		[Gui.Design.DisplayName("Версия индикатора")]
		[GridCategory("Параметры индикатора")]
		public virtual string VersionNN
		{
			get { return this._VersionNN; }

			set { this._VersionNN = value; }
		}


		[Description("Использовать механизмы Windows для воспроизвдения звуков")]
		[Gui.Design.DisplayName("Звук Windows")]
		[GridCategory("Параметры индикатора")]
		[XmlIgnore()]
		public virtual bool UseWinSound
		{
			get { return this._UseWinSound; }

			set { this._UseWinSound = value; }
		}

		[Description("ID")]
		[Gui.Design.DisplayName("ID")]
		[GridCategory("Параметры индикатора")]
		[XmlIgnore()]
		public virtual string ID
		{
			get { return this._ID; }

			set { this._ID = value; }
		}

		[Gui.Design.DisplayName("Задерка звука в сек.")]
		[Description("Задерка звукового сигнала может влиять на стабильность работы индикатора")]
		[GridCategory("Параметры индикатора")]
		public virtual int DelaySec
		{
			get { return _DelaySec; }

			// Negative delays are clamped to 0. The same Math.Max pattern sets floors of 0, 1 or
			// 20 on the numeric properties below.
			set { _DelaySec = Math.Max(0, value); }
		}

		[Gui.Design.DisplayName("Кол-во тиков для сохранения")]
		[Description("SaveCount")]
		[GridCategory("params")]
		public virtual int SaveCount
		{
			get { return this._SaveCount; }

			set { this._SaveCount = value; }
		}


		[Gui.Design.DisplayName("Сохранять в файл данные")]
		[Description("Сохранять в файл данные")]
		[GridCategory("params")]
		public virtual bool IsSave
		{
			get { return this._IsSave; }

			set { this._IsSave = value; }
		}
		[Gui.Design.DisplayName("Записывать ошибки")]
		[Description("Записывать ошибки")]
		[GridCategory("params")]
		public virtual bool IsSaveErrors
		{
			get { return this._IsSaveErrors; }

			set { this._IsSaveErrors = value; }
		}

		[Description("Сохранить описание в файл МоиДокументы/NinjaFiles/Description7.txt")]
		[Gui.Design.DisplayName("Сохранить описание в файл")]
		[GridCategory("Параметры индикатора")]
		[XmlIgnore()]
		public virtual bool IsSaveDescription
		{
			get { return this._IsSaveDescription; }

			set { this._IsSaveDescription = value; }
		}

		[Gui.Design.DisplayName("Выводить тиковые данные в окно вывода")]
		[Description("Выводить тиковые данные в окно вывода")]
		[GridCategory("params")]
		public virtual bool IsPrint
		{
			get { return this._IsPrint; }

			set { this._IsPrint = value; }
		}

		[Description("Обновить ядро индикатора")]
		[Gui.Design.DisplayName("Обновить ядро индикатора")]
		[GridCategory("Параметры индикатора")]
		[XmlIgnore()]
		public virtual bool IsUpdateVersion
		{
			get { return this._IsUpdateVersion; }

			set { this._IsUpdateVersion = value; }
		}

		[Gui.Design.DisplayName("Автосохранение")]
		[Description("Автосохранение , автоматически сохраняет историю в реальном времени как только история появляется, на каждый интрумент ставить не более одного автосохранения")]
		[GridCategory("Параметры индикатора")]
		public virtual bool IsAutoSave
		{
			get { return this._IsAutoSave; }

			set { this._IsAutoSave = value; }
		}

		[Gui.Design.DisplayName("Перезаписывать историю")]
		[Description("Перезаписывать историю независимо от того является ли она последняя.(Увелечивает нагрузку на систему)")]
		[GridCategory("Параметры индикатора")]
		public virtual bool IsOverride
		{
			get { return this._IsOverride; }

			set { this._IsOverride = value; }
		}

		[Gui.Design.DisplayName("SMSString")]
		[Description("Строка для отправки смс с сайта")]
		[GridCategory("Параметры индикатора")]
		public virtual string SMSString
		{
			get { return this._SMSString; }

			set { this._SMSString = value; }
		}

		[Gui.Design.DisplayName("EmailTo получатель")]
		[Description("Email получатель")]
		[GridCategory("Параметры индикатора")]
		public virtual string EmailTo
		{
			get { return this._EmailTo; }

			set { this._EmailTo = value; }
		}

		[Gui.Design.DisplayName("EmailTo отправитель")]
		[Description("Email отправитель")]
		[GridCategory("Параметры индикатора")]
		public virtual string EmailFrom
		{
			get { return this._EmailFrom; }

			set { this._EmailFrom = value; }
		}
		[Gui.Design.DisplayName("MaxSMS")]
		[Description("Максимаьлное кол-во отправляемых СМС")]
		[GridCategory("Параметры индикатора")]

		public virtual int MaxSMS
		{
			get { return this._MaxSMS; }

			set { this._MaxSMS = Math.Max(0, value); }
		}

		[Gui.Design.DisplayName("MaxMessages")]
		[Description("Максимаьлное кол-во отправляемых сообщений на почту")]
		[GridCategory("Параметры индикатора")]

		public virtual int MaxMessages
		{
			get { return this._MaxMessages; }

			set { this._MaxMessages = Math.Max(0, value); }
		}

		[Gui.Design.DisplayName("Сумма за последние N баров")]
		[Description("Сумма за последние N баров")]
		[GridCategory("Параметры индикатора")]
		public virtual int SummBarsAgoAll
		{
			get { return this._SummBarsAgoAll; }

			// At least 1 bar, and the value is sent to the core as setter 42.
			set { this._SummBarsAgoAll = Math.Max(1, value); }
		}

		#region Properties Parameters 25

		[Gui.Design.DisplayName("Вкл")]
		[Description("Вкл")]
		[GridCategory("i25")]
		public virtual bool IsUse25
		{
			get { return this._IsUse25; }

			set { this._IsUse25 = value; }
		}

		[Gui.Design.DisplayName("Минимальное число тиков")]
		[Description("Минимальное число тиков в трейде для отображения")]
		[GridCategory("i25")]
		public virtual int MinTicks25
		{
			get { return this._MinTicks25; }

			set { this._MinTicks25 = Math.Max(1, value); }
		}

		[Gui.Design.DisplayName("Минимальный Объем остатка")]
		[Description("Минимальный Объем остатка для отображения")]
		[GridCategory("i25")]
		public virtual double Volrem25
		{
			get { return this._Volrem25; }

			set { this._Volrem25 = Math.Max(1, value); }
		}

		[Gui.Design.DisplayName("Длинна линии")]
		[Description("Длинна линии")]
		[GridCategory("i25")]
		public virtual int LineWidth25
		{
			get { return this._LineWidth25; }

			set { this._LineWidth25 = Math.Max(1, value); }
		}
		[Gui.Design.DisplayName("Минимальный объем трейда для отображения надписей")]
		[Description("Минимальный объем надписей")]
		[GridCategory("i25")]
		public virtual int MinSizeWrite25
		{
			get { return this._MinSizeWrite25; }

			set { this._MinSizeWrite25 = Math.Max(1, value); }
		}
		[Gui.Design.DisplayName("Отправлять сообщение на телефон")]
		[Description("Отправлять сообщение на телефон")]

		[GridCategory("i25")]
		public virtual bool IsSendSMS25
		{
			get { return this._IsSendSMS25; }

			set { this._IsSendSMS25 = value; }
		}
		[Gui.Design.DisplayName("Отправлять сообщение на почту")]
		[Description("Отправлять сообщение на почту")]

		[GridCategory("i25")]
		public virtual bool IsCallMail25
		{
			get { return this._IsCallMail25; }

			set { this._IsCallMail25 = value; }
		}
		[Gui.Design.DisplayName("Оповещать звуком")]
		[Description("Оповещать звуком")]
		[GridCategory("i25")]
		public virtual bool IsCallSound25
		{
			get { return this._IsCallSound25; }

			set { this._IsCallSound25 = value; }
		}

		[Gui.Design.DisplayName("Звук оповешения Ask")]
		[Description("Звук оповешения Ask")]
		[GridCategory("i25")]
		public virtual string MailSoundAsk25
		{
			get { return this._MailSoundAsk25; }

			set { this._MailSoundAsk25 = value; }
		}

		[Gui.Design.DisplayName("Звук оповешения Bid")]
		[Description("Звук оповешения Bid")]
		[GridCategory("i25")]
		public virtual string MailSoundBid25
		{
			get { return this._MailSoundBid25; }

			set { this._MailSoundBid25 = value; }
		}
		#endregion Парам. 25

		#region Properties Parameters 26
		[Gui.Design.DisplayName("Вкл")]
		[Description("Вкл")]
		[GridCategory("i26")]
		public virtual bool IsUse26
		{
			get { return this._IsUse26; }

			set { this._IsUse26 = value; }
		}

		[Gui.Design.DisplayName("Минимальный объем трейда для отображения надписей")]
		[Description("Минимальный объем надписей")]
		[GridCategory("i26")]
		public virtual int MinSizeWrite26
		{
			get { return this._MinSizeWrite26; }

			set { this._MinSizeWrite26 = Math.Max(1, value); }
		}

		[Gui.Design.DisplayName("Минимальное число тиков")]
		[Description("Минимальное число тиков в трейде для отображения")]
		[GridCategory("i26")]
		public virtual int MinTicks26
		{
			get { return this._MinTicks26; }

			set { this._MinTicks26 = Math.Max(1, value); }
		}
		[Gui.Design.DisplayName("Минимаьлный объем")]
		[Description("Минимальный объем трейда для отображения")]
		[GridCategory("i26")]
		public virtual double VolTrade26
		{
			get { return this._VolTrade26; }

			set { this._VolTrade26 = Math.Max(1, value); }
		}

		[Gui.Design.DisplayName("Минимальный размер сноса")]
		[Description("Минимальный размер сноса для отображения")]
		[GridCategory("i26")]
		public virtual double SnosCount26
		{
			get { return this._SnosCount26; }

			set { this._SnosCount26 = Math.Max(1, value); }
		}


		[Gui.Design.DisplayName("Толщина линии")]
		[Description("Толщина линии")]
		[GridCategory("i26")]
		public virtual int LineDepth26
		{
			get { return this._LineDepth26; }

			set { this._LineDepth26 = Math.Max(1, value); }
		}
		[Gui.Design.DisplayName("Отправлять сообщение на телефон")]
		[Description("Отправлять сообщение на телефон")]

		[GridCategory("i26")]
		public virtual bool IsSendSMS26
		{
			get { return this._IsSendSMS26; }

			set { this._IsSendSMS26 = value; }
		}

		[Gui.Design.DisplayName("Отправлять сообщение на почту")]
		[Description("Отправлять сообщение на почту")]

		[GridCategory("i26")]
		public virtual bool IsCallMail26
		{
			get { return this._IsCallMail26; }

			set { this._IsCallMail26 = value; }
		}

		[Gui.Design.DisplayName("Оповещать звуком")]
		[Description("Оповещать звуком")]

		[GridCategory("i26")]
		public virtual bool IsCallSound26
		{
			get { return this._IsCallSound26; }

			set { this._IsCallSound26 = value; }
		}

		[Gui.Design.DisplayName("Звук оповешения Ask")]
		[Description("Звук оповешения Ask")]

		[GridCategory("i26")]
		public virtual string MailSoundAsk26
		{
			get { return this._MailSoundAsk26; }

			set { this._MailSoundAsk26 = value; }
		}
		[Gui.Design.DisplayName("Звук оповешения Bid")]
		[Description("Звук оповешения Bid")]

		[GridCategory("i26")]
		public virtual string MailSoundBid26
		{
			get { return this._MailSoundBid26; }

			set { this._MailSoundBid26 = value; }
		}

		[Gui.Design.DisplayName("Цвет Ask")]
		[Description("Цвет Ask")]
		[GridCategory("i26")]
		[XmlIgnore()]

		public virtual Color ColorAsk26

		{
			get { return this._Ask26; }

			set { this._Ask26 = value; }
		}

		/// <summary>
		/// Serialized twin of ColorAsk26. The Color itself is XmlIgnore, so the color is stored and
		/// restored through this string via SerializableColor.
		/// </summary>
		[Browsable(false)]

		public string ColorAskString26
		{
			get { return SerializableColor.ToString(this._Ask26); }

			set { this._Ask26 = SerializableColor.FromString(value); }
		}

		[Gui.Design.DisplayName("Цвет Bid")]
		[Description("Цвет Bid")]
		[GridCategory("i26")]
		[XmlIgnore()]
		public virtual Color ColorBid26
		{
			get { return this._Bid26; }

			set { this._Bid26 = value; }
		}
		[Browsable(false)]

		public string ColorBidString26
		{
			get { return SerializableColor.ToString(this._Bid26); }

			set { this._Bid26 = SerializableColor.FromString(value); }
		}

		#endregion
		#region Properties Parameters 27
		[Gui.Design.DisplayName("Вкл")]
		[Description("Вкл")]
		[GridCategory("i27")]
		public virtual bool IsUse27
		{
			get { return this._IsUse27; }

			set { this._IsUse27 = value; }
		}

		[Gui.Design.DisplayName("Минимальное число тиков")]
		[Description("Минимальное число тиков в трейде для отображения")]
		[GridCategory("i27")]
		public virtual int MinTicks27
		{
			get { return this._MinTicks27; }

			set { this._MinTicks27 = Math.Max(1, value); }
		}
		[Gui.Design.DisplayName("Минимальный объем")]
		[Description("Минимальный объем")]
		[GridCategory("i27")]
		public virtual double VolTrade127
		{
			get { return this._VolTrade127; }

			set { this._VolTrade127 = Math.Max(1, value); }
		}

		[Description("Размер в пикселях")]
		[Gui.Design.DisplayName("Размер в пикселях")]
		[GridCategory("i27")]
		public virtual int VolTradeSize127
		{
			get { return this._VolTradeSize127; }

			set { this._VolTradeSize127 = Math.Max(1, value); }
		}
		[GridCategory("i27")]
		[Description("Коэффициэнт умножения размера шаров")]
		[Gui.Design.DisplayName("Коэффициэнт умножения размера шаров самый малый умножается на коэф., если выставлен ноль умножения не происходит")]
		public virtual double KoefSize
		{
			get { return this._KoefSize; }

			// Not clamped. Zero makes every kind-27 size 0, so no circles are drawn, and a
			// negative value gives negative sizes that Plot raises to 1.
			set { this._KoefSize = value; }
		}

		[Gui.Design.DisplayName("Минимальный объем надписей")]
		[Description("Минимальный объем трейда для отображения надписей")]
		[GridCategory("i27")]
		public virtual int MinSizeWrite27
		{
			get { return this._MinSizeWrite27; }

			set { this._MinSizeWrite27 = Math.Max(1, value); }
		}
		[Gui.Design.DisplayName("Отправлять сообщение на телефон")]
		[Description("Отправлять сообщение на телефон")]

		[GridCategory("i27")]
		public virtual bool IsSendSMS27
		{
			get { return this._IsSendSMS27; }

			set { this._IsSendSMS27 = value; }
		}

		[Gui.Design.DisplayName("Отправлять сообщение на почту")]
		[Description("Отправлять сообщение на почту")]

		[GridCategory("i27")]
		public virtual bool IsCallMail27
		{
			get { return this._IsCallMail27; }

			set { this._IsCallMail27 = value; }
		}

		[Gui.Design.DisplayName("Оповещать звуком")]
		[Description("Оповещать звуком")]

		[GridCategory("i27")]
		public virtual bool IsCallSound27
		{
			get { return this._IsCallSound27; }

			set { this._IsCallSound27 = value; }
		}

		[Gui.Design.DisplayName("Звук оповешения Ask")]
		[Description("Звук оповешения Ask")]

		[GridCategory("i27")]
		public virtual string MailSoundAsk27
		{
			get { return this._MailSoundAsk27; }

			set { this._MailSoundAsk27 = value; }
		}
		[Gui.Design.DisplayName("Звук оповешения Bid")]
		[Description("Звук оповешения Bid")]

		[GridCategory("i27")]
		public virtual string MailSoundBid27
		{
			get { return this._MailSoundBid27; }

			set { this._MailSoundBid27 = value; }
		}
		#endregion

		#region Properties Parameters 28
		[Gui.Design.DisplayName("Вкл")]
		[Description("Вкл")]
		[GridCategory("i28")]
		public virtual bool IsUse28
		{
			get { return this._IsUse28; }

			set { this._IsUse28 = value; }
		}

		[Gui.Design.DisplayName("Использовать дополнение , если указать неиспользовать записи и загрузки с истории не будет")]
		[Description("Использовать дополнение")]
		[GridCategory("i28")]
		public virtual bool IsUseExt28
		{
			get { return this._IsUseExt28; }

			set { this._IsUseExt28 = value; }
		}

		[Gui.Design.DisplayName("Минимальный объем для отображения объема")]
		[Description("Минимальный объем для отображения объема , выше данного значения вместо фигуры квадрат будут отображаться цифры объема")]
		[GridCategory("i28")]
		public virtual int VolWriteTrade28
		{
			get { return this._VolWriteTrade28; }

			// Kind-28 volume thresholds have a floor of 20. Plot compares them in the order
			// VolTrade28, P1, P2, P3, P4, and VolWriteTrade28 decides whether a number is drawn
			// instead of a square.
			set { this._VolWriteTrade28 = Math.Max(20, value); }
		}

		[Gui.Design.DisplayName("Минимальный объем")]
		[Description("Минимальный объем , меньше данного значения объемы отображаться не будут")]
		[GridCategory("i28")]
		public virtual int VolTrade28
		{
			get { return this._VolTrade28; }

			set { this._VolTrade28 = Math.Max(20, value); }
		}
		[Gui.Design.DisplayName("P1")]
		[Description("1 объем для отображения между  Минимальный объем и Р1")]
		[GridCategory("i28")]
		public virtual int VolTrade128
		{
			get { return this._VolTrade128; }

			set { this._VolTrade128 = Math.Max(20, value); }
		}
		[Gui.Design.DisplayName("P2")]
		[Description("2 объем для отображения между Р1 и Р2")]
		[GridCategory("i28")]
		public virtual int VolTrade228
		{
			get { return this._VolTrade228; }

			set { this._VolTrade228 = Math.Max(20, value); }
		}
		[Gui.Design.DisplayName("P3")]
		[Description("3 объем для отображения между Р2 и Р3")]
		[GridCategory("i28")]
		public virtual int VolTrade328
		{
			get { return this._VolTrade328; }

			set { this._VolTrade328 = Math.Max(20, value); }
		}

		[Gui.Design.DisplayName("P4")]
		[Description("4 объем для отображения выше Р4 но мешьше Минимального объема для отображения объема")]
		[GridCategory("i28")]
		public virtual int VolTrade428
		{
			get { return this._VolTrade428; }

			set { this._VolTrade428 = Math.Max(20, value); }
		}

		[Gui.Design.DisplayName("Размер  для отображения в пикселях P4")]
		[Description("Размер  для отображения в пикселях P4 , по умолчанию 5 пикселей")]
		[GridCategory("i28")]
		public virtual int VolSize428
		{
			get { return this._VolSize428; }

			// Not clamped. Plot uses it as the square size for volumes above VolTrade428, and 0
			// draws nothing.
			set { this._VolSize428 = value; }

		}
		#endregion
		#endregion

		#region Method WText

		/// <summary>
		/// Callback handed to the core through setter 16 so that core messages reach the output
		/// window.
		/// </summary>
		private void WText(string s)
		{
			Print(s);
		}
		#endregion
	}
}
