/*
 * Models one printable sheet as a zoomable container. The logical page settings give the outer
 * bounds, used for location and default viewport, and the inner bounds, used for hit testing,
 * clipping children and rescaling them. Physical printer settings and an overlap are pushed into a
 * page division object that splits the sheet into printer pages for drawing and page queries.
 * SetPageParameters applies settings and overlap as one host action between BeginInit and EndInit,
 * optionally rescaling children. The drawing overrides decide per draw action which background,
 * border and decorations appear, and a stack lets callers replace the virtual-units-per-real-unit
 * factor temporarily and restore it in LIFO order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Collections;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.EventsHandling;
using BriveVik.Common.Graphics;
using BriveVik.Common.Graphics.Clipping;
using BriveVik.Common.Graphics.Metric;
using BriveVik.Common.Hierarchy;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Printing;
using BriveVik.Common.Serialization;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.WindowlessComponents.Special.Predefined.Paging;
using BriveVik.WindowlessComponents.Special.Properties;
using BriveVik.WindowlessComponents.Special.Special.Zoomautomatik;
using ParallelogramF = BriveVik.Drawing.Drawing2D.ParallelogramF;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;
using Resources = BriveVik.WindowlessComponents.Special.Properties.Resources;



namespace BriveVik.WindowlessComponents.Special.Predefined
{
	/// <summary>
	/// <para xml:lang="de">Das entspricht einer Seite</para>
	/// </summary>
	[PreventDeletion]
	[FixedLocation]
	[PreventReorder]
	[PreventChangeVisible]
	[DefaultResourceClass(typeof(Resources))]
	public class Paper : WindowlessZoomableContainer, ICommandSupport, IIconProvider, IGeometricFormatter, IMeasurementComponent, IOutputMeasurementComponentEx, IOutputMeasurementComponent, IZoomautomaticController, IModifiedOutputMeasurementSection
	{
		/// <summary>
		/// Starts as null and is filled from the default printer on the first read of
		/// PhysicalPageSettings.
		/// </summary>
		private BriveVik.Common.Printing.DeviceIndependentPageSettings m_physicalPageSettings;
		/// <summary>
		/// Source of Bounds, UsableArea, UsableUserArea and the default viewports, so it must be
		/// assigned (InitDefault does it in the constructor) before any of them is read.
		/// </summary>
		private BriveVik.Common.Printing.DeviceIndependentPageSettings m_logicalPageSettings;

		public Paper()
		{
			#region Wrapper calls
			// The field already holds 1, so the private setter sees no change and
			// InformOutputMeasurementChanged is not called during construction.
			SetVirtualUnitsPerRealUnit(1f);
			this.Caption = Resources.Blatt_Objekt_Defname;
			this.m_physicalPageSettings = null;
			// Field initializers have already created m_pageDivision, so the LogicalPageSettings
			// setter reached from here can push the settings into it.
			InitDefault();
			this.m_borderStyle = new Pen(Color.Gray, 0.1f);
			this.m_fillStyle = new SolidBrush(Color.White);
			this.m_bRasterSupported = true;
			// These checks expect the raster defaults of 1 returned by GetDefaultRasterWidth and
			// GetDefaultRasterHeight.
			TraceHelper.Assert(this.RasterWidth == 1f);
			TraceHelper.Assert(this.RasterHeight == 1f);

			// The event is static, so every Paper subscribes to the same one, and assigning
			// PenForMargins invalidates all of them.
			PenForMarginsChangedEvent += PenForMarginsChanged;
			#endregion

			// The checks expect the NoMove and NoSize overrides below to leave the page neither
			// movable nor sizable.
			TraceHelper.Assert(!((IWindowlessComponent)this).IsMoveable());
			TraceHelper.Assert(!((IWindowlessComponent)this).IsSizable());
		}

		protected override float GetDefaultRasterHeight()
		{
			return 1F;
		}

		protected override float GetDefaultRasterWidth()
		{
			return 1F;
		}

		/// <summary>
		/// Empty, so the page creates no custom signature scaling controller of its own here.
		/// </summary>
		protected override void CreateCustomSignatureScalingController()
		{
		}

		/// <summary>
		/// Empty, so the page creates no custom visibility controller of its own here.
		/// </summary>
		protected override void CreateCustomVisibilityController()
		{
		}

		public override void Dispose()
		{
			WindowlessComponentTrace.TraceInformation("Paper.Dispose()\n");
			// Drops all MetricChanged subscribers before the base class is disposed.
			this.MetricChanged = null;

			base.Dispose();
		}


		#region Page Parameters
		/// <summary>
		/// Overlap between printer pages in centimetres; the Overlap setter clamps it to half the
		/// inner bounds.
		/// </summary>
		private SizeF m_overlap = new SizeF(2, 2); // cm
		/// <summary>
		/// Receives the logical settings, physical settings and overlap from their setters and
		/// answers the page count, rows, columns and page positions.
		/// </summary>
		private PageDivision m_pageDivision = new PageDivision();
		/// <summary>
		/// Read by OnResize to decide whether children are scaled when the location changes.
		/// </summary>
		private bool m_bScaleElementsOnResize;
		private System.ComponentModel.TypeConverter cmConverter = new SizeFloatConverterCm();

		public void InitDefault()
		{
			InitDefault(DeviceIndependentPageSettings.Default);
		}

		/// <summary>
		/// The settings are assigned first because Bounds, used for the new location, reads them;
		/// then the page's view and, for a WindowlessRoot parent, the parent's view are reset.
		/// </summary>
		public void InitDefault(DeviceIndependentPageSettings dips)
		{
			LogicalPageSettings = dips;
			this.Location = new ParallelogramF(Bounds);
			ResetView();
			if (this.Parent != null && (this.Parent is WindowlessRoot))
				((WindowlessRoot)this.Parent).ResetView();
		}


		public RectangleF Bounds
		{
			get { return LogicalPageSettings.OuterBounds; }
		}

		/// <summary>
		/// The inner bounds of the logical settings, that is the sheet without its margins.
		/// </summary>
		public override ParallelogramF UsableArea
		{
			get { return new ParallelogramF(this.m_logicalPageSettings.InnerBounds); }
		}

		/// <summary>
		/// A point outside the inner bounds never reaches the children, even when the base test
		/// would allow it.
		/// </summary>
		protected override bool InternalShouldGetAtProcessChilds(GetAtEventArgs e)
		{
			if (!base.InternalShouldGetAtProcessChilds(e))
				return false;

			if (!UsableArea.Contains((e.Point)))
				return false;

			return true;
		}


		public DeviceIndependentPageSettings PhysicalPageSettings
		{
			// Setting null makes the next read ask for the default printer's settings again.
			get
			{
				if (this.m_physicalPageSettings == null)
				{
					this.m_physicalPageSettings = DeviceIndependentPageSettings.GetForDefaultPrinter();
				}
				return this.m_physicalPageSettings;
			}
			set
			{
				this.m_physicalPageSettings = value;
				this.m_pageDivision.PhysicalPageSettings = this.m_physicalPageSettings;
				// Only the page division drawing uses the physical settings, so a repaint is
				// needed only while it is shown.
				if (this.m_bDrawPageDivision)
					Invalidate();
			}
		}

		public BriveVik.Common.Printing.DeviceIndependentPageSettings LogicalPageSettings
		{
			get { return this.m_logicalPageSettings; }
			set
			{
				// The change event gets the old and new value before the field is overwritten; the
				// overlap is not clamped again here.
				RaisePropertyChanged("LogicalPageSettings", m_logicalPageSettings, value);
				this.m_logicalPageSettings = value;
				this.m_pageDivision.LogicalPageSettings = this.m_logicalPageSettings;
				Invalidate();
				RaiseMetricChanged();
			}
		}

		public void SetPageParameters(BriveVik.Common.Printing.DeviceIndependentPageSettings newLogicalSettings,
			BriveVik.Common.Printing.DeviceIndependentPageSettings newPhysicalSettings,
			SizeF fNewOverlap,
			bool bScaleOnResize)
		{
			// Without an interactive host nothing is applied at all.
			IInteractiveWindowlessHost host = this.Control as IInteractiveWindowlessHost;
			if (host == null)
				return;
			host.BeginComponentAction(Resources.SeiteEinrichten);
			BeginInit();
			try
			{
				// Compared before anything is assigned, with a tolerance of 0.01, so tiny
				// arithmetic differences do not reset the views below.
				bool bNewLogicalSettingsAreOtherThanBeforeIgnoringSmallFloatingPointArithmeticErrors =
					!newLogicalSettings.Equals(LogicalPageSettings, 0.01f);

				try
				{
					// Captured before the new settings are set, because UsableArea reads the
					// logical settings.
					var plOwnViewportOld = this.UsableArea;


					// Overlap is set after the logical settings because its setter clamps against
					// their inner bounds; with an inner width of 10 an overlap width of 7 becomes
					// 5.
					PhysicalPageSettings = newPhysicalSettings;
					LogicalPageSettings = newLogicalSettings;
					Overlap = fNewOverlap;

					//implicitly fires OnResize
					bool bScaleChildElements = this.ScaleElementsOnResize;
					// Scaling is switched off for the location change so OnResize does not scale
					// children from the outer bounds; when asked for, they are scaled from the old
					// to the new usable area instead, and the flag is then restored.
					this.ScaleElementsOnResize = false;
					this.Location = new ParallelogramF(newLogicalSettings.OuterBounds);
					if (bScaleOnResize)
					{
						ScaleChildElements(plOwnViewportOld, UsableArea);
					}
					this.ScaleElementsOnResize = bScaleChildElements;
					// Views are reset only when the logical settings really changed.
					if (bNewLogicalSettingsAreOtherThanBeforeIgnoringSmallFloatingPointArithmeticErrors)
						ResetView();
				}
				finally
				{
					this.EndInit();
				}

				// The parent view is reset after EndInit, again only for a real change.
				WindowlessZoomableContainer parent = ((WindowlessComponent)this).Parent as WindowlessZoomableContainer;
				if (parent != null && bNewLogicalSettingsAreOtherThanBeforeIgnoringSmallFloatingPointArithmeticErrors)
					parent.ResetView();

				Invalidate();
				RaiseMetricChanged();
			}
			finally
			{
				// In a finally block so the host action is closed even when applying the settings
				// throws.
				host.EndComponentAction();
			}
		}



		public override MoveMode MoveMode
		{
			get { return MoveMode.NoMove; }
		}

		public override SizeMode SizeMode
		{
			get { return SizeMode.NoSize; }
		}

		public override bool CanDrag
		{
			get { return true; }
		}

		/// <summary>
		/// A page can never be inserted into any container.
		/// </summary>
		public override bool CanInsertInto(WindowlessContainer container)
		{
			return false;
		}


		public SizeF Overlap
		{
			get
			{
				return this.m_overlap;
			}
			set
			{
				// The value is stored first and then each dimension is clamped; with inner bounds
				// of 19 x 27.7, an overlap of 12 x 3 becomes 9.5 x 3. There is no lower limit.
				this.m_overlap = value;
				this.m_overlap.Width =
					Math.Min(Overlap.Width, this.LogicalPageSettings.InnerBounds.Width / 2);
				this.m_overlap.Height =
					Math.Min(Overlap.Height, this.LogicalPageSettings.InnerBounds.Height / 2);
				this.m_pageDivision.Overlap = this.m_overlap;
			}
		}


		/// <summary>
		/// The same inner bounds as UsableArea, returned as a rectangle.
		/// </summary>
		public RectangleF UsableUserArea
		{
			get { return this.m_logicalPageSettings.InnerBounds; }
		}

		/// <summary>
		/// The whole sheet including its margins, unlike UsableArea.
		/// </summary>
		public override ParallelogramF DefaultViewport
		{
			get
			{
				return new ParallelogramF(this.LogicalPageSettings.OuterBounds);
			}
		}

		public override ParallelogramF DefaultIntendedViewport
		{
			get
			{
				return new ParallelogramF(this.LogicalPageSettings.OuterBounds);
			}
		}


		/// <summary>
		/// The properties are only used during the resize event of the paper.
		/// </summary>
		public bool ScaleElementsOnResize
		{
			get { return this.m_bScaleElementsOnResize; }
			set
			{
				RaisePropertyChanged("ScaleElementsOnResize", this.m_bScaleElementsOnResize, value);
				this.m_bScaleElementsOnResize = value;
			}
		}

		/// <summary>
		/// Builds the matrix mapping the old area to the new one and moves every child through it.
		/// Children with isotropic sizing are refitted from their current location to keep their
		/// aspect ratio.
		/// </summary>
		protected void ScaleChildElements(ParallelogramF sizeOld, ParallelogramF sizeNew)
		{
			Matrix m = sizeOld.GetTransformation(sizeNew);
			foreach (WindowlessComponent wc in this.Childs)
			{
				ParallelogramF parTarget = wc.Location.Transform(m);
				// Holds the plain transformed target; PreserveAnchor is called on it with the
				// possibly refitted target, the child's anchor and its outer composite transform.
				var iso = parTarget;

				if (wc.SizeMode == SizeMode.Isotropic)
				{
					parTarget = wc.Location.IsotropicFit(parTarget);
				}

				parTarget = iso.PreserveAnchor(parTarget, wc.Anchor, wc.OuterCompositeTransform);

				wc.Location = parTarget; //just invalidates, setting the viewport isn't necessary
			}
		}

		protected override void OnResize(ParallelogramF sizeOld, ParallelogramF sizeNew)
		{
			//not really perfect:
			//better would be to keep the pages width etc. the same but change the
			//virtual page size by the difference of the available area, so
			//e.g. in the y axis: if you get shrinked at the min size, your virtual height 
			//increases - but this change is only noticable when turning the paper setting off
			//and on so for now the ability of scaling is better than a perfekt working solution

			PointF ptLocationBeforeResize = Viewport.Origin;
			// The viewport origin taken before the base resize is put back afterwards, so the
			// visible position of the page content does not jump.
			base.OnResize(sizeOld, sizeNew);
			if (m_bScaleElementsOnResize)
			{
				ScaleChildElements(sizeOld, sizeNew);
			}
			Viewport.Origin = ptLocationBeforeResize;
		}
		#endregion Page Parameters


		#region Real World measures
		/// <summary>
		/// Host output resolution in dots per inch (96 without a host) times the inch length of one
		/// centimetre; at 96 dpi that is 96 x 0.3937, about 37.8 pixels per centimetre.
		/// </summary>
		private float ResolutionPixPerCm
		{
			get
			{
				IWindowlessHost host = this.Control;
				float resX = host == null ? 96 : host.GetOutputResolution().Width;

				float maxUnitsPerPixel =
					resX * 1f.ChangeUnit(Unit, MetricUnit.Inch);

				return maxUnitsPerPixel;
			}
		}

		/// <summary>
		/// Builds the transform the parent would have for the given viewport and divides its x
		/// scale by the pixels per centimetre; at 96 dpi a scale of 75.6 gives 200. Without a
		/// zoomable parent the result is 100.
		/// </summary>
		public float GetZoomPercent(ParallelogramF parentViewport)
		{
			//the current tables are always bound to paper
			WindowlessZoomableContainer parent = this.Parent as WindowlessZoomableContainer;
			if (parent == null)
				return 100;

			Matrix m = CalculateTransform(parentViewport, parent.Location);
			float val = m.Elements[0];

			float fResult = 100 * val / ResolutionPixPerCm;

			return fResult;
		}

		/// <summary>
		/// Same calculation as GetZoomPercent but with the parent's current transform.
		/// </summary>
		public float GetCurrentZoomPercent()
		{
			//the current tables are always bound to paper
			WindowlessZoomableContainer parent = this.Parent as WindowlessZoomableContainer;
			if (parent == null)
				return 100;

			Matrix m = parent.Transform;
			float val = m.Elements[0];

			float fResult = 100 * val / ResolutionPixPerCm;

			return fResult;
		}

		// p in %
		public void ZoomPercent(float p)
		{
			if (p <= 0)
			{
				throw new ArgumentOutOfRangeException("p");
			}

			//the current tables are always bound to paper
			WindowlessZoomableContainer parent = this.Parent as WindowlessZoomableContainer;
			if (parent == null)
				return;

			Matrix m = parent.Transform;
			float val = m.Elements[0];

			// The parent viewport is scaled by currentScale / targetScale. At 96 dpi, to go to 200
			// % from a scale of 37.8 the factor is 37.8 / 75.6 = 0.5, so half as much area is
			// shown; a p of 0 or less is refused above.
			float np = p / 100;
			parent.Viewport = parent.Viewport.Scale(
				val / (ResolutionPixPerCm * np));
		}
		#endregion Real World measures


		#region Guidelines
		/// <summary>
		/// Off by default; stored as the ShowLineals attribute in XML.
		/// </summary>
		private bool m_bDrawLineals = false;

		[TypeConverter(typeof(BoolDefaultTypeConverter))]
		[CategoryRes("Darstellung")]
		[LTPropertyRes("LinealeZeichnen")]

		public bool DrawLineals
		{
			get { return this.m_bDrawLineals; }
			set
			{
				if (this.m_bDrawLineals == value)
					return;

				// The equality check above means no change event and no repaint for an unchanged
				// value.
				RaisePropertyChanged("DrawLineals", this.DrawLineals, value);
				this.m_bDrawLineals = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Draws centimetre rulers along all four edges of the outer bounds: ticks 0.5 long at
		/// whole centimetres, 0.25 long at half centimetres, and numbers for positions above 0. The
		/// pen, font and string format are disposed at the end.
		/// </summary>
		protected virtual void _DrawLineals(IGraphics g)
		{
			RectangleF rect = this.LogicalPageSettings.OuterBounds;

			Pen p = new Pen(Color.Black, 0.01f);
			Font f = new Font("Times New Roman", 0.5f, GraphicsUnit.Pixel);
			StringFormat sf = (StringFormat)StringFormat.GenericDefault.Clone();
			sf.Alignment = StringAlignment.Center;
			sf.LineAlignment = StringAlignment.Center;

			sf.FormatFlags |= StringFormatFlags.NoClip;
			sf.FormatFlags |= StringFormatFlags.FitBlackBox;

			// Runs from the truncated left to the truncated right edge; for edges 0 and 21 it
			// draws 22 ticks and labels 1 to 21, each centred in a 2-wide box just below the top
			// tick.
			for (int i = (int)rect.Left; i <= (int)rect.Right; i++)
			{
				g.DrawLine(p, i, rect.Top, i, rect.Top + 0.5f);
				g.DrawLine(p, i, rect.Bottom, i, rect.Bottom - 0.5f);

				if (i > 0)
					g.DrawString(i.ToString(), f, Brushes.Black,
											 new RectangleF(i - 1, rect.Top + 0.6f, 2, 0.6f), sf);
			}

			// Half-centimetre ticks start half a unit right of the left edge and step by one.
			for (float i = (float)rect.Left + 0.5f; i <= rect.Right; i++)
			{
				g.DrawLine(p, i, rect.Top, i, rect.Top + 0.25f);
				g.DrawLine(p, i, rect.Bottom, i, rect.Bottom - 0.25f);
			}

			for (int i = (int)rect.Top; i <= (int)rect.Bottom; i++)
			{
				g.DrawLine(p, rect.Left, i, rect.Left + 0.5f, i);
				g.DrawLine(p, rect.Right, i, rect.Right - 0.5f, i);

				if (i > 0)
				{
					// The transform is saved and restored in a finally block so the rotation
					// cannot leak into later drawing.
					IGraphicsStateEx savedState = g.SaveTransform();
					try
					{
						float fX = rect.Left + 0.9f;
						float fY = i;
						// Translating to the label point, rotating and translating back turns the
						// label by 90 degrees around that point, next to the left ruler.
						g.TranslateTransform(fX, fY);
						g.RotateTransform(90);
						g.TranslateTransform(-fX, -fY);

						g.DrawString(i.ToString(), f, Brushes.Black,
												 new RectangleF(fX - 2, fY - 0.3f, 4, 0.6f), sf);
					}
					finally
					{
						g.RestoreTransform(savedState);
					}
				}
			}

			for (float i = (float)rect.Top + 0.5f; i <= rect.Bottom; i++)
			{
				g.DrawLine(p, rect.Left, i, rect.Left + 0.25f, i);
				g.DrawLine(p, rect.Right, i, rect.Right - 0.25f, i);
			}
			p.Dispose();
			f.Dispose();
			sf.Dispose();
		}
		#endregion Guidelines

		#region Page Divison
		/// <summary>
		/// The page division queries are delegated to m_pageDivision, which holds the current
		/// settings and overlap.
		/// </summary>
		public int GetPageCols()
		{
			return this.m_pageDivision.GetPageCols();
		}

		public int GetPageRows()
		{
			return this.m_pageDivision.GetPageRows();
		}

		public int GetPageCount()
		{
			return this.m_pageDivision.GetPageCount();
		}

		public PointF GetPagetTopLeft(int n)
		{
			return this.m_pageDivision.GetPagetTopLeft(n);
		}

		private bool m_bDrawPageMargins = true;

		[TypeConverter(typeof(BoolDefaultTypeConverter))]
		[CategoryRes("Darstellung")]
		[LTPropertyRes("SeiteneinteilungZeichnen")]

		public bool DrawPageMargins
		{
			get { return this.m_bDrawPageMargins; }
			set
			{
				if (this.m_bDrawPageMargins == value)
					return;

				RaisePropertyChanged("DrawPageMargins", this.DrawPageMargins, value);
				this.m_bDrawPageMargins = value;
				Invalidate();
			}
		}


		/// <summary>
		/// Shared by all pages; the setter rejects null, ignores an equal pen and then fires the
		/// shared change event.
		/// </summary>
		private static Pen m_penMargins = new Pen(Brushes.Gray, 1);
		private static WeakEvent<EventHandler> PenForMarginsChangedEvent =
			new WeakEvent<EventHandler>();

		private void PenForMarginsChanged(object sender, EventArgs e)
		{
			Invalidate();
		}

		public static Pen PenForMargins
		{
			get { return m_penMargins; }
			set
			{
				if (value == null)
					throw new ArgumentNullException();

				if (Equals(value, m_penMargins))
					return;

				m_penMargins = value;
				PenForMarginsChangedEvent.Fire(typeof(Paper), EventArgs.Empty);
			}
		}

		protected virtual void _DrawPageMargins(IGraphics g)
		{
			// A clone is used so the shared static pen is never altered.
			Pen p = (Pen)PenForMargins.Clone();
			RectangleF rect = LogicalPageSettings.InnerBounds;

			//should always draw nice 1px lines - irrespective of the zoom
			float fz = p.Width;
			try
			{
				// The width is divided by its transformed size; with a width of 1 and a scale of
				// 37.8 pixels per unit it becomes about 0.0265 units.
				p.Width = (1 / g.Transform.TransformSize(p.Width));
				PixGraphics.DrawRectangle(g, p, rect);
			}
			finally
			{
				p.Width = fz;
				p.Dispose();
			}
		}

		private bool m_bDrawPageDivision = false;

		[TypeConverter(typeof(BoolDefaultTypeConverter))]
		[CategoryRes("Darstellung")]
		[LTPropertyRes("SeiteneinteilungZeichnen")]
		public bool DrawPageDivision
		{
			get { return this.m_bDrawPageDivision; }
			set
			{
				if (this.m_bDrawPageDivision == value)
					return;

				RaisePropertyChanged("DrawPageDivision", this.DrawPageDivision, value);
				this.m_bDrawPageDivision = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Centred format for the page numbers, built once in the static constructor.
		/// </summary>
		private static StringFormat s_sfCenter;

		static Paper()
		{
			// Registers the type description provider for Paper and builds the shared format once
			// for all instances.
			LtPropertySpecTypeDescriptionProvider.Register(typeof(Paper));

			s_sfCenter = new StringFormat();
			s_sfCenter.Alignment = StringAlignment.Center;
			s_sfCenter.LineAlignment = StringAlignment.Center;
		}

		/// <summary>
		/// Chooses a half-transparent colour by the parity of column and row: (0,0) light blue,
		/// (1,0) pink, (0,1) yellow, (1,1) green, so neighbouring pages always differ.
		/// </summary>
		private Color GetPageFillColor(int nPageX, int nPageY)
		{
			bool bYEvenNum = (nPageY % 2) == 0;
			bool bXEvenNum = (nPageX % 2) == 0;

			if (bXEvenNum && bYEvenNum)
				return Color.FromArgb(128, Color.LightBlue);
			else if (!bXEvenNum && bYEvenNum)
				return Color.FromArgb(128, Color.LightPink);
			else if (bXEvenNum && !bYEvenNum)
				return Color.FromArgb(128, Color.Yellow);
			else
				return Color.FromArgb(128, Color.LightGreen);
		}

		/// <summary>
		/// Returns left, top, right and bottom margins. Edges on the outside of the page grid use
		/// the logical margins, inner edges the printer's; in a 2 x 1 grid page 0 takes its left,
		/// top and bottom from the logical settings and its right from the physical ones.
		/// </summary>
		private float[] GetMargins(int nPageX, int nPageY, int nCols, int nRows)
		{
			float[] margins = new float[4];
			margins[0] = nPageX == (0) ? LogicalPageSettings.Margins[0] : PhysicalPageSettings.Margins[0];
			margins[1] = nPageY == (0) ? LogicalPageSettings.Margins[1] : PhysicalPageSettings.Margins[1];
			margins[2] = nPageX == nCols - 1 ? LogicalPageSettings.Margins[2] : PhysicalPageSettings.Margins[2];
			margins[3] = nPageY == nRows - 1 ? LogicalPageSettings.Margins[3] : PhysicalPageSettings.Margins[3];
			return margins;
		}

		protected virtual void _DrawPageDivision(IGraphics g)
		{
			RectangleF rect = LogicalPageSettings.OuterBounds;
			Pen p1 = new Pen(Brushes.Gray, 0.01f);
			p1.DashPattern = new float[] { 0.1f, 0.1f };

			Pen p2 = new Pen(Brushes.Gray, 0.01f);

			// If no physical settings can be obtained, even through the default-printer lookup,
			// nothing is drawn and the pens are released.
			if (PhysicalPageSettings == null)
			{
				p1.Dispose();
				p2.Dispose();
				return;
			}
			// The getter above may have filled the field without passing the setter, so the page
			// division is given the current physical settings here.
			this.m_pageDivision.PhysicalPageSettings = this.m_physicalPageSettings;
			// The font height is half the smaller printer page dimension, so the number fills much
			// of each page.
			Font f = new Font("Arial", Math.Min(PhysicalPageSettings.OuterBounds.Height, PhysicalPageSettings.OuterBounds.Width) * 0.5f, FontStyle.Italic, GraphicsUnit.Pixel);

			int nCols = this.m_pageDivision.GetPageCols();
			int nRows = this.m_pageDivision.GetPageRows();

			RectangleF rectPage = PhysicalPageSettings.OuterBounds;
			// Numbers shown on the pages start at 1, while GetPagetTopLeft takes a 0-based index.
			int nPageNum = 1;

			List<RectangleF> lstPageNettoRects = new List<RectangleF>(); // Netto bzw. das was gedruckt werden kann

			for (int y = 0; y < nRows; y++)
			{
				for (int x = 0; x < nCols; x++)
				{
					// Only the location moves; the rectangle keeps the printer page size.
					rectPage.Location = this.m_pageDivision.GetPagetTopLeft(nPageNum - 1);

					Color cFill = GetPageFillColor(x, y);


					SolidBrush b = new SolidBrush(cFill);

					// Anzeige eingezeichnter Papierbereich
					float[] fMargins = GetMargins(x, y, nCols, nRows);
					RectangleF rectPageNetto = RectangleF.FromLTRB(
						rectPage.Left + fMargins[0],
																												rectPage.Top + fMargins[1],
																												rectPage.Right - fMargins[2],
																												rectPage.Bottom - fMargins[3]);


					// Überdeckende Fläche einfärben, zählen inklusive N berücksichtigen
					IGraphicsStateEx gs = g.SaveClip();
					g.FillRectangle(b, rectPage);
					lstPageNettoRects.Add(rectPageNetto);
					g.RestoreClip(gs);



					// The number is drawn with the same half-transparent brush, centred in the
					// whole printer page.
					g.DrawString(nPageNum.ToString(), f, b, rectPage,
																												s_sfCenter);

					nPageNum++;
					b.Dispose();
				}
			}

			// Blattrand im Eckenfärben - wichtig, weil sonst kann man das Blatt mit
			// Hintergrundfarbe nur von denPixeln unterscheiden, wo die Übedeckungsflächen
			// reinzeichnen. Randspalten werden ansonsten nicht korrekt von Rändern unterschieden.
			{
				// Reads the printable rectangles in the same row-major order in which the first
				// pass stored them.
				int i = 0;
				for (int y = 0; y < nRows; y++)
				{
					for (int x = 0; x < nCols; x++)
					{
						RectangleF rectPageNetto = lstPageNettoRects[i++];
						// Alpha is forced to 255, so each outline is the opaque form of its page's
						// fill colour.
						using (Pen pPage = new Pen(Color.FromArgb(255, GetPageFillColor(x, y)), 0))
						g.DrawRectangle(
								pPage,
																																rectPageNetto.Left, rectPageNetto.Top,
																																rectPageNetto.Width, rectPageNetto.Height);
					}
				}
			}
			p1.Dispose();
			p2.Dispose();
			f.Dispose();
		}

		public bool ShowPaperFill
		{
			// Without an interactive host the paper fill always counts as shown; otherwise it
			// follows the host's ShowWorkspace. It decides the clipping, the selection hiding and
			// whether decorations and the border are drawn.
			get
			{
				//call main menu configure print/page dicision/ Papier farbig

				if (this.Control == null || !(this.Control is IInteractiveWindowlessHost))
					return true;
				else
					return ((IInteractiveWindowlessHost)this.Control).ShowWorkspace;
			}
		}

		protected override bool ClipAtLocation
		{
			get
			{
				return ShowPaperFill;
			}
		}

		public override bool HideSelection
		{
			get
			{
				return !ShowPaperFill;
			}
		}


		protected override void internalBeginDraw(PaintArgs e)
		{
			// Kept so the finally block can undo the temporary swap of the fill brush below.
			Brush bFillStyle = this.m_fillStyle;

			// Printing and exporting skip the whole background unless the matching flag is set;
			// internalEndDraw and internalDrawContent apply the same rule.
			if ((e.DrawAction == DrawAction.Print) && (!this.m_bPrintBackground))
				return;
			else if ((e.DrawAction == DrawAction.Export) && (!this.m_bExportBackground))
				return;

			try
			{
				if (e.DrawAction == DrawAction.Normal)
				{
					if (!ShowPaperFill)
					{
						if (this.m_fillStyle != null)
						{
							var vp = Parent.Viewport;
							// The parent's viewport is mapped into page coordinates, so the fill
							// covers the whole visible area rather than only the sheet, and the
							// base drawing is skipped.
							vp = vp.Transform(this.InverseTransform);
							using (var pb = new PrepareBrushInplaceScope(this.m_fillStyle))
							{
								pb.PrepareForDrawing(e.Graphics, vp.Bounds);
								e.Graphics.FillRectangle(pb.Brush, vp.Bounds);
							}
						}
						return;
					}
					if (this.m_fillStyle != null)
					{
						if (this.m_fillStyle is SolidBrush)
						{
							// A fully transparent solid fill is replaced by white for this draw
							// only; the finally block restores the original brush.
							if (((SolidBrush)this.m_fillStyle).Color.ToArgb() == (Color.Transparent.ToArgb()))
								this.m_fillStyle = new SolidBrush(Color.White);
						}
					}
				}

				base.internalBeginDraw(e);
			}
			finally
			{
				this.m_fillStyle = bFillStyle;
			}
		}

		protected override void internalEndDraw(PaintArgs e)
		{
			if ((e.DrawAction == DrawAction.Print) && (!this.m_bPrintBackground))
				return;
			else if ((e.DrawAction == DrawAction.Export) && (!this.m_bExportBackground))
				return;


			base.internalEndDraw(e);
		}

		protected override void internalDrawBorder(PaintArgs e)
		{
			if (this.m_borderStyle != null)
			{
				// The border width is reset to 0.1 on every draw; the border appears only in
				// normal drawing with the paper fill shown, never in print or export.
				this.m_borderStyle.Width = .1f;
			}
			if (e.DrawAction == DrawAction.Normal && ShowPaperFill)
				base.internalDrawBorder(e);
		}

		/// <summary>
		/// Clip state saved by BeforeDrawChilds and restored by AfterDrawChilds, so the two must be
		/// called as a pair.
		/// </summary>
		private IGraphicsStateEx m_gsSaved;

		protected internal override bool BeforeDrawChilds(PaintArgs e)
		{
			// The clip is saved even when no intersection follows, so AfterDrawChilds can restore
			// it unconditionally.
			m_gsSaved = e.Graphics.SaveClip();
			if (ClipAtLocation)
			{
				// Children are clipped to the inner bounds only while the paper fill is shown.
				e.Graphics.IntersectClip(LogicalPageSettings.InnerBounds);
			}

			return base.BeforeDrawChilds(e);
		}

		protected internal override bool AfterDrawChilds(PaintArgs e)
		{
			if (m_gsSaved == null)
				throw new InvalidOperationException("196543769: AfterDrawChilds ohne BeforeDrawChilds");

			e.Graphics.RestoreClip(m_gsSaved);
			return base.AfterDrawChilds(e);
		}


		protected override void internalDrawContentAbove(PaintArgs e)
		{
			// b is true whenever decorations must be suppressed, that is for print, export, or a
			// hidden paper fill; margins, rulers and page division are drawn in that order before
			// the base content above.
			bool b = !(e.DrawAction == DrawAction.Normal && ShowPaperFill);

			if (this.m_bDrawPageMargins && !b)
				_DrawPageMargins(e.Graphics);
			if (this.m_bDrawLineals && !b)
				_DrawLineals(e.Graphics);
			if (this.m_bDrawPageDivision && !b)
			{
				_DrawPageDivision(e.Graphics);
			}
			base.internalDrawContentAbove(e);
		}

		protected override void internalDrawContent(PaintArgs e)
		{
			if ((e.DrawAction == DrawAction.Print) && (!this.m_bPrintBackground))
				return;
			else if ((e.DrawAction == DrawAction.Export) && (!this.m_bExportBackground))
				return;

			RectangleF rect = LogicalPageSettings.OuterBounds;

			base.internalDrawContent(e);
		}

		#endregion


		/// <summary>
		/// Printed by default, while ExportBackground below is off by default; neither setter
		/// repaints because both only affect print and export.
		/// </summary>
		private bool m_bPrintBackground = true;

		[TypeConverter(typeof(BoolDefaultTypeConverter))]
		[CategoryRes("Druckeinstellungen")]
		[LTPropertyRes("BlatthintergrundDrucken")]

		public bool PrintBackground
		{
			get { return this.m_bPrintBackground; }
			set
			{
				if (this.m_bPrintBackground == value)
					return;

				RaisePropertyChanged("PrintBackground", this.PrintBackground, value);
				this.m_bPrintBackground = value;
			}
		}

		private bool m_bExportBackground = false;

		[TypeConverter(typeof(BoolDefaultTypeConverter))]
		[CategoryRes("Druckeinstellungen")]
		[LTPropertyRes("BlatthintergrundExportieren")]

		public bool ExportBackground
		{
			get { return this.m_bExportBackground; }
			set
			{
				if (this.m_bExportBackground == value)
					return;

				RaisePropertyChanged("ExportBackground", this.ExportBackground, value);
				this.m_bExportBackground = value;
			}
		}



		public override string ToString()
		{
			return Caption;
		}

		/// <summary>
		/// Always formats in centimetres with two decimals, unlike FormatPosition, which uses the
		/// current layout unit.
		/// </summary>
		protected string GetFlyByTextForElement(PointF pt)
		{
			return String.Format("{0:F2} cm / {1:F2} cm", pt.X, pt.Y);
		}

		#region ICommandSupport Member

		private void AddCommands()
		{
		}
		#endregion

		#region XmlSupport

		public override void ReadXml(XmlReader reader)
		{
			// Attributes are read first, while the reader is on the start element; each keeps the
			// current value when its attribute is missing.
			LTXmlReaderHelper xrh = new LTXmlReaderHelper(reader);
			this.m_bDrawPageDivision = xrh.GetAttribute<bool>("ShowPageDivision", this.m_bDrawPageDivision);
			this.m_bDrawLineals = xrh.GetAttribute<bool>("ShowLineals", this.m_bDrawLineals);
			this.m_bPrintBackground = xrh.GetAttribute<bool>("PrintBackground", this.m_bPrintBackground);
			this.m_bExportBackground = xrh.GetAttribute<bool>("ExportBackground", this.m_bExportBackground);
			ScaleCalculationMode = xrh.GetEnumValue("ScaleCalculationMode", ScaleCalculationMode);
			RespectCustomSignatureScalingController = xrh.GetAttribute("RespectCustomSignatureScalingController", RespectCustomSignatureScalingController);

			//for v3.8.15, the old attribute must be readable
			if (xrh.GetAttribute("UseScreenBasedMetricScaling") != null)
			{
				// A legacy UseScreenBasedMetricScaling attribute, when present, overrides the mode
				// read just above: true gives MeasurementTarget, false gives Root.
				ScaleCalculationMode = xrh.GetAttribute("UseScreenBasedMetricScaling", false) ? ScaleCalculationModes.MeasurementTarget : ScaleCalculationModes.Root;
			}
			// Kept in locals and applied only after the logical settings are read.
			float fOverlapW = xrh.GetAttribute<float>("OverlapW", this.m_overlap.Width);
			float fOverlapH = xrh.GetAttribute<float>("OverlapH", this.m_overlap.Height);

			xrh.ReadElements(base.ReadXml);

			// Goes through the setter, so the page division is updated, the page repaints and
			// MetricChanged fires; without the element the current settings stay.
			this.LogicalPageSettings = (DeviceIndependentPageSettings)xrh.Read("LogicalPageSettings",
																																				 this.m_logicalPageSettings);
			// The overlap is clamped against the logical settings, so it is set after they are read.
			this.Overlap = new SizeF(fOverlapW, fOverlapH);
		}

		public override void WriteXml(XmlWriter writer)
		{
			// Mirrors ReadXml with the same attribute names, written before the base class
			// elements and the logical settings; the legacy attribute is not written.
			LTXmlWriterHelper xwh = new LTXmlWriterHelper(writer);

			xwh.WriteAttributeString("ShowPageDivision", this.m_bDrawPageDivision);
			xwh.WriteAttributeString("ShowLineals", this.m_bDrawLineals);
			xwh.WriteAttributeString("PrintBackground", this.m_bPrintBackground);
			xwh.WriteAttributeString("ExportBackground", this.m_bExportBackground);
			xwh.WriteAttributeString("OverlapW", this.m_overlap.Width);
			xwh.WriteAttributeString("OverlapH", this.m_overlap.Height);
			xwh.WriteEnumValue("ScaleCalculationMode", ScaleCalculationMode);
			xwh.WriteAttributeString("RespectCustomSignatureScalingController", RespectCustomSignatureScalingController);

			xwh.WriteBaseClass(base.WriteXml);

			xwh.Write("LogicalPageSettings", m_logicalPageSettings, null);
		}



		#endregion

		#region IIconProvider Members

		IImage IIconProvider.GetIcon(IconProviderArgs args)
		{
			// Delegates to the static method so the icon is also available without an instance.
			return GetStaticIcon(args);
		}

		public static string GetStaticXamlIconDef()
		{
			return Resources.blattXaml;
		}

		public static IImage GetStaticIcon(IconProviderArgs args)
		{
			// The icon is built from the XAML definition resource, keyed by the type's full name,
			// with the requested size and background colour.
			return IconHelper.GeticonFromXamlDef(typeof(Paper).FullName,
								GetStaticXamlIconDef(), args.Size, args.BackColor);
		}
		#endregion

		#region IGeometricFormatting Members

		private string FormatMetric(float dCm)
		{
			// Values arrive in centimetres and are converted to the current layout unit; 2.5 cm
			// with millimetres as layout unit becomes 25 before being formatted with two decimals
			// and the unit's text.
			MetricUnit unit = AppDisplaySizeSettings.GetCurrent(null).LayoutUnit.ToMetricUnit();

			float d = dCm.ChangeUnit(MetricUnit.Centimeter, unit);

			String sW = String.Format("{0:F2} {1}", d, MetricUnitExtensions.ToString(unit));
			return sW;
		}

		public string FormatPosition(PointF pt)
		{
			return String.Format("{0} / {1}", FormatMetric(pt.X), FormatMetric(pt.Y));
		}

		public string FormatDistance(float d)
		{
			return FormatMetric(d);
		}

		/// <summary>
		/// Raised by the LogicalPageSettings setter and by SetPageParameters; all subscribers are
		/// dropped in Dispose.
		/// </summary>
		public event EventHandler MetricChanged;

		private void RaiseMetricChanged()
		{
			// A local copy keeps the delegate from changing between the null check and the call.
			EventHandler eh = MetricChanged;
			if (eh != null)
				eh(this, EventArgs.Empty);
		}

		#endregion

		#region IMeasurementComponent Members

		public IMetric GetMetricFor(WindowlessComponent wc)
		{
			// The metric is the inverse of the coordinate factor between the component and the
			// page; a factor of 2 gives 0.5 with centimetres as unit.
			float fRel = WindowlessComponentHelper.GetCoordinateTransformFactor(wc, this);
			return new Metric(1 / fRel, this.Unit);
		}

		/// <summary>
		/// Always centimetres; ResolutionPixPerCm and GetMetricFor depend on it.
		/// </summary>
		public MetricUnit Unit
		{
			get { return MetricUnit.Centimeter; }
		}
		#endregion

		private float m_fVirtualUnitsPerRealUnit = 1;

		public float VirtualUnitsPerRealUnit
		{
			get
			{
				return this.m_fVirtualUnitsPerRealUnit;
			}
			private set
			{
				var oldScaleAdaption = this.m_fVirtualUnitsPerRealUnit;
				this.m_fVirtualUnitsPerRealUnit = value;
				// Output measurement listeners are informed only when the value really changes.
				if (oldScaleAdaption != this.VirtualUnitsPerRealUnit)
				{
					((WindowlessComponent)this).InformOutputMeasurementChanged();
				}
			}
		}

		public void SetVirtualUnitsPerRealUnit(float virtualUnitsPerRealUnit)
		{
			// Zero, NaN and infinity are refused; negative values pass.
			if (virtualUnitsPerRealUnit == 0)
				throw new ArgumentException("baseSignatureScaleAdaption==0", "virtualUnitsPerRealUnit");

			if (float.IsNaN(virtualUnitsPerRealUnit))
				throw new ArgumentException("baseSignatureScaleAdaption.IsNaN", "virtualUnitsPerRealUnit");

			if (float.IsInfinity(virtualUnitsPerRealUnit))
				throw new ArgumentException("baseSignatureScaleAdaption.IsInfinity", "virtualUnitsPerRealUnit");

			this.VirtualUnitsPerRealUnit = virtualUnitsPerRealUnit;
		}

		private ScaleCalculationModes m_visibilityScaleCalculationMode;

		[CategoryRes("Darstellung")]
		[LTPropertyRes("UseZoomautomatic")]
		public ScaleCalculationModes ScaleCalculationMode
		{
			get
			{
				return this.m_visibilityScaleCalculationMode;
			}
			// Unlike the other setters, the change event is raised after the field is stored, and
			// the whole root is invalidated, not just the page.
			set
			{
				if (this.m_visibilityScaleCalculationMode == value)
					return;

				var oldValue = this.m_visibilityScaleCalculationMode;
				this.m_visibilityScaleCalculationMode = value;

				if (this.Control != null)
					this.Control.Root.Invalidate();

				((WindowlessComponent)this).InformOutputMeasurementChanged();

				RaisePropertyChanged("ScaleCalculationMode", oldValue, value);
			}
		}

		ScaleCalculationModes IZoomautomaticController.GetScaleCalculationMode()
		{
			return this.ScaleCalculationMode;
		}

		private bool m_bRespectCustomSignatureScalingController;



		/// <summary>
		/// A change invalidates the whole root but raises no property change event.
		/// </summary>
		public bool RespectCustomSignatureScalingController
		{
			get
			{
				return this.m_bRespectCustomSignatureScalingController;
			}
			set
			{
				if (this.m_bRespectCustomSignatureScalingController == value)
					return;

				this.m_bRespectCustomSignatureScalingController = value;

				if (this.Control != null)
					this.Control.Root.Invalidate();
			}
		}

		/// <summary>
		/// Created on first use and dropped when it becomes empty; with a value of 1, Start(2) and
		/// Start(4) leave 1 and 2 on the stack and 4 active, and two Ends restore 2 and then 1.
		/// </summary>
		private Stack<float> m_replacedBaseSignatureScaleAdaption;

		void IModifiedOutputMeasurementSection.StartModifiedVirtualUnitsPerRealUnit(float newAdaption)
		{
			if (this.m_replacedBaseSignatureScaleAdaption == null)
			{
				this.m_replacedBaseSignatureScaleAdaption = new Stack<float>();
			}
			this.m_replacedBaseSignatureScaleAdaption.Push(this.VirtualUnitsPerRealUnit);
			this.SetVirtualUnitsPerRealUnit(newAdaption);
		}

		void IModifiedOutputMeasurementSection.EndModifiedVirtualUnitsPerRealUnit()
		{
			// An End without a matching Start is refused.
			if (this.m_replacedBaseSignatureScaleAdaption == null || this.m_replacedBaseSignatureScaleAdaption.Count == 0)
				throw new InvalidOperationException("EndModifiedVirtualUnitsPerRealUnit ohne StartModifiedVirtualUnitsPerRealUnit");

			this.SetVirtualUnitsPerRealUnit(this.m_replacedBaseSignatureScaleAdaption.Pop());

			if (m_replacedBaseSignatureScaleAdaption.Count == 0)
				this.m_replacedBaseSignatureScaleAdaption = null;
		}
	}
}
