/*
 * Draws three lines over price bars, with coloured clouds between two of them, a region shifted to
 * the right of the bars, and a small trend panel. MainLine is a session volume-weighted average of
 * typical price, LeapLine is a 200-bar EMA, and InstitutionLine is an 800-bar EMA. OnBarUpdate
 * sets EMA slope and order flags, cross markers and Draw.Region clouds on each bar's first tick,
 * and on later price changes swaps the bar's volume share so the lines follow the bar. OnRender
 * reads those flags and both series to paint the displaced region and a 4×2 grid of boxes. The
 * brushes it uses live in dxmBrushes, whose Direct2D copies OnRenderTargetChanged rebuilds.
 */
#region Using declarations

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Windows.Media;
using System.Xml.Serialization;
using NinjaTrader.Cbi;
using NinjaTrader.Custom;
using NinjaTrader.Data;
using NinjaTrader.Gui;
using NinjaTrader.Gui.Chart;
using NinjaTrader.NinjaScript.DrawingTools;
using SharpDX;
using SharpDX.Direct2D1;
using SharpDX.DirectWrite;
using Brush = System.Windows.Media.Brush;
using PlotStyle = NinjaTrader.NinjaScript.PlotStyle;
using NinjaTrader.NinjaScript;
using NinjaTrader.NinjaScript.Indicators;
#endregion

//This namespace holds Indicators in this folder and is required. Do not change it. 
namespace NinjaTrader.NinjaScript.Indicators.OBVIVAN
{
	/// <summary>
	/// The Leap shows the general trend and possible trend reversals at a glance.
	/// </summary>
	public class ObdaNex : Indicator
	{
		#region Variables
		/// <summary>
		/// Pairs the WPF brush that a property holds with the Direct2D brush that OnRender paints
		/// with; OnRenderTargetChanged builds DxBrush from MediaBrush.
		/// </summary>
		private class DXMediaMap
		{
			public SharpDX.Direct2D1.Brush DxBrush;
			public System.Windows.Media.Brush MediaBrush;
		}
		
		/// <summary>
		/// Keyed by the brush property names listed in SetDefaults; every brush getter, setter and
		/// render lookup indexes it by those exact strings, so any other key throws.
		/// </summary>
		private Dictionary<string, DXMediaMap> dxmBrushes;
		
		/// <summary>
		/// Right bar margin as it was before DataLoaded possibly widened it, so Terminated can put
		/// it back.
		/// </summary>
		private int nTmpMargin;
		
		private double iCumVolume;							// Cumulative volume
		private double iCumTypicalVolume;					// Cumulative typical volume
		/// <summary>
		/// Kept so a later price change can subtract exactly what this bar added before adding the
		/// bar's new volume.
		/// </summary>
		private double iBarVolume;							// The current bar's share of the cumulative volume
		private double iBarTypicalVolume;					// The current bar's share of the cumulative typical volume
		
		/// <summary>
		/// Also the suffix of the Draw.Region tag: redrawing under the same tag stretches the
		/// current cloud, and incrementing it starts a separate cloud object.
		/// </summary>
		private int nTrasitionRegionCount;					// Counter to number the plots uniquely
		/// <summary>
		/// Number of times the alert sound has played since price last came within range of
		/// MainLine; capped by nNumberOfRings.
		/// </summary>
		private int nRingCount;
		private DateTime tRegionStartTime;					// Start time of the region area
		private System.Windows.Media.Brush pRegionColor;								// Color that represents the region area of MainLine -> MainLine < vwap ; LeapLine > vwap
		private bool bLineCrossed;							// Flag to indicate if the lines has crossed
		/// <summary>
		/// Right edge of the cloud being drawn; moves to the current bar on each bar that is not a
		/// LeapLine/MainLine crossing.
		/// </summary>
		private DateTime tRegionEndTime;
		/// <summary>
		/// True while the previous bar lay wholly between LeapLine and MainLine; its change of
		/// value is what starts a new cloud.
		/// </summary>
		private bool bCandleInCloud;
		
		private double AngleString;
		private double dEMA800Line;
		
		/// <summary>
		/// Created once in DataLoaded and reused on every update.
		/// </summary>
		private EMA ema800;
		private EMA ema13;
		private EMA ema50;
		private EMA ema200;
		
		/// <summary>
		/// Slope flags: true when the EMA's value on this bar is above its previous value. OnRender
		/// paints the panel's bottom row from the 13, 50, 200 and 800 flags.
		/// </summary>
		private bool b13Up;
		private bool b50Up;
		private bool bVWAPUp;
		private bool b200Up;
		private bool b800Up;
		
		/// <summary>
		/// Order flags for the panel's top row: 13 over 50, 50 over 200, 50 over 800, 200 over 800.
		/// </summary>
		private bool bCondition1;
		private bool bCondition2;
		private bool bCondition3;
		private bool bCondition4;
		
		/// <summary>
		/// Backs PlayAlert; the alert in OnBarUpdate only sounds when this is true.
		/// </summary>
		private bool bPlayAlert;
		#endregion

		#region OnStateChange()

		/// <summary>
		/// Sets defaults and plots, reapplies user plot settings in Configure, sets up the EMAs and
		/// optionally the right margin in DataLoaded, and restores the margin in Terminated.
		/// </summary>
		protected override void OnStateChange()
		{
			if (State == State.SetDefaults)
			{
				Description									= @"";
				Name										= "ObdaNex";
				// OnBarUpdate runs again on each price change of the live bar, which is what the
				// else branch there handles.
				Calculate									= Calculate.OnPriceChange;
				IsOverlay									= true;
				DisplayInDataBox							= true;
				DrawOnPricePanel							= true;
				PaintPriceMarkers							= true;
				ScaleJustification							= NinjaTrader.Gui.Chart.ScaleJustification.Right;
				IsSuspendedWhileInactive					= false;
				
				// Must exist before the brush properties below are assigned, since their setters
				// index this dictionary.
				dxmBrushes = new Dictionary<string, DXMediaMap>();
				string[] sBrushes = { "RegionColorUp", "RegionAreaColorDown", "pBullBrush", "pBearBrush", "pNeutralBrush", "pFontBrush", "pOutLineBrush" };
				foreach (var name in sBrushes)
					dxmBrushes.Add(name, new DXMediaMap());
		
				bDisplayRegionOnly									= true;
				bAdjustBarMargins									= false;

				// Set before RegionColorUp and RegionAreaColorDown are assigned, because their
				// setters call SetOpacity, which reads this value at that moment.
				nRegionColorOpacity									= 40;
				RegionColorUp										= Brushes.Green;
				RegionAreaColorDown									= Brushes.Red;
				nPlotsRegionDisplacement							= 26;
				
				//Trend Bar
				pBullBrush											= Brushes.Green;
				pBearBrush											= Brushes.Red;
				pNeutralBrush										= Brushes.Orange;
				pFontBrush											= Brushes.White;
				pOutLineBrush										= Brushes.Orange;
				
				// Add visual artifacts to the screen
				AddPlot(new Stroke(pPreviousDayCloseColor, eMainLineLineStyle, nPreviousDayCloseLineWidth), eMainLinePlotStyle, "MainLine");
				// The order of these AddPlot calls fixes Values[0], [1] and [2], which the
				// MainLine, LeapLine and InstitutionLine properties return.
				AddPlot(new Stroke(System.Windows.Media.Brushes.Blue, DashStyleHelper.Solid, nLeapLineWidth), eLeapLinePlotStyle, "LeapLine");	
				AddPlot(new Stroke(pInstitutionLineColor, eInstitutionLineStyle, nInstitutionLineWidth), PlotStyle.Line, "InstitutionLine");
			}
			else if (State == State.Configure)
			{
				// Copies the current property values onto the plots, since the strokes built in
				// SetDefaults only hold the default values.
				Plots[0].Brush 												= pPreviousDayCloseColor;
				Plots[0].DashStyleHelper 									= eMainLineLineStyle;
				Plots[0].PlotStyle 											= eMainLinePlotStyle;
				Plots[0].Width 												= nPreviousDayCloseLineWidth;
				
				// LeapLine's base brush here is the MainLine uptrend colour; from bar 2 on, the
				// per-bar PlotBrushes set in OnBarUpdate paint over it.
				Plots[1].Brush 												= pPreviousDayCloseColor;
				Plots[1].DashStyleHelper 									= eLeapLineLineStyle;
				Plots[1].PlotStyle 											= eLeapLinePlotStyle;
				Plots[1].Width 												= nLeapLineWidth;
	
				Plots[2].Width 												= nInstitutionLineWidth;
				Plots[2].Brush 												= pInstitutionLineColor;
				Plots[2].DashStyleHelper 									= eInstitutionLineStyle;
			}
			else if (State == State.DataLoaded)
			{		
				// No chart is present when the indicator runs without one, so margin work is
				// skipped then.
				if (ChartControl != null)
				{
					nTmpMargin = ChartControl.Properties.BarMarginRight;
					// Room for the displaced region: BarWidth × (displacement + 2) × 2, e.g. 3 ×
					// 28 × 2 = 168 units for width 3 and displacement 26, converted to device
					// pixels.
					if (bAdjustBarMargins)
						ChartControl.Properties.BarMarginRight = (ChartControl.BarWidth * (nPlotsRegionDisplacement + 2) * 2d)
							.ConvertToHorizontalPixels(ChartControl.PresentationSource);
				}

				// EMA of the primary input; the 200 series is the same one LeapLine reads through
				// EMA(200).
				ema800 = EMA(800);
				ema13 = EMA(13);
				ema50 = EMA(50);
				ema200 = EMA(200);
			}
			else if (State == State.Terminated)
			{
				// Reset chart properties
				if (ChartControl != null && nTmpMargin != 0)
					ChartControl.Properties.BarMarginRight = nTmpMargin;
			}
		}

