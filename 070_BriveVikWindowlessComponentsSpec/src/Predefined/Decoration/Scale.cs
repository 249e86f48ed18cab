using System;
using System.Collections;
using System.Linq;
using System.Xml;
using BriveVik.Common.Graphics;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using ParallelogramF = BriveVik.Drawing.Drawing2D.ParallelogramF;

namespace BriveVik.WindowlessComponents.Special.Predefined.Decoration
{
	/// <summary>
	/// Km-Skala: a grid with a header (the range or the map scale, see
	/// <see cref="ScaleLabellingOptions"/>), the <see cref="ScaleBar"/> of its map
	/// (<see cref="Master"/>) and the segment labels below the bar.
	/// </summary>
	[DefaultResourceClass(typeof(Properties.Resources))]
	public class Scale : HeaderedGrid, IIconProvider
	{
		private const int BarRow = 0;
		private const int LabelRow = 1;

		private ScaleBar m_scaleBar;
		private ScaleBarSegmentLabels m_segmentLabels;
		private ScaleLabellingOptions m_scaleLabellingOptions = ScaleLabellingOptions.Kilometer;
		private bool m_showSegmentLabels = true;

		public Scale()
		{
			Caption = Properties.Resources.KmSkala_Objekt_Defname;
			// The bar's width follows the map, so the grid grows its location with its content
			// and keeps the size of its units (with a viewport scaled to the location, a wider bar
			// would shrink the units and need to be wider still). The grid's rebuild scales the
			// viewport with the location itself, so a resize leaves the viewport as it is (fitting
			// it on resize too scaled it twice, and each rebuild flipped its height). It grows from
			// its top-left corner, as a text element does, so it keeps the corner it was inserted at.
			ResizeBehaviour = ResizeBehaviours.LeaveViewport;
			Anchor = AnchorHelper.TopLeft;
			BeginInit();
			try
			{
				EnsureColumnCount(1);
				EnsureRowCount(2);
				// The labels are wider than the bar by the room for the "0" at its left end and the
				// last label at its right end; centred in the column, the bar leaves that room on
				// both sides (left-aligned, the "0" overhung the scale's left edge).
				Columns[0].HorizontalAlign = GridCellAlignment.Center;
				m_scaleBar = InternalCreateScaleBar();
				m_scaleBar.Location = new ParallelogramF(new RectangleF(0, 0, 10, 1));
				m_scaleBar.LocationAdapted += ScaleBar_LocationAdapted;
				SetChild(0, BarRow, m_scaleBar);
				AddChild(m_scaleBar);

				m_segmentLabels = new ScaleBarSegmentLabels();
				m_segmentLabels.Location = new ParallelogramF(new RectangleF(0, 0, 10, 1));
				m_segmentLabels.ScaleBar = m_scaleBar;
				SetChild(0, LabelRow, m_segmentLabels);
				AddChild(m_segmentLabels);
			}
			finally
			{
				EndInit();
			}
			UpdateHeaderText();
		}

		/// <summary>Creates the bar element; derived scales supply their own bar.</summary>
		protected virtual ScaleBar InternalCreateScaleBar()
		{
			return new ScaleBar();
		}

		protected override TextElement CreateHeaderElement()
		{
			return new ScaleHeaderElement();
		}

		#region Map

		/// <summary>The map whose scale is shown.</summary>
		public GeographicArea Master
		{
			get { return m_scaleBar?.Master; }
			set
			{
				if (m_scaleBar == null || m_scaleBar.Master == value)
					return;
				var old = m_scaleBar.Master;
				if (old != null)
					old.MeasurementScaleChanged -= Master_MeasurementScaleChanged;
				m_scaleBar.Master = value;
				if (value != null)
					value.MeasurementScaleChanged += Master_MeasurementScaleChanged;
				RaisePropertyChanged(nameof(Master), old, value);
				UpdateHeaderText();
				InvalidateContent();
			}
		}

		/// <summary>The maps offered as <see cref="Master"/> in the property pages.</summary>
		public IEnumerable MasterEnumerator { get; set; }

		private void Master_MeasurementScaleChanged(object sender, EventArgs e)
		{
			UpdateHeaderText();
			InvalidateContent();
		}

