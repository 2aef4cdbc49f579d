// The start: plays the host for ObdaNex on a bars file, an optional ticks file and Name=Value settings, and prints
// what the indicator does. See README.md.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using NinjaTrader.Gui.Chart;
using NinjaTrader.NinjaScript;
using NinjaTrader.NinjaScript.DrawingTools;
using NinjaTrader.NinjaScript.Indicators.OBVIVAN;
using SharpDX.Direct2D1;

internal static class Program
{
	private static int Main(string[] args)
	{
		if (args.Length == 0)
		{
			Console.Error.WriteLine("usage: dotnet run --project example -- bars.csv [ticks.csv] [Name=Value ...]");
			return 2;
		}
		// The second argument names a ticks file only when it holds no '='; otherwise it is
		// already a setting, so "bars.csv Period=5" leaves ticksFile null and the settings start
		// at args[1].
		string ticksFile = args.Length > 1 && !args[1].Contains('=') ? args[1] : null;

		// SetDefaults runs as the indicator is made; the settings follow, as the indicator's dialog sets them.
		ObdaNex indicator = new ObdaNex();
		// Settings are skipped past the bars file, and past the ticks file when there is one.
		foreach (string setting in args.Skip(ticksFile == null ? 1 : 2))
		{
			// The count of 2 keeps any further '=' inside the value.
			string[] pair = setting.Split('=', 2);
			// GetProperty matches the exact, case-sensitive public property name; an unknown name
			// stops the run with an ArgumentException.
			PropertyInfo property = typeof(ObdaNex).GetProperty(pair[0]) ?? throw new ArgumentException("No setting " + pair[0]);
			// Enums are parsed by member name; every other type goes through Convert.ChangeType
			// with the invariant culture, so "0.5" reads the same on any machine locale.
			property.SetValue(indicator, property.PropertyType.IsEnum ? Enum.Parse(property.PropertyType, pair[1])
				: Convert.ChangeType(pair[1], property.PropertyType, CultureInfo.InvariantCulture));
		}

		// A chart with 5 px bars and the user's own right margin.
		indicator.ChartControl = new ChartControl { BarWidth = 5 };
		// The margin is set before Configure, so the three printed values show it before, while
		// and after the indicator runs.
		indicator.ChartControl.Properties.BarMarginRight = 8;
		Console.WriteLine("Right margin before: " + indicator.ChartControl.Properties.BarMarginRight + " px");
		indicator.State = State.Configure;
		indicator.State = State.DataLoaded;
		Console.WriteLine("Right margin while running: " + indicator.ChartControl.Properties.BarMarginRight + " px");

		// Bar rows are read as time, an unused second column, high, low, close and volume.
		indicator.State = State.Historical;
		foreach (string[] row in Rows(args[0]))
		{
			indicator.AddBar(DateTime.Parse(row[0], CultureInfo.InvariantCulture), Number(row[2]), Number(row[3]), Number(row[4]), Number(row[5]));
			PrintBar(indicator);
		}
		// Realtime is entered even without a ticks file, so Terminated always follows the same
		// state order.
		indicator.State = State.Realtime;
		if (ticksFile != null)
		{
			foreach (string[] row in Rows(ticksFile))
			{
				// Tick rows are time, price and volume; a tick in a later minute opens a new bar,
				// and the line is printed after every tick even when OnBarUpdate did not run.
				indicator.AddTick(DateTime.Parse(row[0], CultureInfo.InvariantCulture), Number(row[1]), Number(row[2]));
				PrintBar(indicator);
			}
		}

		// DrawObjects is keyed by tag, so an object drawn again with the same tag prints only in
		// its last form.
		foreach (DrawingTool tool in indicator.DrawObjects.Values)
		{
			Console.WriteLine(tool.Kind == "Region"
				? string.Format(CultureInfo.InvariantCulture, "Draw Region {0} {1:yyyy-MM-dd HH:mm} to {2:HH:mm} area {3} opacity {4}",
					tool.Tag, tool.StartTime, tool.EndTime, tool.AreaBrush, tool.AreaOpacity)
				: string.Format(CultureInfo.InvariantCulture, "Draw {0} {1} at {2:yyyy-MM-dd HH:mm} y {3:0.00} {4}",
					tool.Kind, tool.Tag, tool.StartTime, tool.Y, tool.Brush));
		}

		// One render of every bar, on a panel and a price scale that fit the data and the displaced region.
		int bars = indicator.CurrentBar + 1;
		// The price scale spans the lowest low and highest high of all bars.
		double low = Enumerable.Range(0, bars).Min(i => indicator.Low.GetValueAt(i));
		double high = Enumerable.Range(0, bars).Max(i => indicator.High.GetValueAt(i));
		indicator.ChartBars = new ChartBars { FromIndex = 0, ToIndex = indicator.CurrentBar };
		// Each bar takes two bar widths, and the displaced region needs room to its right; e.g. 30
		// bars, a displacement of 3 and width 5 give 33 × 2 × 5 = 330 px.
		indicator.ChartPanel = new ChartPanel { W = (int)((bars + indicator.nPlotsRegionDisplacement) * 2 * indicator.ChartControl.BarWidth), H = 400 };
		// Assigning the target runs OnRenderTargetChanged before the render that uses it.
		indicator.RenderTarget = new RenderTarget();
		indicator.Render(new ChartScale(low, high, indicator.ChartPanel.H));
		foreach (RenderCall call in indicator.RenderTarget.Calls)
		{
			// FillGeometry calls carry points; the others carry a rectangle and, for DrawText, the
			// text.
			string shape = call.Points != null
				? "points " + string.Join(" ", call.Points.Select(p => string.Format(CultureInfo.InvariantCulture, "({0:0.#},{1:0.#})", p.X, p.Y)))
				: string.Format(CultureInfo.InvariantCulture, "{0}at ({1},{2}) size {3}x{4}",
					call.Text == null ? "" : "\"" + call.Text + "\" ", call.Rect.X, call.Rect.Y, call.Rect.Width, call.Rect.Height);
			Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "Render {0} #{1:X8} opacity {2:0.##} {3}",
				call.Kind, call.Brush.Color, call.Brush.Opacity, shape));
		}

		// Terminated comes last, so the final print shows the margin after the indicator has
		// finished with it.
		indicator.State = State.Terminated;
		Console.WriteLine("Right margin after removal: " + indicator.ChartControl.Properties.BarMarginRight + " px");
		return 0;
	}

	/// <summary>
	/// Prints a plot's brush for the current bar, or the plot's own brush when none was set for
	/// that bar, as an unset bar reads as null.
	/// </summary>
	private static void PrintBar(ObdaNex indicator)
	{
		string line = string.Format(CultureInfo.InvariantCulture, "Bar {0} {1:yyyy-MM-dd HH:mm} close {2:0.00}", indicator.CurrentBar,
			indicator.Time[0], indicator.Close[0]);
		for (int plot = 0; plot < indicator.Plots.Count; plot++)
		{
			line += string.Format(CultureInfo.InvariantCulture, " {0} {1:0.000} {2}", indicator.Plots[plot].Name, indicator.Values[plot][0],
				indicator.PlotBrushes[plot][0] ?? indicator.Plots[plot].Brush);
		}
		Console.WriteLine(line);
	}

	/// <summary>
	/// The rows of a CSV file, after its header.
	/// </summary>
	private static string[][] Rows(string path)
	{
		// Drops the header and blank lines and splits every line on each comma.
		return File.ReadLines(path).Skip(1).Where(l => l.Trim().Length > 0).Select(l => l.Split(',')).ToArray();
	}

	private static double Number(string text)
	{
		return double.Parse(text, CultureInfo.InvariantCulture);
	}
}