		#endregion

		#region OnBarUpdate()

		/// <summary>
		/// On a bar's first tick it updates flags, markers, lines, clouds and plot colours; on
		/// later price changes it only updates the three line values and the alert.
		/// </summary>
		protected override void OnBarUpdate()
		{
			// Everything in this branch runs once per bar; the lines and the alert in the else
			// branch follow each price change after that.
			if (IsFirstTickOfBar)
			{
				// Stays 0 until CurrentBar exceeds 11, which keeps the colouring at 306–312 off on
				// early bars.
				var angle = 0d;
				
				// Written first so that InstitutionLine[0] and [1] are set before the angle and
				// colour tests read them.
				InstitutionLine[0] = ema800[0];
	
				// Bar 12 onward, so that InstitutionLine[10] and each EMA's [1] value exist.
				if (CurrentBar > 11)
				{
					// Slope of the 800 EMA over the last 10 bars in degrees, from its rise
					// measured in ticks.
					angle = GetAngle(ema800[0], InstitutionLine[10] , TickSize);
					if (ema13[0] > ema13[1])
					{
						b13Up = true;
					}
					else
					{
						b13Up = false;
					}
					
					if (ema50[0] > ema50[1])
					{
						b50Up = true;
					}
					else
					{
						b50Up = false;
					}
					
					if (MainLine[0] > MainLine[1])
					{
						bVWAPUp = true;
					}
					else
					{
						bVWAPUp = false;
					}
					
					if (ema200[0] > ema200[1])
					{
						b200Up = true;
					}
					else
					{
						b200Up = false;
					}
					
					if (ema800[0] > ema800[1])
					{
						b800Up = true;
					}
					else
					{
						b800Up = false;
					}
					
					// Order of EMA pairs as they stand at this bar's first tick; the values
					// persist until the next bar's first tick.
					if (ema13[0] > ema50[0])
					{
						bCondition1 = true;
					}
					else
					{
						bCondition1 = false;
					}
					
					if (ema50[0] > ema200[0])
					{
						bCondition2 = true;
					}
					else
					{
						bCondition2 = false;
					}
					
					if (ema50[0] > ema800[0])
					{
						bCondition3 = true;
					}
					else
					{
						bCondition3 = false;
					}
					
					if (ema200[0] > ema800[0])
					{
						bCondition4 = true;
					}
					else
					{
						bCondition4 = false;
					}
					
					// CrossAbove/CrossBelow with lookback 1 are true only on the bar where the
					// first series moves across the second.
					if (CrossAbove(ema50, ema200, 1)
						&& bDisplaySignalTwo)
					{
						// The bar number in the tag gives each bar its own marker, so older
						// markers stay on the chart.
						Draw.Dot(this, "2Up" + this.CurrentBar, false, 0, Low[0] - 2 * TickSize, Brushes.Green);
					}
					
					if (CrossBelow(ema50, ema200, 1)
						&& bDisplaySignalTwo)
					{
						Draw.Dot(this, "2Down" + this.CurrentBar, false, 0, High[0] + 2 * TickSize, Brushes.Red);
					}
					
					if (CrossAbove(ema13, ema50, 1)
						&& bDisplaySignalOne)
					{
						Draw.TriangleUp(this, "1Up" + this.CurrentBar, false, 0, ema13[0], Brushes.Green);
					}
					
					if (CrossBelow(ema13, ema50, 1)
						&& bDisplaySignalOne)
					{
						Draw.TriangleDown(this, "1Down" + this.CurrentBar, false, 0, ema13[0], Brushes.Red);
					}					
					
					if (CrossAbove(ema50, ema800, 1)
						&& bDisplaySignalThree)
					{
						Draw.Square(this, "3Up" + this.CurrentBar, false, 0, ema50[0], Brushes.Green);
					}
					
					if (CrossBelow(ema50, ema800, 1)
						&& bDisplaySignalThree)
					{
						Draw.Square(this, "3Down" + this.CurrentBar, false, 0, ema50[0], Brushes.Red);
					}
					
					if (CrossAbove(ema200, ema800, 1)
						&& bDisplaySignalFour)
					{
						Draw.ArrowUp(this, "4Up" + this.CurrentBar, false, 0, ema200[0], Brushes.Green);
					}
					
					if (CrossBelow(ema200, ema800, 1)
						&& bDisplaySignalFour)
					{
						Draw.ArrowDown(this, "4Down" + this.CurrentBar, false, 0, ema200[0], Brushes.Red);
					}
				}
				
				// An angle between -5 and 0 degrees means the 800 EMA fell by less than about 0.87
				// ticks over 10 bars (10 × tan 5°). The colour then depends on whether it rose or
				// fell since the last bar.
				if ( angle > -5 && angle < 0 && InstitutionLine[0] < InstitutionLine[1])
				{
					PlotBrushes[2][0] = InstitutionWeakeningColor;
				}
				else if ( angle > -5 && angle < 0 && InstitutionLine[0] > InstitutionLine[1])
				{
					PlotBrushes[2][0] = pInstitutionStrengthiningColor;
				}
				
				// Hiding works through a transparent per-bar brush, so the line's values are still
				// computed.
				if (!bDisplayInstitutionLine)
				{
					PlotBrushes[2][0] = Brushes.Transparent;
				}
							
				// Adds the bar as it stands at its first tick; later price changes in the else
				// branch replace this share with the bar as it then stands.
				if (Bars.IsFirstBarOfSession)
				{
					// Starting a new session drops all earlier volume, so MainLine restarts from
					// this bar's typical price.
					iCumVolume			= VOL()[0];
					iCumTypicalVolume 	= VOL()[0] * ((High[0] + Low[0] + Close[0]) / 3.0);
				}
				else
				{
					iCumVolume			+= VOL()[0];
					iCumTypicalVolume 	+= VOL()[0] * ((High[0] + Low[0] + Close[0]) / 3.0);
				}
				// Stores this bar's first-tick contribution so the else branch can back it out.
				iBarVolume			= VOL()[0];
				iBarTypicalVolume	= VOL()[0] * ((High[0] + Low[0] + Close[0]) / 3.0);

				// Example: bar 1 with volume 100 and typical price 10 gives 1000/100 = 10; bar 2
				// with volume 300 and typical price 12 gives (1000 + 3600)/400 = 11.5. A session
				// volume of zero gives 0/0, which is NaN in double arithmetic.
				MainLine[0] = iCumTypicalVolume / iCumVolume;
				LeapLine[0] = EMA( 200 )[0];
				
				// From bar 2 on, so that index [1] exists for the crossing tests.
				if (CurrentBar > 1)
				{
					// LeapLine went from below MainLine to above it between the last bar and this
					// one, so a new cloud starts at this bar with a new tag.
					if( LeapLine[1] < MainLine[1] && LeapLine[0] > MainLine[0])
					{
						// Mark Region as transition
						tRegionStartTime = Time[ 0 ];
						
						nTrasitionRegionCount++;
					}
					else if( LeapLine[1] > MainLine[1] && LeapLine[0] < MainLine[0])
					{
						// Mark Region as transition
						tRegionStartTime = Time[ 0 ];
						
						nTrasitionRegionCount++;
					}
					else
					{
						// No crossing, so the current cloud is stretched to this bar.
						tRegionEndTime = Time[ 0 ];	
					}
					
					// Candle in cloud section
				
					if ((High[ 0 ] < LeapLine[ 0 ] && Low[ 0 ] > MainLine[ 0 ]) || (Low[ 0 ] > LeapLine[ 0 ] && High[ 0 ] < MainLine[ 0 ]))
					{
						// Entering the cloud starts a new region from the previous bar; staying
						// inside only moves the end time below.
						if( !bCandleInCloud )
						{
							bCandleInCloud = true;
							tRegionStartTime = Time[ 1 ];

							nTrasitionRegionCount++;
						}
						
						tRegionEndTime = Time[ 0 ];			
					}
					else if( bCandleInCloud )
					{
						// Leaving the cloud also starts a new region from the previous bar, so the
						// coloured stretch after it is a separate object.
						bCandleInCloud = false;
						tRegionStartTime = Time[ 1 ];
						nTrasitionRegionCount++;
						tRegionEndTime = Time[ 0 ];
					}
					
					// Below both lines selects the down warning colour and above both selects the
					// up colour; otherwise the colour from an earlier bar is kept.
					if( High[ 0 ] < MainLine[ 0 ] && High[ 0 ] < LeapLine[ 0 ])
					{
						pRegionColor = pLeapLineDownTrendCloudWarningColor;
					}
					else if( Low[ 0 ] > MainLine[ 0 ] && Low[ 0 ] > LeapLine[ 0 ])
					{
						pRegionColor = pLeapLineUpTrendCloudWarningColor;
					}
				
					// While inside the cloud, the region uses the warning colour, which overrides
					// pRegionColor.
					if (bCandleInCloud && bDisplayWariningCandleCloud)
					{
						// Plot the transition only.
						Draw.Region(this, "TransitionCloud" + nTrasitionRegionCount, tRegionStartTime, tRegionEndTime
							, MainLine, LeapLine, pLeapLineDownCloudWarningColor, pLeapLineDownCloudWarningColor, nLeapLineCloudOpacity);
					}
					else
					{
						// Same tag as any earlier call for this count, so this redraw replaces the
						// region and extends it to tRegionEndTime.
						Draw.Region(this, "TransitionCloud" + nTrasitionRegionCount, tRegionStartTime, tRegionEndTime
							, MainLine, LeapLine, pRegionColor, pRegionColor, nLeapLineCloudOpacity);
					}
					//end section
				}
				
				// A value equal to the last bar's counts as falling and takes the downtrend
				// colour.
				if (CurrentBar > 1)
				{
					if (MainLine[0] > MainLine[1])
					{
						PlotBrushes[0][0] = pPreviousDayCloseColor;
					}
					else
					{
						PlotBrushes[0][0] = pVWAPDownTrendColor;
					}
					
					if (LeapLine[0] > LeapLine[1])
					{
						PlotBrushes[1][0] = pLeapLineUpColor;
					}
					else
					{
						PlotBrushes[1][0] = pLeapLineDownTrendColor;
					}
				}
			}
			else
			{
				// The lines follow the bar on each price change, so a bar ends with the values
				// it would get had it come whole.
				iCumVolume			-= iBarVolume;
				// Example: at the first tick the bar had volume 10, and now it has 50. The 10 and
				// its typical-volume product are removed, and 50 with the new typical price is
				// added, leaving the session totals as if the bar had arrived whole.
				iCumTypicalVolume	-= iBarTypicalVolume;
				iBarVolume			= VOL()[0];
				iBarTypicalVolume	= VOL()[0] * ((High[0] + Low[0] + Close[0]) / 3.0);
				iCumVolume			+= iBarVolume;
				iCumTypicalVolume	+= iBarTypicalVolume;
				MainLine[0]			= iCumTypicalVolume / iCumVolume;
				LeapLine[0]			= EMA( 200 )[0];
				// The flags, markers, clouds and colours are not recomputed here; they keep their
				// first-tick values until the next bar.
				InstitutionLine[0]	= ema800[0];
				
				//play alert

                if (Math.Abs(Close[0] - MainLine[0]) / TickSize < nTicksAway && bPlayAlert)
				{
					// Plays at most nNumberOfRings times while Close stays within nTicksAway ticks
					// of MainLine. Example: TickSize 0.25, Close 100 and MainLine 98 are 8 ticks
					// apart, which is under the default 12.
					if (nRingCount < nNumberOfRings)
					{
						PlaySound(sBuyReEntrySoundFile);
						nRingCount++;
					}
				}	
				else
				{
					// Moving out of range re-arms the alert; a bar's first tick neither plays nor
					// resets it.
					nRingCount = 0;
				}
				
			}
		}

        
			
