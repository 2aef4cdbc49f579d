// Stand-in for the rest of the trading platform that the indicator uses: plots and strokes, brush serialization
// and conversion (NinjaTrader.Gui), the chart (NinjaTrader.Gui.Chart), the log level, the resource type of the
// Display attributes, the bars' session flag and the global renderer factories.
using System;
using System.Globalization;
using NinjaTrader.NinjaScript;
using Brush = System.Windows.Media.Brush;

namespace NinjaTrader.Gui
{
	public enum DashStyleHelper
	{
		Solid,
		DashDot
	}

	public class Stroke
	{
		public Stroke(Brush brush, DashStyleHelper dashStyleHelper, float width)
		{
			Brush = brush;
			DashStyleHelper = dashStyleHelper;
			Width = width;
		}

		public Brush Brush { get; set; }
		public DashStyleHelper DashStyleHelper { get; set; }
		public float Width { get; set; }
	}

	public class Plot : Stroke
	{
		public Plot(Stroke stroke, PlotStyle plotStyle, string name) : base(stroke.Brush, stroke.DashStyleHelper, stroke.Width)
		{
			PlotStyle = plotStyle;
			Name = name;
		}

		public PlotStyle PlotStyle { get; set; }
		public string Name { get; set; }
	}

	[AttributeUsage(AttributeTargets.Property)]
	public class PropertyEditorAttribute : Attribute
	{
		public PropertyEditorAttribute(string editor)
		{
		}

		public string Filter { get; set; }
	}

	/// <summary>
	/// A brush is saved as its colour, "#AARRGGBB".
	/// </summary>
	public static class Serialize
	{
		public static string BrushToString(Brush brush)
		{
			return brush.ToString();
		}

		public static Brush StringToBrush(string value)
		{
			return new Brush(uint.Parse(value.TrimStart('#'), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
		}
	}

	public static class DxExtensions
	{
		/// <summary>
		/// A renderer brush of the same colour and opacity.
		/// </summary>
		public static SharpDX.Direct2D1.Brush ToDxBrush(this Brush brush, SharpDX.Direct2D1.RenderTarget renderTarget)
		{
			return new SharpDX.Direct2D1.Brush { Color = brush.Color, Opacity = (float)brush.Opacity };
		}
	}
}

namespace NinjaTrader.Gui.Chart
{
	public enum ScaleJustification
	{
		Right
	}

	public class ChartControlProperties
	{
		public int BarMarginRight { get; set; }
	}

	public class ChartControl
	{
		public ChartControlProperties Properties { get; } = new ChartControlProperties();

		public double BarWidth { get; set; }

		/// <summary>
		/// The screen's presentation source; this chart has none, so it draws at 96 dpi.
		/// </summary>
		public object PresentationSource { get; }

		/// <summary>
		/// Each bar takes two bar widths, counted from the first bar shown.
		/// </summary>
		public int GetXByBarIndex(ChartBars chartBars, int barIndex)
		{
			return (int)((barIndex - chartBars.FromIndex) * BarWidth * 2);
		}
	}

	public class ChartBars
	{
		public int FromIndex { get; set; }
		public int ToIndex { get; set; }
	}

	public class ChartPanel
	{
		public int X { get; set; }
		public int Y { get; set; }
		public int W { get; set; }
		public int H { get; set; }
	}

	/// <summary>
	/// The price scale: maxValue at the top (y 0), minValue at the bottom (y height).
	/// </summary>
	public class ChartScale
	{
		private readonly double minValue;
		private readonly double maxValue;
		private readonly int height;

		public ChartScale(double minValue, double maxValue, int height)
		{
			this.minValue = minValue;
			this.maxValue = maxValue;
			this.height = height;
		}

		public int GetYByValue(double value)
		{
			return (int)Math.Round(height * (maxValue - value) / (maxValue - minValue));
		}
	}

	public static class ChartExtensions
	{
		/// <summary>
		/// Device-independent units to pixels; one pixel per unit at 96 dpi.
		/// </summary>
		public static int ConvertToHorizontalPixels(this double value, object presentationSource)
		{
			return (int)Math.Round(value);
		}
	}
}

namespace NinjaTrader.Cbi
{
	public enum LogLevel
	{
		Error
	}
}

namespace NinjaTrader.Custom
{
	/// <summary>
	/// The resource type named by the Display attributes; the names are shown as written.
	/// </summary>
	public class Resource
	{
	}
}

namespace NinjaTrader.Data
{
	public class Bars
	{
		public bool IsFirstBarOfSession { get; set; }
	}
}

namespace NinjaTrader.Core
{
	public static class Globals
	{
		public static readonly SharpDX.DirectWrite.Factory DirectWriteFactory = new SharpDX.DirectWrite.Factory();
		public static readonly SharpDX.Direct2D1.Factory D2DFactory = new SharpDX.Direct2D1.Factory();
	}
}
