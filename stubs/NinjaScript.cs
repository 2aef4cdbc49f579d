// Stand-in for the trading platform that loads the indicator (NinjaTrader.NinjaScript): the Indicator base class
// with its series, the platform's EMA and volume, the crosses, the drawing tools, and the host's part that runs
// the states, the historical bars, the realtime ticks and the render. Written from the indicator's calls.
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui;
using NinjaTrader.Gui.Chart;
using NinjaTrader.NinjaScript.DrawingTools;
using SharpDX.Direct2D1;
using Brush = System.Windows.Media.Brush;

namespace NinjaTrader.NinjaScript
{
	public enum State
	{
		SetDefaults,
		Configure,
		DataLoaded,
		Historical,
		Realtime,
		Terminated
	}

	public enum Calculate
	{
		OnPriceChange
	}

	public enum PlotStyle
	{
		Cross,
		Line
	}

	[AttributeUsage(AttributeTargets.Property)]
	public class NinjaScriptPropertyAttribute : Attribute
	{
	}

	public interface ISeries<T>
	{
		T this[int barsAgo] { get; }
	}

	/// <summary>
	/// One value per bar of its indicator: [0] is the current bar, [n] n bars back. A bar that was never set is
	/// not a valid data point and reads as the default value.
	/// </summary>
	public class Series<T> : ISeries<T>
	{
		protected readonly Indicators.Indicator owner;
		private readonly Dictionary<int, T> values = new Dictionary<int, T>();

		public Series(Indicators.Indicator owner)
		{
			this.owner = owner;
		}

		public T this[int barsAgo]
		{
			get { return GetValueAt(owner.CurrentBar - barsAgo); }
			set { values[owner.CurrentBar - barsAgo] = value; }
		}

		public bool IsValidDataPointAt(int index)
		{
			return values.ContainsKey(index);
		}

		public T GetValueAt(int index)
		{
			T value;
			values.TryGetValue(index, out value);
			return value;
		}
	}
}

namespace NinjaTrader.NinjaScript.Indicators
{
	/// <summary>
	/// The platform's EMA of the close: the first bar's close, then close × k + previous × (1 - k), k = 2 / (n + 1).
	/// </summary>
	public class EMA : Series<double>
	{
		private readonly double k;

		internal EMA(Indicator owner, int period) : base(owner)
		{
			k = 2d / (period + 1);
			for (int bar = 0; bar <= owner.CurrentBar; bar++)
				Update(bar);
		}

		internal void Update(int bar)
		{
			double close = owner.Close.GetValueAt(bar);
			this[owner.CurrentBar - bar] = bar == 0 ? close : close * k + GetValueAt(bar - 1) * (1 - k);
		}
	}

	public abstract class Indicator
	{
		private State state;
		private RenderTarget renderTarget;
		private readonly Dictionary<int, EMA> emas = new Dictionary<int, EMA>();
		private readonly Series<double> volume;
		private double lastPrice;

		protected Indicator()
		{
			CurrentBar = -1;
			TickSize = 0.25;
			Bars = new Bars();
			Time = new Series<DateTime>(this);
			High = new Series<double>(this);
			Low = new Series<double>(this);
			Close = new Series<double>(this);
			volume = new Series<double>(this);
			// The host gives every new instance its defaults before the user's settings.
			State = State.SetDefaults;
		}

		public string Description { get; set; }
		public string Name { get; set; }
		public Calculate Calculate { get; set; }
		public bool IsOverlay { get; set; }
		public bool DisplayInDataBox { get; set; }
		public bool DrawOnPricePanel { get; set; }
		public bool PaintPriceMarkers { get; set; }
		public ScaleJustification ScaleJustification { get; set; }
		public bool IsSuspendedWhileInactive { get; set; }

		/// <summary>
		/// Set by the host; each new state runs OnStateChange.
		/// </summary>
		[XmlIgnore]
		public State State
		{
			get { return state; }
			set
			{
				state = value;
				OnStateChange();
			}
		}

		[XmlIgnore]
		public List<Plot> Plots { get; } = new List<Plot>();
		[XmlIgnore]
		public List<Series<double>> Values { get; } = new List<Series<double>>();
		[XmlIgnore]
		public List<Series<Brush>> PlotBrushes { get; } = new List<Series<Brush>>();