		/// <summary>
		/// Treats the tick difference as rise over a fixed run of 10 and returns the angle in
		/// degrees. Example: 5 ticks up gives atan2(5, 10) ≈ 26.6°, and 10 ticks down gives −45°.
		/// </summary>
		private static double GetAngle(double dY0, double dY1, double dTickSize)
		{
			double dShift = 10;
			
			// Measured in ticks, so the angle does not depend on the instrument's price scale.
			double dYDiff = ((dY0 - dY1) / dTickSize);
			
			// Converts radians to degrees.
			return (Math.Atan2(dYDiff , dShift) * (180 / Math.PI));
		}
		
		
		#endregion
		
		/// <summary>
		/// Lets the base draw the plots, then paints the displaced MainLine/LeapLine region and, if
		/// enabled, the trend panel on top of them.
		/// </summary>
		protected override void OnRender(ChartControl chartControl, ChartScale chartScale)
		{
			
			base.OnRender(chartControl, chartScale);
		
			// The displaced region is drawn with PerPrimitive; the old antialias mode is restored
			// before the trend panel.
			AntialiasMode oldAntialiasMode = RenderTarget.AntialiasMode;
			RenderTarget.AntialiasMode = AntialiasMode.PerPrimitive;
			// The upper colour key is used where MainLine lies above LeapLine on screen, the lower
			// one otherwise.
			DrawRegionBetweenSeries(chartScale, MainLine, LeapLine, "RegionColorUp", "RegionAreaColorDown", nPlotsRegionDisplacement);
			RenderTarget.AntialiasMode = oldAntialiasMode;
			
			// Four 40×20 boxes per row from x = 40: the top row (y = 40) shows the four order
			// flags and the bottom row (y = 60) the 13, 50, 200 and 800 slope flags. Green means
			// bull and red means bear.
			if (bDisplayTrendBar)
			{
				// A box is filled with the bull or bear brush, then outlined with the outline
				// brush 1 pixel wide.
				RectangleF rect = new RectangleF(40, 40, 40, 20);
				
				if (bCondition1)
				{
					RenderTarget.FillRectangle(rect, dxmBrushes["pBullBrush"].DxBrush);
				}
				else 
				{
					RenderTarget.FillRectangle(rect, dxmBrushes["pBearBrush"].DxBrush);
				}
				
				RenderTarget.DrawRectangle(rect, dxmBrushes["pOutLineBrush"].DxBrush, 1f);
				
				rect = new RectangleF(40, 60, 40, 20);
				if (b13Up)
				{
					RenderTarget.FillRectangle(rect, dxmBrushes["pBullBrush"].DxBrush);
				}
				else 
				{
					RenderTarget.FillRectangle(rect, dxmBrushes["pBearBrush"].DxBrush);
				}
				
				RenderTarget.DrawRectangle(rect, dxmBrushes["pOutLineBrush"].DxBrush, 1f);
				
				rect = new RectangleF(80, 40, 40, 20);
				if (bCondition2)
				{
					RenderTarget.FillRectangle(rect, dxmBrushes["pBullBrush"].DxBrush);
				}
				else 
				{
					RenderTarget.FillRectangle(rect, dxmBrushes["pBearBrush"].DxBrush);
				}
				
				RenderTarget.DrawRectangle(rect, dxmBrushes["pOutLineBrush"].DxBrush, 1f);
				
				rect = new RectangleF(80, 60, 40, 20);
				if (b50Up)
				{
					RenderTarget.FillRectangle(rect, dxmBrushes["pBullBrush"].DxBrush);
				}
				else 
				{
					RenderTarget.FillRectangle(rect, dxmBrushes["pBearBrush"].DxBrush);
				}
				
				RenderTarget.DrawRectangle(rect, dxmBrushes["pOutLineBrush"].DxBrush, 1f);
				
				rect = new RectangleF(120, 40, 40, 20);
				if (bCondition3)
				{
					RenderTarget.FillRectangle(rect, dxmBrushes["pBullBrush"].DxBrush);
				}
				else 
				{
					RenderTarget.FillRectangle(rect, dxmBrushes["pBearBrush"].DxBrush);
				}
				
				RenderTarget.DrawRectangle(rect, dxmBrushes["pOutLineBrush"].DxBrush, 1f);
				
				rect = new RectangleF(120, 60, 40, 20);
				if (b200Up)
				{
					RenderTarget.FillRectangle(rect, dxmBrushes["pBullBrush"].DxBrush);
				}
				else 
				{
					RenderTarget.FillRectangle(rect, dxmBrushes["pBearBrush"].DxBrush);
				}
				
				RenderTarget.DrawRectangle(rect, dxmBrushes["pOutLineBrush"].DxBrush, 1f);
				
				rect = new RectangleF(160, 40, 40, 20);
				if (bCondition4)
				{
					RenderTarget.FillRectangle(rect, dxmBrushes["pBullBrush"].DxBrush);
				}
				else 
				{
					RenderTarget.FillRectangle(rect, dxmBrushes["pBearBrush"].DxBrush);
				}
				
				RenderTarget.DrawRectangle(rect, dxmBrushes["pOutLineBrush"].DxBrush, 1f);
				
				rect = new RectangleF(160, 60, 40, 20);
				if (b800Up)
				{
					RenderTarget.FillRectangle(rect, dxmBrushes["pBullBrush"].DxBrush);
				}
				else 
				{
					RenderTarget.FillRectangle(rect, dxmBrushes["pBearBrush"].DxBrush);
				}
				
				RenderTarget.DrawRectangle(rect, dxmBrushes["pOutLineBrush"].DxBrush, 1f);
				
				
				// Labels 1 to 4 are placed 40 pixels apart, matching the box columns, inside a
				// layout rectangle the size of the panel.
				Vector2 loc = new Vector2((ChartPanel.X + 51), (ChartPanel.Y + 43));
				// A new text format is built on each render and disposed at the end of this block.
				TextFormat tf30 = new TextFormat(Core.Globals.DirectWriteFactory, "Arial", 30);
				rect = new RectangleF(loc.X, loc.Y, ChartPanel.W, ChartPanel.H); 
				RenderTarget.DrawText("1", tf30, rect, dxmBrushes["pFontBrush"].DxBrush);
				
				loc = new Vector2((ChartPanel.X + 91), (ChartPanel.Y + 43));
				rect = new RectangleF(loc.X, loc.Y, ChartPanel.W, ChartPanel.H); 
				RenderTarget.DrawText("2", tf30, rect, dxmBrushes["pFontBrush"].DxBrush);
				
				loc = new Vector2((ChartPanel.X + 131), (ChartPanel.Y + 43));
				rect = new RectangleF(loc.X, loc.Y, ChartPanel.W, ChartPanel.H); 
				RenderTarget.DrawText("3", tf30, rect, dxmBrushes["pFontBrush"].DxBrush);
				
				loc = new Vector2((ChartPanel.X + 171), (ChartPanel.Y + 43));
				rect = new RectangleF(loc.X, loc.Y, ChartPanel.W, ChartPanel.H); 
				RenderTarget.DrawText("4", tf30, rect, dxmBrushes["pFontBrush"].DxBrush);
					
				if (tf30 != null) tf30.Dispose();
			}
		}
			
			
        /// <summary>
        /// Called when the Direct2D target changes. DX brushes belong to a target, so each one is
        /// disposed and rebuilt from its WPF brush.
        /// </summary>
        public override void OnRenderTargetChanged()
        {
            try
            {
                foreach (KeyValuePair<string, DXMediaMap> pair in dxmBrushes)
                {
                    // Dispose existing DX brush and get rid of it
                    if (pair.Value.DxBrush != null)
                    {
                        pair.Value.DxBrush.Dispose();
                    }
                    
					// Without a target the old DX brush is disposed and not replaced.
					if (RenderTarget != null)
					{
                        pair.Value.DxBrush = pair.Value.MediaBrush.ToDxBrush(RenderTarget);
					}
                }
            }
            catch (Exception e)
            {
                // Any exception stops the loop, so brushes after the failing one are left as they
                // were; the error is logged.
                Log(e.ToString(), LogLevel.Error);
            }
        }

