// Stand-in for the Direct2D and DirectWrite renderer (SharpDX.Direct2D1, SharpDX.DirectWrite), which needs Windows.
// It draws nothing: it records each call it gets, with its shape, points, text and brush, so that a run can print
// it and a test read it.
using System;
using System.Collections.Generic;

namespace SharpDX.Direct2D1
{
	public enum AntialiasMode
	{
		PerPrimitive
	}

	public enum FigureBegin
	{
		Filled
	}

	public enum FigureEnd
	{
		Closed
	}

	public class Factory
	{
	}

	public class Brush : IDisposable
	{
		public uint Color;
		public float Opacity;

		public void Dispose()
		{
		}
	}

	/// <summary>
	/// One call to the render target: FillRectangle and DrawRectangle give Rect, DrawText gives Text and Rect,
	/// FillGeometry gives Points.
	/// </summary>
	public class RenderCall
	{
		public string Kind;
		public RectangleF Rect;
		public string Text;
		public Vector2[] Points;
		public Brush Brush;
	}

	public class RenderTarget
	{
		public readonly List<RenderCall> Calls = new List<RenderCall>();

		public AntialiasMode AntialiasMode { get; set; }

		public void FillRectangle(RectangleF rect, Brush brush)
		{
			Calls.Add(new RenderCall { Kind = "FillRectangle", Rect = rect, Brush = brush });
		}

		public void DrawRectangle(RectangleF rect, Brush brush, float strokeWidth)
		{
			Calls.Add(new RenderCall { Kind = "DrawRectangle", Rect = rect, Brush = brush });
		}

		public void DrawText(string text, SharpDX.DirectWrite.TextFormat textFormat, RectangleF layoutRect, Brush brush)
		{
			Calls.Add(new RenderCall { Kind = "DrawText", Text = text, Rect = layoutRect, Brush = brush });
		}

		public void FillGeometry(PathGeometry geometry, Brush brush)
		{
			Calls.Add(new RenderCall { Kind = "FillGeometry", Points = geometry.Points.ToArray(), Brush = brush });
		}
	}

	public class PathGeometry : IDisposable
	{
		internal readonly List<Vector2> Points = new List<Vector2>();

		public PathGeometry(Factory factory)
		{
		}

		public GeometrySink Open()
		{
			return new GeometrySink(Points);
		}

		public void Dispose()
		{
		}
	}

	/// <summary>
	/// Writes the figure's points into its geometry.
	/// </summary>
	public class GeometrySink : IDisposable
	{
		private readonly List<Vector2> points;

		internal GeometrySink(List<Vector2> points)
		{
			this.points = points;
		}

		public void BeginFigure(Vector2 startPoint, FigureBegin figureBegin)
		{
			points.Add(startPoint);
		}

		public void AddLine(Vector2 point)
		{
			points.Add(point);
		}

		public void EndFigure(FigureEnd figureEnd)
		{
		}

		public void Close()
		{
		}

		public void Dispose()
		{
		}
	}
}

namespace SharpDX.DirectWrite
{
	public class Factory
	{
	}

	public class TextFormat : IDisposable
	{
		public TextFormat(Factory factory, string fontFamilyName, float fontSize)
		{
		}

		public void Dispose()
		{
		}
	}
}