		public Series<DateTime> Time { get; }
		public Series<double> High { get; }
		public Series<double> Low { get; }
		public Series<double> Close { get; }
		public Bars Bars { get; }
		[XmlIgnore]
		public int CurrentBar { get; private set; }
		[XmlIgnore]
		public bool IsFirstTickOfBar { get; private set; }

		[XmlIgnore]
		public double TickSize { get; set; }

		[XmlIgnore]
		public ChartControl ChartControl { get; set; }
		[XmlIgnore]
		public ChartBars ChartBars { get; set; }
		[XmlIgnore]
		public ChartPanel ChartPanel { get; set; }

		/// <summary>
		/// Set by the chart; the new target is handed to OnRenderTargetChanged.
		/// </summary>
		[XmlIgnore]
		public RenderTarget RenderTarget
		{
			get { return renderTarget; }
			set
			{
				renderTarget = value;
				OnRenderTargetChanged();
			}
		}

		/// <summary>
		/// The drawing objects by tag; drawing again with the same tag replaces the object.
		/// </summary>
		[XmlIgnore]
		public Dictionary<string, DrawingTool> DrawObjects { get; } = new Dictionary<string, DrawingTool>();

		/// <summary>
		/// The sound files played, in order.
		/// </summary>
		[XmlIgnore]
		public List<string> SoundsPlayed { get; } = new List<string>();

		protected virtual void OnStateChange()
		{
		}

		protected virtual void OnBarUpdate()
		{
		}

		protected virtual void OnRender(ChartControl chartControl, ChartScale chartScale)
		{
		}

		public virtual void OnRenderTargetChanged()
		{
		}

		protected void AddPlot(Stroke stroke, PlotStyle plotStyle, string name)
		{
			Plots.Add(new Plot(stroke, plotStyle, name));
			Values.Add(new Series<double>(this));
			PlotBrushes.Add(new Series<Brush>(this));
		}

		/// <summary>
		/// The same period gives the same instance, which already holds a value for every bar so far.
		/// </summary>
		public EMA EMA(int period)
		{
			EMA ema;
			if (!emas.TryGetValue(period, out ema))
			{
				ema = new EMA(this, period);
				emas.Add(period, ema);
			}
			return ema;
		}

		/// <summary>
		/// The volume of each bar.
		/// </summary>
		public Series<double> VOL()
		{
			return volume;
		}

		/// <summary>
		/// True when series1 was at or below series2 one bar back and is above it now, within the last lookBackPeriod
		/// bars.
		/// </summary>
		public bool CrossAbove(ISeries<double> series1, ISeries<double> series2, int lookBackPeriod)
		{
			for (int barsAgo = 0; barsAgo < lookBackPeriod; barsAgo++)
			{
				if (series1[barsAgo + 1] <= series2[barsAgo + 1] && series1[barsAgo] > series2[barsAgo])
					return true;
			}
			return false;
		}

		public bool CrossBelow(ISeries<double> series1, ISeries<double> series2, int lookBackPeriod)
		{
			return CrossAbove(series2, series1, lookBackPeriod);
		}

		/// <summary>
		/// Stands in for the sound device: the file is noted and printed, and nothing is played.
		/// </summary>
		public void PlaySound(string soundFile)
		{
			SoundsPlayed.Add(soundFile);
			Console.WriteLine("PlaySound " + soundFile);
		}

		public void Log(string message, LogLevel logLevel)
		{
			Console.WriteLine(logLevel + ": " + message);
		}

		#region Host

		/// <summary>
		/// The host's part: a closed historical bar becomes the current bar, and OnBarUpdate runs once on it. A bar
		/// whose date differs from the bar before starts a session.
		/// </summary>
		public void AddBar(DateTime time, double high, double low, double close, double volume)
		{
			CurrentBar++;
			Bars.IsFirstBarOfSession = CurrentBar == 0 || time.Date != Time[1].Date;
			Time[0] = time;
			High[0] = high;
			Low[0] = low;
			Close[0] = close;
			this.volume[0] = volume;
			lastPrice = close;
			IsFirstTickOfBar = true;
			Update();
		}