		/// <summary>
		/// Intersects the line through p1 and p2 with the line through p3 and p4 and returns p1 +
		/// a·(p2 − p1). Example: (0,0)–(10,10) and (0,10)–(10,0) give denominator 200, numerator
		/// 100, a = 0.5, and the point (5,5).
		/// </summary>
		private Vector2 FindIntersection(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4)
		{
			var intersection = new Vector2();
			
			float p1p2_x = p2.X - p1.X;
		    float p1p2_y = p2.Y - p1.Y;
			float p3p4_x = p4.X - p3.X;
		    float p3p4_y = p4.Y - p3.Y;
					
			// Cross product of the two direction vectors; it is zero for parallel lines, which
			// makes a infinite or NaN.
			float denominator = p1p2_y * p3p4_x - p1p2_x * p3p4_y;
			float numerator = (p1.X - p3.X) * p3p4_y + (p3.Y - p1.Y) * p3p4_x;
		    float a = numerator / denominator;
			
			if (float.IsInfinity(a)) 
			{
				intersection = new Vector2(float.NaN, float.NaN);
			}
			
			intersection = new Vector2(p1.X + p1p2_x * a, p1.Y + p1p2_y * a);
			
			return intersection;
		}

		/// <summary>
		/// Gives a region brush the opacity set by nRegionColorOpacity, working on a clone if the
		/// brush is frozen. An unset brush is left alone.
		/// </summary>
		private void SetOpacity(string brushName)
		{
			if (dxmBrushes[brushName].MediaBrush == null)
				return;

			// Media brushes can get frozen (thread-safe) which will throw an exception if trying to set some property
			// Test for that situation and recreate the media brush from its frozen version
			if (dxmBrushes[brushName].MediaBrush.IsFrozen)
				dxmBrushes[brushName].MediaBrush = dxmBrushes[brushName].MediaBrush.Clone();

			// Percent to fraction: the default 40 becomes 0.4.
			dxmBrushes[brushName].MediaBrush.Opacity 		= Convert.ToDouble(nRegionColorOpacity) / 100;
			// Freezing makes the brush read-only, which is why the next call has to clone it
			// first.
			dxmBrushes[brushName].MediaBrush.Freeze();
		}
		
					
		
