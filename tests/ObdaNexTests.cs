/*
 * Runs ObdaNex under the stub host and checks its results: Start walks the states up to
 * Historical, Bar and Closes feed one-minute bars, Render draws once on a fixed chart and returns
 * the recorded calls, and PlotBrush reads a plot's brush on the current bar. Each test builds its
 * own indicator and sets any settings before Start, between the constructor's SetDefaults and
 * Configure. The tests cover the three plots and their colours, the session restart, the
 * transition clouds, the four signal markers, the trend bar, the displaced region, the alert
 * rings, the chart margin and an XML round trip.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Media;
using System.Xml.Serialization;
using NinjaTrader.Gui;
using NinjaTrader.Gui.Chart;
using NinjaTrader.NinjaScript;
using NinjaTrader.NinjaScript.Indicators.OBVIVAN;
using SharpDX.Direct2D1;
using Xunit;
using Brush = System.Windows.Media.Brush;

namespace ObdaNexTests
{
	/// <summary>
	/// Each test plays the host as the example does: settings after SetDefaults, then Configure, DataLoaded, the
	/// bars, and where needed the ticks and a render.
	/// </summary>
	public class ObdaNexTests
	{
		private static readonly DateTime Open = new DateTime(2026, 3, 2, 9, 30, 0);

		private static ObdaNex Start(ObdaNex indicator)
		{
			indicator.State = State.Configure;
			indicator.State = State.DataLoaded;
			indicator.State = State.Historical;
			return indicator;
		}

		/// <summary>
		/// One bar a minute on the first day, or on the day after when nextDay is set.
		/// </summary>
		private static void Bar(ObdaNex indicator, double high, double low, double close, double volume, bool nextDay = false)
		{
			// CurrentBar starts at -1, so the first bar falls exactly on Open and each later one a
			// minute on; nextDay moves it a day ahead, which makes its date differ from the bar
			// before and starts a session.
			indicator.AddBar(Open.AddMinutes(indicator.CurrentBar + 1).AddDays(nextDay ? 1 : 0), high, low, close, volume);
		}

		private static void Closes(ObdaNex indicator, double close, int count)
		{
			// Each bar spans one point above and below its close, with a volume of 100.
			for (int i = 0; i < count; i++)
				Bar(indicator, close + 1, close - 1, close, 100);
		}

		private static RenderCall[] Render(ObdaNex indicator)
		{
			// Bars are 5 px wide, so 10 px apart; the scale maps 80..120 onto 400 px, e.g. a price
			// of 100 lands at y 400 × (120 − 100) / 40 = 200.
			indicator.ChartControl = new ChartControl { BarWidth = 5 };
			indicator.ChartBars = new ChartBars { FromIndex = 0, ToIndex = indicator.CurrentBar };
			indicator.ChartPanel = new ChartPanel { W = 1000, H = 400 };
			// A fresh target per render keeps only the calls of this render.
			indicator.RenderTarget = new RenderTarget();
			indicator.Render(new ChartScale(80, 120, 400));
			return indicator.RenderTarget.Calls.ToArray();
		}

		private static Brush PlotBrush(ObdaNex indicator, int plot)
		{
			return indicator.PlotBrushes[plot][0] ?? indicator.Plots[plot].Brush;
		}

		[Fact]
		public void SetDefaultsGivesThePlotsAndConfigureCopiesTheUsersPlotSettings()
		{
			ObdaNex indicator = new ObdaNex();
			// The order fixes the plot indexes 0, 1 and 2 used by PlotBrush.
			Assert.Equal(new[] { "MainLine", "LeapLine", "InstitutionLine" }, indicator.Plots.Select(p => p.Name));
			Assert.Equal(Calculate.OnPriceChange, indicator.Calculate);
			Assert.Equal(26, indicator.nPlotsRegionDisplacement);
			Assert.Same(Brushes.Blue, indicator.Plots[1].Brush);

			indicator.PreviousDayCloseColor = Brushes.Yellow;
			indicator.PreviousDayCloseLineWidth = 0;
			indicator.State = State.Configure;

			// After Configure the test expects a width of 1 from the line width of 0, and
			// PreviousDayCloseColor on the first two plots.
			Assert.Equal(1, indicator.Plots[0].Width);
			Assert.Same(Brushes.Yellow, indicator.Plots[0].Brush);
			Assert.Same(Brushes.Yellow, indicator.Plots[1].Brush);
			Assert.Equal(DashStyleHelper.DashDot, indicator.Plots[2].DashStyleHelper);
		}

		[Fact]
		public void MainLineIsTheVolumeWeightedTypicalPriceAndColoursByDirection()
		{
			ObdaNex indicator = Start(new ObdaNex());
			Bar(indicator, 10, 8, 9, 100);
			Bar(indicator, 12, 10, 11, 300);
			// Typical prices are (10+8+9)/3 = 9 and (12+10+11)/3 = 11, so (9 × 100 + 11 × 300) /
			// 400 = 10.5.
			Assert.Equal(10.5, indicator.MainLine[0], 9);

			Bar(indicator, 14, 12, 13, 100);
			// A typical price of 13 lifts the line; the next bar at 7 with volume 400 gives 8300 /
			// 900 ≈ 9.22, a fall.
			Assert.Same(indicator.PreviousDayCloseColor, PlotBrush(indicator, 0));
			Bar(indicator, 8, 6, 7, 400);
			Assert.Same(indicator.VWAPDownTrendColor, PlotBrush(indicator, 0));

			// In real time a bar's later ticks count as they would in the whole bar (13, 11, 13, 300).
			indicator.State = State.Realtime;
			// The first tick opens a new minute at 11; the second, 30 s into that minute, lifts it
			// to high 13, close 13 and volume 300, so (8300 + 37/3 × 300) / 1200 = 10.
			indicator.AddTick(indicator.Time[0].AddMinutes(1), 11, 100);
			indicator.AddTick(indicator.Time[0].AddSeconds(30), 13, 200);
			Assert.Equal(10, indicator.MainLine[0], 9);
			// The EMAs are updated before OnBarUpdate, so the plots match them even on ticks.
			Assert.Equal(indicator.EMA(200)[0], indicator.LeapLine[0], 9);
			Assert.Equal(indicator.EMA(800)[0], indicator.InstitutionLine[0], 9);
		}

		[Fact]
		public void MainLineStartsAgainAtANewSession()
		{
			ObdaNex indicator = Start(new ObdaNex());
			Bar(indicator, 10, 8, 9, 100);
			Bar(indicator, 22, 20, 21, 50, nextDay: true);
			// Only the new day's bar counts: a typical price of (22+20+21)/3 = 21.
			Assert.Equal(21, indicator.MainLine[0], 9);
		}

		[Fact]
		public void LeapLineIsTheEma200OfTheCloseAndColoursByDirection()
		{
			ObdaNex indicator = Start(new ObdaNex());
			double k = 2d / 201;
			// The first EMA value is the first close, so the second is 110k + 100(1 − k) = 100 +
			// 10k.
			double ema = 100 + (110 - 100) * k;
			Closes(indicator, 100, 1);
			Closes(indicator, 110, 1);
			Assert.Equal(ema, indicator.LeapLine[0], 9);

			Closes(indicator, 90, 1);
			Assert.Equal(ema + (90 - ema) * k, indicator.LeapLine[0], 9);
			// A close of 90 pulls the EMA down and 120 lifts it back up.
			Assert.Same(indicator.LeapLineDownTrendColor, PlotBrush(indicator, 1));
			Closes(indicator, 120, 1);
			Assert.Same(indicator.LeapLineUpColor, PlotBrush(indicator, 1));
		}

		[Fact]
		public void InstitutionLineShowsAShallowFallOfTheEma800AndIsHiddenUnlessShown()
		{
			ObdaNex indicator = new ObdaNex();
			indicator.DisplayInstitutionLine = true;
			Start(indicator);
			Closes(indicator, 100, 13);
			Closes(indicator, 99, 1);
			// Thirteen flat closes, then 99, make the 800 EMA dip slightly; 100.5 then lifts it.
			Assert.Equal(indicator.EMA(800)[0], indicator.InstitutionLine[0]);
			Assert.Same(indicator.InstitutionWeakeningColor, PlotBrush(indicator, 2));
			Closes(indicator, 100.5, 1);
			Assert.Same(indicator.InstitutionStrengthiningColor, PlotBrush(indicator, 2));

			ObdaNex hidden = Start(new ObdaNex());
			Closes(hidden, 100, 13);
			Closes(hidden, 99, 1);
			// Without DisplayInstitutionLine the same fall is expected in Transparent.
			Assert.Same(Brushes.Transparent, PlotBrush(hidden, 2));
		}

		/// <summary>
		/// MainLine starts above LeapLine and rises, the next session's MainLine starts below
		/// LeapLine, and then a candle sits between the two.
		/// </summary>
		private static ObdaNex Cloud(ObdaNex indicator)
		{
			Start(indicator);
			for (int i = 0; i < 3; i++)
				Bar(indicator, 102, 99, 100, 100);
			// Typical prices run 100.33 three times and then 104; the next day starts at 90, and a
			// volume of 1 keeps MainLine near 90 at 94.
			Bar(indicator, 105, 103, 104, 100);
			Bar(indicator, 91, 89, 90, 100, nextDay: true);
			Bar(indicator, 95, 93, 94, 1, nextDay: true);
			return indicator;
		}

		[Fact]
		public void TransitionCloudsStartAgainAtEachCrossAndTakeTheWarningColourInTheCloud()
		{
			ObdaNex indicator = Cloud(new ObdaNex());
			var clouds = indicator.DrawObjects.Values.Where(d => d.Kind == "Region").ToArray();

			// Tags number the clouds in the order they are drawn.
			Assert.Equal(new[] { "TransitionCloud0", "TransitionCloud1", "TransitionCloud2" }, clouds.Select(c => c.Tag));
			Assert.Same(indicator.LeapLineUpTrendCloudWarningColor, clouds[0].AreaBrush);
			Assert.Equal(indicator.Time.GetValueAt(4), clouds[1].StartTime);
			Assert.Equal(indicator.Time.GetValueAt(4), clouds[2].StartTime);
			Assert.Equal(indicator.Time.GetValueAt(5), clouds[2].EndTime);
			Assert.Same(indicator.LeapLineDownCloudWarningColor, clouds[2].AreaBrush);
			Assert.Same(indicator.MainLine, clouds[2].Series1);
			Assert.Equal(15, clouds[2].AreaOpacity);
		}

		/// <summary>
		/// A slow decline puts each faster EMA below the slower; a jump makes them cross above, and a drop below.
		/// </summary>
		private static ObdaNex Signals(ObdaNex indicator)
		{
			Start(indicator);
			for (int i = 0; i < 13; i++)
				Closes(indicator, 100 - 0.1 * i, 1);
			Closes(indicator, 110, 1);
			Closes(indicator, 80, 1);
			return indicator;
		}

		[Fact]
		public void EmaCrossesDrawTheFourSignals()
		{
			ObdaNex indicator = Signals(new ObdaNex());

			Assert.Equal(new[] { "2Up13:Dot", "1Up13:TriangleUp", "3Up13:Square", "4Up13:ArrowUp",
				"2Down14:Dot", "1Down14:TriangleDown", "3Down14:Square", "4Down14:ArrowDown" },
				indicator.DrawObjects.Values.Where(d => d.Kind != "Region").Select(d => d.Tag + ":" + d.Kind));
			// Bar 13's low is 109, and two ticks of 0.25 below it give 108.5.
			Assert.Equal(109 - 2 * indicator.TickSize, indicator.DrawObjects["2Up13"].Y);
			Assert.Same(Brushes.Red, indicator.DrawObjects["4Down14"].Brush);
		}

		[Fact]
		public void ASignalSwitchedOffDrawsNothing()
		{
			ObdaNex indicator = new ObdaNex();
			indicator.DisplaySignalTwo = false;
			Signals(indicator);

			Assert.DoesNotContain(indicator.DrawObjects.Values, d => d.Kind == "Dot");
			// Switching one signal off leaves the others drawn.
			Assert.Contains("1Up13", indicator.DrawObjects.Keys);
		}

		[Fact]
		public void TrendBarFillsEightCellsByTheEmaConditionsWithOutlinesAndLabels()
		{
			ObdaNex indicator = Start(new ObdaNex());
			Closes(indicator, 100, 13);
			Closes(indicator, 110, 10);
			Closes(indicator, 90, 5);
			// Only the 13 EMA rose, and it is the only one below the next slower.
			Closes(indicator, 100, 1);
			RenderCall[] calls = Render(indicator);

			uint bull = Brushes.Green.Color, bear = Brushes.Red.Color;
			// The eight cell fills are expected in this order of colours.
			Assert.Equal(new[] { bear, bull, bull, bear, bull, bear, bull, bear },
				calls.Where(c => c.Kind == "FillRectangle").Select(c => c.Brush.Color));
			Assert.Equal(8, calls.Count(c => c.Kind == "DrawRectangle" && c.Brush.Color == Brushes.Orange.Color));
			Assert.Equal(new[] { "1", "2", "3", "4" }, calls.Where(c => c.Kind == "DrawText").Select(c => c.Text));

			indicator.DisplayTrendBar = false;
			// With the trend bar off, only the region's figures remain.
			Assert.DoesNotContain(Render(indicator), c => c.Kind != "FillGeometry");
		}

		[Fact]
		public void DisplacedRegionIsFilledInTheRegionColoursShiftedRightAndSplitWhereTheLinesCross()
		{
			ObdaNex indicator = Cloud(new ObdaNex());
			indicator.nPlotsRegionDisplacement = 0;
			RenderCall[] unshifted = Render(indicator).Where(c => c.Kind == "FillGeometry").ToArray();
			indicator.nPlotsRegionDisplacement = 3;
			RenderCall[] figures = Render(indicator).Where(c => c.Kind == "FillGeometry").ToArray();

			Assert.Equal(new[] { Brushes.Green.Color, Brushes.Red.Color }, figures.Select(f => f.Brush.Color));
			Assert.All(figures, f => Assert.Equal(0.4f, f.Brush.Opacity, 6));
			// A displacement of 3 shifts every point right by 3 bars × 2 × 5 px = 30 px.
			Assert.Equal(unshifted.SelectMany(f => f.Points).Select(p => p.X + 3 * 2 * 5), figures.SelectMany(f => f.Points).Select(p => p.X));
		}

		[Fact]
		public void AlertRingsUpToTheRepeatCountNearMainLineAndAgainAfterMovingAway()
		{
			ObdaNex indicator = new ObdaNex();
			indicator.PlayAlert = true;
			indicator.NumberOfRings = 2;
			indicator.sBuyReEntrySoundFile = "alert.wav";
			ObdaNex silent = new ObdaNex();
			foreach (ObdaNex each in new[] { indicator, silent })
			{
				Start(each);
				Closes(each, 100, 3);
				each.State = State.Realtime;
				DateTime minute = each.Time[0];
				// All six ticks fall in the last bar's minute and each differs from the one
				// before, so every tick runs OnBarUpdate; with MainLine at 100, three near ticks
				// ring only twice, 110 moves away, and two more near ticks ring again, four in
				// all.
				foreach (double price in new[] { 100.5, 100.25, 100.5, 110, 100.5, 100.25 })
				{
					minute = minute.AddSeconds(5);
					each.AddTick(minute, price, 1);
					if (price == 110)
						Assert.Equal(each == silent ? 0 : 2, each.SoundsPlayed.Count);
				}
			}

			Assert.Equal(Enumerable.Repeat("alert.wav", 4), indicator.SoundsPlayed);
			Assert.Empty(silent.SoundsPlayed);
		}

		[Fact]
		public void AdjustChartMarginsWidensTheRightMarginAndPutsTheUsersBack()
		{
			ObdaNex indicator = new ObdaNex();
			indicator.bAdjustBarMargins = true;
			indicator.ChartControl = new ChartControl { BarWidth = 5 };
			indicator.ChartControl.Properties.BarMarginRight = 10;
			Start(indicator);
			// The test expects 280 px while running, with the user's 10 kept for Terminated.
			Assert.Equal(280, indicator.ChartControl.Properties.BarMarginRight);

			indicator.State = State.Terminated;
			Assert.Equal(10, indicator.ChartControl.Properties.BarMarginRight);
		}

		[Fact]
		public void SettingsSaveAndRestoreWithXmlSerializer()
		{
			ObdaNex indicator = new ObdaNex();
			indicator.nRegionColorOpacity = 60;
			indicator.RegionColorUp = Brushes.Blue;
			indicator.PreviousDayCloseColor = Brushes.Yellow;
			indicator.NumberOfRings = 3;
			indicator.MainLinePlotStyle = PlotStyle.Line;
			XmlSerializer serializer = new XmlSerializer(typeof(ObdaNex));
			StringWriter saved = new StringWriter();
			serializer.Serialize(saved, indicator);

			// Deserialize builds a new instance, so SetDefaults runs before the saved values are
			// set.
			ObdaNex restored = (ObdaNex)serializer.Deserialize(new StringReader(saved.ToString()));

			Assert.Equal(Brushes.Blue.Color, restored.RegionColorUp.Color);
			// The saved opacity of 60 is expected back on the restored brush as 0.6.
			Assert.Equal(0.6, restored.RegionColorUp.Opacity, 9);
			Assert.Equal(Brushes.Yellow.Color, restored.PreviousDayCloseColor.Color);
			Assert.Equal(3, restored.NumberOfRings);
			Assert.Equal(PlotStyle.Line, restored.MainLinePlotStyle);
		}
	}
}