		/// <summary>
		/// The host's part on one-minute bars: a tick in a later minute opens a new bar; any other tick updates the
		/// current bar, and OnBarUpdate runs only when its price differs from the tick before (Calculate.OnPriceChange).
		/// </summary>
		public void AddTick(DateTime time, double price, double volume)
		{
			DateTime minute = time.AddTicks(-(time.Ticks % TimeSpan.TicksPerMinute));
			if (minute > Time[0])
			{
				AddBar(minute, price, price, price, volume);
				return;
			}
			High[0] = Math.Max(High[0], price);
			Low[0] = Math.Min(Low[0], price);
			Close[0] = price;
			this.volume[0] += volume;
			bool priceChanged = price != lastPrice;
			lastPrice = price;
			IsFirstTickOfBar = false;
			if (priceChanged)
				Update();
		}

		/// <summary>
		/// The chart's part: one render of the chart.
		/// </summary>
		public void Render(ChartScale chartScale)
		{
			OnRender(ChartControl, chartScale);
		}

		private void Update()
		{
			// The platform's indicators follow each bar and tick before OnBarUpdate reads them.
			foreach (EMA ema in emas.Values)
				ema.Update(CurrentBar);
			OnBarUpdate();
		}

		#endregion
	}
}

namespace NinjaTrader.NinjaScript.DrawingTools
{
	/// <summary>
	/// What a Draw method was given: a marker (Brush at Y on the bar at StartTime) or a region between two series
	/// from StartTime to EndTime (Brush is its outline).
	/// </summary>
	public class DrawingTool
	{
		public string Kind;
		public string Tag;
		public DateTime StartTime;
		public DateTime EndTime;
		public double Y;
		public ISeries<double> Series1;
		public ISeries<double> Series2;
		public Brush Brush;
		public Brush AreaBrush;
		public int AreaOpacity;
	}

	public static class Draw
	{
		public static DrawingTool Dot(Indicators.Indicator owner, string tag, bool isAutoScale, int barsAgo, double y, Brush brush)
		{
			return Marker("Dot", owner, tag, barsAgo, y, brush);
		}

		public static DrawingTool TriangleUp(Indicators.Indicator owner, string tag, bool isAutoScale, int barsAgo, double y, Brush brush)
		{
			return Marker("TriangleUp", owner, tag, barsAgo, y, brush);
		}

		public static DrawingTool TriangleDown(Indicators.Indicator owner, string tag, bool isAutoScale, int barsAgo, double y, Brush brush)
		{
			return Marker("TriangleDown", owner, tag, barsAgo, y, brush);
		}

		public static DrawingTool Square(Indicators.Indicator owner, string tag, bool isAutoScale, int barsAgo, double y, Brush brush)
		{
			return Marker("Square", owner, tag, barsAgo, y, brush);
		}

		public static DrawingTool ArrowUp(Indicators.Indicator owner, string tag, bool isAutoScale, int barsAgo, double y, Brush brush)
		{
			return Marker("ArrowUp", owner, tag, barsAgo, y, brush);
		}

		public static DrawingTool ArrowDown(Indicators.Indicator owner, string tag, bool isAutoScale, int barsAgo, double y, Brush brush)
		{
			return Marker("ArrowDown", owner, tag, barsAgo, y, brush);
		}

		public static DrawingTool Region(Indicators.Indicator owner, string tag, DateTime startTime, DateTime endTime, ISeries<double> series1,
			ISeries<double> series2, Brush outlineBrush, Brush areaBrush, int areaOpacity)
		{
			return Keep(owner, new DrawingTool { Kind = "Region", Tag = tag, StartTime = startTime, EndTime = endTime, Series1 = series1,
				Series2 = series2, Brush = outlineBrush, AreaBrush = areaBrush, AreaOpacity = areaOpacity });
		}

		private static DrawingTool Marker(string kind, Indicators.Indicator owner, string tag, int barsAgo, double y, Brush brush)
		{
			DateTime time = owner.Time[barsAgo];
			return Keep(owner, new DrawingTool { Kind = kind, Tag = tag, StartTime = time, EndTime = time, Y = y, Brush = brush });
		}

		private static DrawingTool Keep(Indicators.Indicator owner, DrawingTool drawingTool)
		{
			owner.DrawObjects[drawingTool.Tag] = drawingTool;
			return drawingTool;
		}
	}
}