		/// <summary>
		/// One closed polygon in screen coordinates, plus the dxmBrushes key of the brush to fill
		/// it with.
		/// </summary>
		private class SharpDXFigure
		{
			public Vector2[] Points;
			public string Color;			
			
			public SharpDXFigure(Vector2[] points, string color)
			{
				Points = points;
				Color = color;
			}
		}
		
		/// <summary>
		/// Builds a filled, closed path from the points in order and fills it with the named DX
		/// brush. It needs at least one point, since it starts the path at Points[0].
		/// </summary>
		private void DrawFigure(SharpDXFigure figure)
		{
			SharpDX.Direct2D1.PathGeometry PathGeo = new SharpDX.Direct2D1.PathGeometry( Core.Globals.D2DFactory );
			
			GeometrySink sink = PathGeo.Open();
			
			// The loop also adds Points[0] as a line target, and the closing line to Points[0]
			// follows it.
			sink.BeginFigure(figure.Points[ 0 ], FigureBegin.Filled);
			for (int i = 0; i < figure.Points.Length; i++)
			{
				sink.AddLine(figure.Points[i]);
			}
			sink.AddLine(figure.Points[ 0 ]);

			sink.EndFigure(FigureEnd.Closed);
			sink.Close();
			
			// An unknown colour key throws here; the keys passed in come from the caller's
			// upperColor and lowerColor.
			RenderTarget.FillGeometry(PathGeo, dxmBrushes[figure.Color].DxBrush);

			PathGeo.Dispose();
			sink.Dispose();
		}
		
		
		
		/// <summary>
		/// Draws a two-coloured band between two series, shifted right by displacement bars. It
		/// collects screen points for both series, then walks them and cuts a new polygon at each
		/// crossing or touch. The colour depends on which series is on top.
		/// </summary>
		private void DrawRegionBetweenSeries(ChartScale chartScale, Series<double> firstSeries, Series<double> secondSeries, string upperColor, string lowerColor, int displacement)
		{
			// Starts displacement bars before the first visible bar so the shifted band reaches
			// the left edge. Example: FromIndex 100 and displacement 26 give 74, and bar 74 is
			// drawn at bar 100's x. The start is clamped at 0.
			int 	fromIndex 	= ChartBars.FromIndex - displacement > 0 ? ChartBars.FromIndex - displacement : 0;
            int 	toIndex 	= ChartBars.ToIndex;
		
            // Create list of all Y-coordinates of plots for which the Region should be drawn   
            var plot0YCoordinates = new List<Vector2>();
            var plot1YCoordinates = new List<Vector2>();
            var forFigureCoordinates = new List<Vector2>();
            var regionFigures = new List<SharpDXFigure>();

			// Generate data
            for (int index = fromIndex; index <= toIndex; index++)
            {
                // Only the first series is checked; bars without a valid value are left out, so
                // both lists stay the same length.
                if (firstSeries.IsValidDataPointAt(index))
                {
                    // X is taken at the shifted bar index, so the last bars land in the right
                    // margin that bAdjustBarMargins can widen.
                    plot0YCoordinates.Add(new Vector2(ChartControl.GetXByBarIndex(ChartBars, index + displacement), 
                        chartScale.GetYByValue(firstSeries.GetValueAt(index))));
                    plot1YCoordinates.Add(new Vector2(ChartControl.GetXByBarIndex(ChartBars, index + displacement), 
                        chartScale.GetYByValue(secondSeries.GetValueAt(index))));
                }
            }

			// prevIndex marks where the current polygon starts along the second series.
			// endOfTrendZone marks that the lines just touched, and beginningOfRecording stays
			// true until the first point where the lines differ.
			var prevIndex = 0;
			var endOfTrendZone = false;
			var beginningOfRecording = true;
						
            // Each polygon runs forward along the first series, then back along the second series
            // to prevIndex.
            for( int index = 0; index < plot0YCoordinates.Count; index++ )
            {
                // beginning of recording
                if( beginningOfRecording )
                {
                    beginningOfRecording = false;
                    // Lines that coincide (or a NaN Y) give no area, so recording waits and moves
                    // prevIndex to this point.
                    if( !( plot0YCoordinates[ index ].Y < plot1YCoordinates[ index ].Y ) && !( plot0YCoordinates[ index ].Y > plot1YCoordinates[ index ].Y ) )
                    {
                        beginningOfRecording	= true;
                        prevIndex 				= index;
                    }
                    // Don't skip to next index, we have to draw this point
                    if( !beginningOfRecording )
                        forFigureCoordinates.Add( plot0YCoordinates[ index ] );

                }
                // end of trend zone (one line is crossing the other line)
					else if( ( plot0YCoordinates[ index ].Y == plot1YCoordinates[ index ].Y && !endOfTrendZone )
						|| ( plot0YCoordinates[ index ].Y > plot1YCoordinates[ index ].Y 
							&& plot0YCoordinates[ index - 1 ].Y < plot1YCoordinates[ index - 1 ].Y )
						|| ( plot1YCoordinates[ index ].Y > plot0YCoordinates[ index ].Y 
							&& plot1YCoordinates[ index - 1 ].Y < plot0YCoordinates[ index - 1 ].Y ) )
					{
						// Taken when the lines touch or when their vertical order flips between
						// index − 1 and index. The current polygon is closed at the crossing
						// point.
						endOfTrendZone = false;
						// On a flip, the exact crossing between the two bars is computed; on a
						// touch, the shared point itself is used.
						var intersection = plot0YCoordinates[ index ].Y != plot1YCoordinates[ index ].Y ? FindIntersection(
							plot0YCoordinates[ index - 1 ], plot0YCoordinates[ index ],
							plot1YCoordinates[ index - 1 ], plot1YCoordinates[ index ]) : plot0YCoordinates[ index ];
						
						forFigureCoordinates.Add(intersection);
						
						// again from the current point to recorded
						for (int indexOfLine = index - 1; indexOfLine >= prevIndex; indexOfLine--)
						{
							// Runs back along the second series so the polygon closes on itself.
							forFigureCoordinates.Add(plot1YCoordinates[indexOfLine]);
						}
						
						// Y grows downward on screen, so a smaller first-series Y means MainLine
						// was above and the upper colour is used.
						var figure = new SharpDXFigure(forFigureCoordinates.ToArray(), 
							plot0YCoordinates[ index - 1 ].Y < plot1YCoordinates[ index - 1 ].Y ? upperColor : lowerColor);
						
						regionFigures.Add(figure);
						forFigureCoordinates.Clear();
					
						// After a flip, the next polygon starts with the second series point, the
						// crossing point and the first series point at this bar.
						if (plot0YCoordinates[ index ].Y != plot1YCoordinates[ index ].Y)
						{
							// set beginning of region (of next trend)
							forFigureCoordinates.Add(plot1YCoordinates[ index ]);
							forFigureCoordinates.Add(intersection);
							forFigureCoordinates.Add(plot0YCoordinates[ index ]);
						}
						else
						{
							// After a touch, nothing is seeded; the next point where the lines
							// differ restarts the polygon from the previous bar.
							endOfTrendZone 	= true;
						}
						
						// The next polygon's return path along the second series stops at this
						// bar.
						prevIndex = index;
					}
                // last point
                else if( index == plot0YCoordinates.Count - 1 )
                {
                    // Closes the last polygon with the last first-series point, then walks the
                    // second series back from here; its colour comes from the order at this point.
                    forFigureCoordinates.Add(plot0YCoordinates[ index ]);

                    // from the end to beginning of the trend zone
                    for (int indexOfLine = index; indexOfLine >= prevIndex; indexOfLine--)
                        forFigureCoordinates.Add(plot1YCoordinates[indexOfLine]);
                    
					var lastFigure = new SharpDXFigure(forFigureCoordinates.ToArray(), 
							plot0YCoordinates[ index ].Y < plot1YCoordinates[ index ].Y ? upperColor : lowerColor);
					regionFigures.Add(lastFigure);
					forFigureCoordinates.Clear();
                    break;
                }
				// normal point in trend zone
                else if( plot0YCoordinates[ index ].Y != plot1YCoordinates[ index ].Y )
                {
                    // calculate intersection between the first previous point and the first lines 
                    if( endOfTrendZone )
                    {
                        // Following a touch, the touch point starts the new polygon and becomes
                        // its return end.
                        forFigureCoordinates.Add(plot0YCoordinates [ index - 1 ]);
                        prevIndex = index - 1;
                    }
                    // An ordinary point just extends the forward edge along the first series.
                    forFigureCoordinates.Add(plot0YCoordinates[ index ]);
                    endOfTrendZone = false;
                }
            }
					
            // Draw all regions
            foreach( SharpDXFigure figure in regionFigures )
            {
                // Filled only after all polygons have been built, in the order they were cut.
                DrawFigure( figure );
            }
        }
		#region Properties
		