		private void ScaleBar_LocationAdapted(object sender, EventArgs e)
		{
			m_segmentLabels?.RecheckLocation();
			InvalidateContent();
		}

		#endregion

		#region Bar settings

		/// <summary>The distance the whole bar stands for, in <see cref="ScaleUnit"/>.</summary>
		public float DisplayRange
		{
			get { return m_scaleBar.DisplayRange; }
			set
			{
				if (m_scaleBar.DisplayRange == value)
					return;
				RaisePropertyChanged(nameof(DisplayRange), DisplayRange, value);
				m_scaleBar.DisplayRange = value;
				UpdateHeaderText();
				InvalidateContent();
			}
		}

		/// <summary>The distance of one segment, in <see cref="ScaleUnit"/>.</summary>
		public float SectorRange
		{
			get { return m_scaleBar.SectorRange; }
			set
			{
				if (m_scaleBar.SectorRange == value)
					return;
				RaisePropertyChanged(nameof(SectorRange), SectorRange, value);
				m_scaleBar.SectorRange = value;
				m_segmentLabels?.Invalidate();
				InvalidateContent();
			}
		}

		/// <summary>Number of segments; a last, shorter segment counts as one.</summary>
		public int SectorCount
		{
			get
			{
				if (SectorRange <= 0)
					return 1;
				return Math.Max(1, (int)Math.Ceiling(Math.Round(DisplayRange / SectorRange, 4)));
			}
		}

		public ScaleUnit ScaleUnit
		{
			get { return m_scaleBar.ScaleUnit; }
			set
			{
				if (m_scaleBar.ScaleUnit == value)
					return;
				RaisePropertyChanged(nameof(ScaleUnit), ScaleUnit, value);
				m_scaleBar.ScaleUnit = value;
				UpdateHeaderText();
				InvalidateContent();
			}
		}

		public ScalebarDesigns Design
		{
			get { return m_scaleBar.Design; }
			set
			{
				if (m_scaleBar.Design == value)
					return;
				RaisePropertyChanged(nameof(Design), Design, value);
				m_scaleBar.Design = value;
				Invalidate();
			}
		}

		public Color BlockColor
		{
			get { return m_scaleBar.BlockColor; }
			set
			{
				if (m_scaleBar.BlockColor == value)
					return;
				RaisePropertyChanged(nameof(BlockColor), BlockColor, value);
				m_scaleBar.BlockColor = value;
				Invalidate();
			}
		}

		/// <summary>Height of the bar row.</summary>
		public float ScaleBarHeight
		{
			get { return Rows.Count > BarRow ? Rows[BarRow].PreferredHeight : 0f; }
			set
			{
				if (Rows.Count <= BarRow || Rows[BarRow].PreferredHeight == value)
					return;
				RaisePropertyChanged(nameof(ScaleBarHeight), ScaleBarHeight, value);
				Rows[BarRow].PreferredHeight = value;
				InvalidateContent();
			}
		}

		#endregion

		#region Labels

		/// <summary>What the header shows: the range, the map scale or nothing.</summary>
		public ScaleLabellingOptions ScaleLabellingOptions
		{
			get { return m_scaleLabellingOptions; }
			set
			{
				if (m_scaleLabellingOptions == value)
					return;
				RaisePropertyChanged(nameof(ScaleLabellingOptions), m_scaleLabellingOptions, value);
				m_scaleLabellingOptions = value;
				UpdateHeaderText();
				InvalidateContent();
			}
		}

		public bool ShowSegmentLabels
		{
			get { return m_showSegmentLabels; }
			set
			{
				if (m_showSegmentLabels == value)
					return;
				RaisePropertyChanged(nameof(ShowSegmentLabels), m_showSegmentLabels, value);
				m_showSegmentLabels = value;
				if (Rows.Count > LabelRow)
					Rows[LabelRow].Visible = value;
				if (m_segmentLabels != null)
					m_segmentLabels.Visible = value;
				InvalidateContent();
			}
		}

		public ScaleBarSegmentLabelsOptions SegmentLabellingOptions
		{
			get { return m_segmentLabels?.LabellingOptions ?? default(ScaleBarSegmentLabelsOptions); }
			set
			{
				if (m_segmentLabels == null || m_segmentLabels.LabellingOptions == value)
					return;
				m_segmentLabels.LabellingOptions = value;
				InvalidateContent();
			}
		}

