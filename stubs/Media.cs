// Stand-in for the WPF brush values that the host hands over (System.Windows.Media): a brush is only a colour
// and an opacity here; no WPF UI is written.
using System;

namespace System.Windows.Media
{
	public class Brush
	{
		private double opacity = 1;

		public Brush(uint color)
		{
			Color = color;
		}

		/// <summary>
		/// The colour as ARGB, e.g. 0xFF008000 for green.
		/// </summary>
		public uint Color { get; private set; }

		public bool IsFrozen { get; private set; }

		public double Opacity
		{
			get { return opacity; }
			set
			{
				// As in WPF, a frozen brush can no longer be changed.
				if (IsFrozen)
					throw new InvalidOperationException("Cannot set a property on a frozen Brush.");
				opacity = value;
			}
		}

		public void Freeze()
		{
			IsFrozen = true;
		}

		public Brush Clone()
		{
			return new Brush(Color) { opacity = opacity };
		}

		public override string ToString()
		{
			return "#" + Color.ToString("X8");
		}
	}

	public static class Brushes
	{
		public static readonly Brush Green			= Frozen(0xFF008000);
		public static readonly Brush Red			= Frozen(0xFFFF0000);
		public static readonly Brush Orange			= Frozen(0xFFFFA500);
		public static readonly Brush White			= Frozen(0xFFFFFFFF);
		public static readonly Brush Blue			= Frozen(0xFF0000FF);
		public static readonly Brush DeepPink		= Frozen(0xFFFF1493);
		public static readonly Brush BlueViolet		= Frozen(0xFF8A2BE2);
		public static readonly Brush RoyalBlue		= Frozen(0xFF4169E1);
		public static readonly Brush Yellow			= Frozen(0xFFFFFF00);
		public static readonly Brush Transparent	= Frozen(0x00FFFFFF);

		private static Brush Frozen(uint color)
		{
			Brush brush = new Brush(color);
			brush.Freeze();
			return brush;
		}
	}
}