		#region Properties
	
		[NinjaScriptProperty]
		[Display(Name="Display Region Only", Description="", Order=1, GroupName="Parameters")]
		public bool bDisplayRegionOnly
		{ get; set; }
		
		/// <summary>
		/// Read once in DataLoaded; changing it later does nothing until data reloads.
		/// </summary>
		[Display(Name="Adjust Chart Margins", Description="If set TRUE, chart margins will be forced to include the region area. Overrides user defined margin", Order=2, GroupName="Parameters")]
		[NinjaScriptProperty]
		public bool bAdjustBarMargins
		{ get; set; }
		
		/// <summary>
		/// Read by SetOpacity as a percentage when a region brush is assigned; changing it alone
		/// does not restyle brushes already set.
		/// </summary>
		[NinjaScriptProperty]
		[Display(Name="Region Color Opacity", Description="", Order=6, GroupName="Parameters")]
		[Range(1, int.MaxValue)]
		public int nRegionColorOpacity
		{ get; set; }
		
		/// <summary>
		/// The setter stores the brush and then replaces it with a frozen copy at the region
		/// opacity.
		/// </summary>
		[NinjaScriptProperty]
		[XmlIgnore]		
		[Display(Name="Region Color Up", Description="Region area color up; i.e. the color of the positive Region.", Order=7, GroupName="Parameters")]
		public Brush RegionColorUp
		{
			get { return dxmBrushes["RegionColorUp"].MediaBrush; }
			set
			{
				dxmBrushes["RegionColorUp"].MediaBrush 					= value;
				SetOpacity("RegionColorUp");
			}
		}
		
        /// <summary>
        /// The string form is what gets saved, since the Brush property is XmlIgnore; loading it
        /// runs the setter above, opacity included.
        /// </summary>
        [Browsable(false)]
        public string RegionColorUpSerializable
        {
            get { return Serialize.BrushToString(RegionColorUp); }
            set { RegionColorUp = Serialize.StringToBrush(value); }
        }
		
		[Display(Name="Region Color Down", Description="Region area color down; i.e. the color of the negative Region.", Order=7, GroupName="Parameters")]
		[NinjaScriptProperty]
		[XmlIgnore]
		public Brush RegionAreaColorDown
		{
			get { return dxmBrushes["RegionAreaColorDown"].MediaBrush; }
			set
			{
				dxmBrushes["RegionAreaColorDown"].MediaBrush 			= value;
				SetOpacity("RegionAreaColorDown");
			}
		}

        [Browsable(false)]
        public string RegionAreaColorDownSerializable
        {
            get { return Serialize.BrushToString(RegionAreaColorDown); }
            set { RegionAreaColorDown = Serialize.StringToBrush(value); }
        }

		/// <summary>
		/// Number of bars the region in OnRender is shifted right; it also sets the margin width
		/// when bAdjustBarMargins is on.
		/// </summary>
		[Display(Name="Region Displacement", Description="", Order=8, GroupName="Parameters")]
		[Range(0, int.MaxValue)]
		[NinjaScriptProperty]
		public int nPlotsRegionDisplacement
		{ get; set; }
		
		/// <summary>
		/// When false, OnRender skips the whole panel, labels included.
		/// </summary>
		private bool bDisplayTrendBar = true;
		
		
		[Display(ResourceType = typeof(Custom.Resource), Name = "Display Trend Bar", GroupName = "Trend Bar", Order = 1)]
		public bool DisplayTrendBar
		{
			get { return bDisplayTrendBar; }
			set { bDisplayTrendBar = value; }
		}
		
		private bool bDisplaySignalOne = true;
		
		[Display(ResourceType = typeof(Custom.Resource), Name = "Display Signal 1", GroupName = "Trend Bar", Order = 2)]
		public bool DisplaySignalOne
		{
			get { return bDisplaySignalOne; }
			set { bDisplaySignalOne = value; }
		}
		
		private bool bDisplaySignalTwo = true;
		
		[Display(ResourceType = typeof(Custom.Resource), Name = "Display Signal 2", GroupName = "Trend Bar", Order = 3)]
		public bool DisplaySignalTwo
		{
			get { return bDisplaySignalTwo; }
			set { bDisplaySignalTwo = value; }
		}
		
		private bool bDisplaySignalThree = true;
		
		[Display(ResourceType = typeof(Custom.Resource), Name = "Display Signal 3", GroupName = "Trend Bar", Order = 4)]
		public bool DisplaySignalThree
		{
			get { return bDisplaySignalThree; }
			set { bDisplaySignalThree = value; }
		}
		
		
		private bool bDisplaySignalFour = true;
		
		[Display(ResourceType = typeof(Custom.Resource), Name = "Display Signal 4", GroupName = "Trend Bar", Order = 5)]
		public bool DisplaySignalFour
		{
			get { return bDisplaySignalFour; }
			set { bDisplaySignalFour = value; }
		}
		
		/// <summary>
		/// Unlike the region brushes, no opacity is applied here; the DX copy is made in
		/// OnRenderTargetChanged.
		/// </summary>
		[XmlIgnore]
	    [Display(Name="Up Trend", Order = 6, GroupName = "Trend Bar" )]
		public Brush pBullBrush
        {
			get { return dxmBrushes["pBullBrush"].MediaBrush; }
            set { 
				dxmBrushes["pBullBrush"].MediaBrush = value;
			}
        }

		[Browsable(false)]
		public string pBullBrushSerializable
		{
			get { return Serialize.BrushToString(pBullBrush); }
			set { pBullBrush = Serialize.StringToBrush(value); }
		}
		
		[XmlIgnore]
		[Display(Name="Down Trend", Order = 7, GroupName = "Trend Bar")]
		public Brush pBearBrush
        {
			get { return dxmBrushes["pBearBrush"].MediaBrush; }
            set { 
				dxmBrushes["pBearBrush"].MediaBrush = value;
			}
        }

		[Browsable(false)]
		public string pBearBrushSerializable
		{
			get { return Serialize.BrushToString(pBearBrush); }
			set { pBearBrush = Serialize.StringToBrush(value); }
		}
		
		[XmlIgnore]
		[Display(Name="Undecided", Order = 8, GroupName = "Trend Bar")]
		public Brush pNeutralBrush
        {
			get { return dxmBrushes["pNeutralBrush"].MediaBrush; }
            set { 
				dxmBrushes["pNeutralBrush"].MediaBrush = value;
			}
        }

		[Browsable(false)]
		public string pNeutralBrushSerializable
		{
			get { return Serialize.BrushToString(pNeutralBrush); }
			set { pNeutralBrush = Serialize.StringToBrush(value); }
		}
		