		public bool ShowSegmentLabelUnit
		{
			get { return m_segmentLabels?.ShowUnit ?? false; }
			set
			{
				if (m_segmentLabels == null || m_segmentLabels.ShowUnit == value)
					return;
				m_segmentLabels.ShowUnit = value;
				InvalidateContent();
			}
		}

		/// <summary>
		/// Header text for the range labelling ("100 km"); the map scale ("1:25.000") is produced
		/// by the <see cref="ScaleHeaderElement"/> itself, and the invisible labelling leaves the
		/// header empty.
		/// </summary>
		private void UpdateHeaderText()
		{
			if (cmpHeader == null || m_scaleBar == null)
				return;
			switch (m_scaleLabellingOptions)
			{
				case ScaleLabellingOptions.Unsichtbar:
					Header = string.Empty;
					break;
				case ScaleLabellingOptions.Massstab:
					// The displayed text comes from ScaleHeaderElement.GetDisplayText.
					Header = " ";
					break;
				default:
					Header = string.Format("{0:0.####} {1}", DisplayRange, ScaleUnitAbbrevTypeConverter.Instance.ConvertToString(ScaleUnit));
					break;
			}
		}

		protected override void ApplyTextStyle()
		{
			base.ApplyTextStyle();
			if (m_segmentLabels != null)
			{
				m_segmentLabels.Font = Font;
				m_segmentLabels.TextBrush = new SolidBrush(TextColor);
			}
		}

		#endregion

		#region Icon

		IImage IIconProvider.GetIcon(IconProviderArgs args)
		{
			return GetStaticIcon(args);
		}

		public static IImage GetStaticIcon(IconProviderArgs args)
		{
			return IconHelper.GeticonFromXamlDef(typeof(Scale).FullName, Properties.Resources.KmSkalaXaml, args.Size, args.BackColor);
		}

		#endregion

		public override void Dispose()
		{
			var ga = Master;
			if (ga != null)
				ga.MeasurementScaleChanged -= Master_MeasurementScaleChanged;
			if (m_scaleBar != null)
				m_scaleBar.LocationAdapted -= ScaleBar_LocationAdapted;
			base.Dispose();
		}

		#region IXmlSerializable

		public override void WriteXml(XmlWriter writer)
		{
			var helper = new LTXmlWriterHelper(writer);
			helper.WriteEnumValue(nameof(ScaleLabellingOptions), m_scaleLabellingOptions);
			helper.WriteAttributeString(nameof(ShowSegmentLabels), m_showSegmentLabels);
			helper.WriteBaseClass(base.WriteXml);
		}

		public override void ReadXml(XmlReader reader)
		{
			var helper = new LTXmlReaderHelper(reader);
			m_scaleLabellingOptions = helper.GetEnumValue(nameof(ScaleLabellingOptions), m_scaleLabellingOptions);
			m_showSegmentLabels = helper.GetAttribute(nameof(ShowSegmentLabels), m_showSegmentLabels);
			helper.ReadElements(base.ReadXml);

			// The bar and the labels come back as saved children; the ones made by the constructor are replaced.
			var bar = Childs.OfType<ScaleBar>().FirstOrDefault(b => b != m_scaleBar);
			if (bar != null)
			{
				if (m_scaleBar != null)
				{
					m_scaleBar.LocationAdapted -= ScaleBar_LocationAdapted;
					DeleteComponent(m_scaleBar);
				}
				m_scaleBar = bar;
				m_scaleBar.LocationAdapted += ScaleBar_LocationAdapted;
			}
			var labels = Childs.OfType<ScaleBarSegmentLabels>().FirstOrDefault(l => l != m_segmentLabels);
			if (labels != null)
			{
				if (m_segmentLabels != null)
					DeleteComponent(m_segmentLabels);
				m_segmentLabels = labels;
			}
			m_segmentLabels.ScaleBar = m_scaleBar;
			if (Rows.Count > LabelRow)
				Rows[LabelRow].Visible = m_showSegmentLabels;
		}

		#endregion
	}
}