		[XmlIgnore]
		[Display( Name="Font Color", Order = 9, GroupName = "Trend Bar" )]
		public Brush pFontBrush
        {
			get { return dxmBrushes["pFontBrush"].MediaBrush; }
            set { 
				dxmBrushes["pFontBrush"].MediaBrush = value;
			}
        }
		
		[Browsable(false)]
		public string pFontBrushSerializable
		{
			get { return Serialize.BrushToString(pFontBrush); }
			set { pFontBrush = Serialize.StringToBrush(value); }
		}
		
		[XmlIgnore]
		[Display( Name="Outline Color", Order = 10, GroupName = "Trend Bar")]
		public Brush pOutLineBrush
        {
			get { return dxmBrushes["pOutLineBrush"].MediaBrush; }
            set { 
				dxmBrushes["pOutLineBrush"].MediaBrush = value;
			}
        }
		
		[Browsable(false)]
		public string pOutLineBrushSerializable
		{
			get { return Serialize.BrushToString(pOutLineBrush); }
			set { pOutLineBrush = Serialize.StringToBrush(value); }
		}
		/// <summary>
		/// Gets the VWAP values.
		/// </summary>
		[XmlIgnore]
		[Browsable(false)]
		public Series<double> MainLine
		{
			// Plot order from SetDefaults: index 0 is MainLine, 1 is LeapLine, 2 is
			// InstitutionLine.
			get { return Values[0]; }
		}
		
		[XmlIgnore]
		[Browsable(false)]
		public Series<double> LeapLine
		{
			get { return Values[1]; }
		}
			
		[XmlIgnore]
		[Browsable(false)]
		public Series<double> InstitutionLine
		{
			get { return Values[2]; }
		}
					
		
		/// <summary>
		/// Gets or sets the MainLine uptrend color.
		/// </summary>
		private System.Windows.Media.Brush pPreviousDayCloseColor = Brushes.DeepPink;
		
		[XmlIgnore]
		[Display(ResourceType = typeof(Custom.Resource), Name = "MainLine Uptrend Color", GroupName = "MainLine Parameters", Order = 16)]
		public Brush PreviousDayCloseColor
		{
			get { return pPreviousDayCloseColor; }
			set { pPreviousDayCloseColor = value; }
		}
		
		[Browsable(false)]
		public string pPreviousDayCloseColorSerialize
		{
			get { return Serialize.BrushToString(pPreviousDayCloseColor); }
			set { pPreviousDayCloseColor = Serialize.StringToBrush(value); }
		}		
		
		/// <summary>
		/// Gets or sets the MainLine downtrend color.
		/// </summary>
		private System.Windows.Media.Brush pVWAPDownTrendColor = Brushes.BlueViolet;
		
		[Display(ResourceType = typeof(Custom.Resource), Name = "MainLine DownTrend Color", GroupName = "MainLine Parameters", Order = 17)]
		[XmlIgnore]
		public Brush VWAPDownTrendColor
		{
			get { return pVWAPDownTrendColor; }
			set { pVWAPDownTrendColor = value; }
		}
		
		[Browsable(false)]
		public string pVWAPDownTrendColorSerialize
		{
			get { return Serialize.BrushToString(pVWAPDownTrendColor); }
			set { pVWAPDownTrendColor = Serialize.StringToBrush(value); }
		}
		
		/// <summary>
		/// Gets or sets the MainLineWidth parameter value.
		/// </summary>
		
		private int nPreviousDayCloseLineWidth = 4;
		
		
		/// <summary>
		/// Clamped to at least 1; applied to the plot in Configure.
		/// </summary>
		[Display( Name="MainLine  Line Width", Order = 18, GroupName = "MainLine Parameters")]
		public int PreviousDayCloseLineWidth
		{
			get { return nPreviousDayCloseLineWidth; }
			set { nPreviousDayCloseLineWidth = Math.Max(1, value); }
		}
		
		private DashStyleHelper eMainLineLineStyle;
		
		[Display(ResourceType = typeof(Custom.Resource), Name = "MainLine Line Style", GroupName = "MainLine Parameters", Order = 19)]
		public DashStyleHelper MainLineLineStyle
		{
			get { return eMainLineLineStyle; }
			set { eMainLineLineStyle = value; }
		}

		/// <summary>
		/// Gets or sets the MainLinePlotStyle parameter value.
		/// </summary>
		private PlotStyle eMainLinePlotStyle = PlotStyle.Cross;
		
		[Display(ResourceType = typeof(Custom.Resource), Name = "MainLine Plot Style", GroupName = "MainLine Parameters", Order = 20)]
		public PlotStyle MainLinePlotStyle
		{
			get { return eMainLinePlotStyle; }
			set { eMainLinePlotStyle = value; }
		}
		
		/// <summary>
		/// Gets or sets the LeapLine uptrend color.
		/// </summary>
		private System.Windows.Media.Brush pLeapLineUpColor = Brushes.DeepPink;
		
		[Display(ResourceType = typeof(Custom.Resource), Name = "LeapLine Uptrend Color", GroupName = "LeapLine Parameters", Order = 16)]
		[XmlIgnore]
		public Brush LeapLineUpColor
		{
			get { return pLeapLineUpColor; }
			set { pLeapLineUpColor = value; }
		}
		
		[Browsable(false)] 
		public string pLeapLineUpSerialize
		{
			get { return Serialize.BrushToString(pLeapLineUpColor); }
			set { pLeapLineUpColor = Serialize.StringToBrush(value); }
		}		
		
		/// <summary>
		/// Gets or sets the LeapLine downtrend color.
		/// </summary>
		private System.Windows.Media.Brush pLeapLineDownTrendColor = Brushes.BlueViolet;
		
		[Display(ResourceType = typeof(Custom.Resource), Name = "LeapLine DownTrend Color", GroupName = "LeapLine Parameters", Order = 17)]
		[XmlIgnore]
		public Brush LeapLineDownTrendColor
		{
			get { return pLeapLineDownTrendColor; }
			set { pLeapLineDownTrendColor = value; }
		}
		
		[Browsable(false)]
		public string pLeapLineDownTrendColorSerialize
		{
			get { return Serialize.BrushToString(pLeapLineDownTrendColor); }
			set { pLeapLineDownTrendColor = Serialize.StringToBrush(value); }
		}
		
		/// <summary>
		/// Gets or sets the LeapLineWidth parameter value.
		/// </summary>
		private int nLeapLineWidth = 4;
		
		[Display( Name="LeapLine Line Width", Order = 18, GroupName = "LeapLine Parameters")]
		public int LeapLineWidth
		{
			get { return nLeapLineWidth; }
			set { nLeapLineWidth = Math.Max(1, value); }
		}
		
		private DashStyleHelper eLeapLineLineStyle;
		
		[Display(ResourceType = typeof(Custom.Resource), Name = "LeapLine  Line Style", GroupName = "LeapLine Parameters", Order = 19)]
		public DashStyleHelper LeapLineLineStyle
		{
			get { return eLeapLineLineStyle; }
			set { eLeapLineLineStyle = value; }
		}
		
		
		/// <summary>
		/// Gets or sets the LeapLinePlotStyle parameter value.
		/// </summary>
		private PlotStyle eLeapLinePlotStyle = PlotStyle.Line;
		
		[Display(ResourceType = typeof(Custom.Resource), Name = "LeapLine Plot Style", GroupName = "LeapLine Parameters", Order = 20)]
		public PlotStyle LeapLinePlotStyle
		{
			get { return eLeapLinePlotStyle; }
			set { eLeapLinePlotStyle = value; }
		}
		
		private int nLeapLineCloudOpacity = 15;
		
		/// <summary>
		/// Passed as the opacity of every Draw.Region cloud; negative input is clamped to 0.
		/// </summary>
		[Display(Name="Cloud Opacity", Order=0, GroupName="Cloud Parameters")]
		public int LeapLineCloudOpacity
		{
			get { return nLeapLineCloudOpacity; }
			set { nLeapLineCloudOpacity = Math.Max(0, value); }
		}
		
		private bool bDisplayWariningCandleCloud = true;
					
		[Display(ResourceType = typeof(Custom.Resource), Name = "Display Warning Cloud Color", GroupName = "Cloud Parameters", Order = 1)]
		public bool DisplayWariningCandleCloud
		{
			get { return bDisplayWariningCandleCloud; }
			set { bDisplayWariningCandleCloud = value; }
		}
					
		private System.Windows.Media.Brush pLeapLineUpTrendCloudWarningColor = Brushes.Green;
		
		[XmlIgnore]
		[Display(ResourceType = typeof(Custom.Resource), Name = "LeapLine UpTrend Color", GroupName = "Cloud Parameters", Order = 2)]
		public Brush LeapLineUpTrendCloudWarningColor
		{
			get { return pLeapLineUpTrendCloudWarningColor; }
			set { pLeapLineUpTrendCloudWarningColor = value; }
		}
		
		[Browsable(false)]
		public string pLeapLineUpTrendCloudWarningColorSerialize
		{
			get { return Serialize.BrushToString(pLeapLineUpTrendCloudWarningColor); }
			set { pLeapLineUpTrendCloudWarningColor = Serialize.StringToBrush(value); }
		}
		
		private System.Windows.Media.Brush pLeapLineDownTrendCloudWarningColor = Brushes.Red;
		
		[Display(ResourceType = typeof(Custom.Resource), Name = "LeapLine DownTrend Color", GroupName = "Cloud Parameters", Order = 2)]
		[XmlIgnore]
		public Brush LeapLineDownTrendCloudWarningColor
		{
			get { return pLeapLineDownTrendCloudWarningColor; }
			set { pLeapLineDownTrendCloudWarningColor = value; }
		}
		
		[Browsable(false)]
		public string pLeapLineDownTrendCloudWarningColorSerialize
		{
			get { return Serialize.BrushToString(pLeapLineDownTrendCloudWarningColor); }
			set { pLeapLineDownTrendCloudWarningColor = Serialize.StringToBrush(value); }
		}
					
		private System.Windows.Media.Brush pLeapLineDownCloudWarningColor = Brushes.Yellow;

		[Display(ResourceType = typeof(Custom.Resource), Name = "LeapLine Warning Color", GroupName = "Cloud Parameters", Order = 2)]
		[XmlIgnore]
		public Brush LeapLineDownCloudWarningColor
		{
			get { return pLeapLineDownCloudWarningColor; }
			set { pLeapLineDownCloudWarningColor = value; }
		}
		
		[Browsable(false)]
		public string pLeapLineDownCloudWarningColorSerialize
		{
			get { return Serialize.BrushToString(pLeapLineDownCloudWarningColor); }
			set { pLeapLineDownCloudWarningColor = Serialize.StringToBrush(value); }
		}
		
		/// <summary>
		/// Gates the alert in OnBarUpdate; when false, the count still resets whenever price is out
		/// of range.
		/// </summary>
		[Display(ResourceType = typeof(Custom.Resource), Name = "Play Alert Sound", GroupName = "Alert", Order = 0)]
		public bool PlayAlert
		{
			get { return bPlayAlert; }
			set { bPlayAlert = value; }
		}
		
		private int nNumberOfRings = 5;
		
		/// <summary>
		/// Clamped to at least 1, so an enabled alert plays at least once per approach.
		/// </summary>
		[Display(Name="Repeat Number of Times", Order=1, GroupName="Alert")]
		public int NumberOfRings
		{
			
			get { return nNumberOfRings; }
			set { nNumberOfRings = Math.Max(1, value); }
		}
		
		private int nTicksAway = 12;
					
		/// <summary>
		/// Distance in ticks between Close and MainLine below which the alert may sound; clamped to
		/// at least 1.
		/// </summary>
		[Display(Name="Ticks Away", Order=2, GroupName="Alert" )]
		public int TicksAway
		{
			get { return nTicksAway; }
			set { nTicksAway = Math.Max(1, value); }
		}
		
		
		/// <summary>
		/// Passed to PlaySound each time the alert sounds.
		/// </summary>
		[PropertyEditor("NinjaTrader.Gui.Tools.FilePathPicker", Filter = "Wav Files (*.wav)|*.wav")]
		[Display(Name="Buy Re entry Alert sound", Order=4, GroupName="Alert")]
		public string sBuyReEntrySoundFile
		{ get; set; }
		
		private bool bDisplayInstitutionLine;
		
		/// <summary>
		/// When false, InstitutionLine still gets its values and is painted transparent bar by bar.
		/// </summary>
		[Display(ResourceType = typeof(Custom.Resource), Name = "Show Institution Line", GroupName = "Institution Line", Order = 0)]
		public bool DisplayInstitutionLine
		{
			get { return bDisplayInstitutionLine; }
			set { bDisplayInstitutionLine = value; }
		}
		
		[Display(ResourceType = typeof(Custom.Resource), Name = "Institution Line Color", GroupName = "Institution Line", Order = 1)]
		[XmlIgnore]
		public Brush InstitutionLineColor
		{
			get { return pInstitutionLineColor; }
			set { pInstitutionLineColor = value; }
		}
		
		[Browsable(false)] 
		public string pInstitutionLineColorSerialize
		{
			get { return Serialize.BrushToString(pInstitutionLineColor); }
			set { pInstitutionLineColor = Serialize.StringToBrush(value); }
		}	
		
		private System.Windows.Media.Brush pInstitutionLineColor = Brushes.RoyalBlue;
		
		
		private System.Windows.Media.Brush pInstitutionStrengthiningColor = Brushes.Green;
		
		/// <summary>
		/// Used only on bars where the 800 EMA's 10-bar angle is between −5° and 0° and it rose
		/// since the last bar.
		/// </summary>
		[Display(ResourceType = typeof(Custom.Resource), Name = "Institution Strengthening Color", GroupName = "Institution Line", Order = 1)]
		[XmlIgnore]
		public Brush InstitutionStrengthiningColor
		{
			get { return pInstitutionStrengthiningColor; }
			set { pInstitutionStrengthiningColor = value; }
		}
		
		[Browsable(false)] 
		public string pInstitutionStrengthiningColorSerialize
		{
			get { return Serialize.BrushToString(pInstitutionStrengthiningColor); }
			set { pInstitutionStrengthiningColor = Serialize.StringToBrush(value); }
		}	
		
		private System.Windows.Media.Brush pInstitutionWeakeningColor = Brushes.Red;
		
		[Display(ResourceType = typeof(Custom.Resource), Name = "Institution Weakening Color", GroupName = "Institution Line", Order = 1)]
		[XmlIgnore]
		public Brush InstitutionWeakeningColor
		{
			get { return pInstitutionWeakeningColor; }
			set { pInstitutionWeakeningColor = value; }
		}
		
		[Browsable(false)] 
		public string pInstitutionWeakeningColorSerialize
		{
			get { return Serialize.BrushToString(pInstitutionWeakeningColor); }
			set { pInstitutionWeakeningColor = Serialize.StringToBrush(value); }
		}	
		
		private int nInstitutionLineWidth = 3;
		
		[Display(ResourceType = typeof(Custom.Resource), Name = "Institution Line Width", GroupName = "Institution Line", Order = 3)]
		public int InstitutionLineWidth
		{
			get { return nInstitutionLineWidth; }
			set { nInstitutionLineWidth = Math.Max(1, value); }
		}
		
		private DashStyleHelper eInstitutionLineStyle = DashStyleHelper.DashDot;
		
		[Display(ResourceType = typeof(Custom.Resource), Name = "Institution Line Style", GroupName = "Institution Line", Order = 4)]
		public DashStyleHelper InstitutionLineStyle
		{
			get { return eInstitutionLineStyle; }
			set { eInstitutionLineStyle = value; }
		}
		#endregion
		
		#endregion
	}
}
