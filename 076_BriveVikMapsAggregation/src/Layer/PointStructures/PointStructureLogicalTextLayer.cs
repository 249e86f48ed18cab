/*
 * Labels the points of a point structure with each element's name. Each label is placed relative
 * to the output bounds of the matching element in a companion point layer found in LayersNearby.
 * GetPlacement computes the anchor point and caches the StringFormat together with the key it was
 * built for, so GetStringFormat only recomputes for a different key; Draw calls the two in that
 * order for each element. The text is the element data's name, optionally rewritten by the
 * AreaTextPaint handler. Property changes on the default textual style invalidate the layer, and
 * labels are never picked.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Xml;

using BriveVik.Common.Interfaces;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Reflection;
using BriveVik.Common.Graphics.Labelling;
using BriveVik.Common.Graphics.TransparentImage;
using BriveVik.Common.Graphics.Transformation;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Maps.Aggregation.Elements.PointStructures;
using BriveVik.Maps.Aggregation.Physical.PointStructures;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Projection;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Aggregation.Layer.PointStructures
{
	[DefaultResourceClass(typeof(Layer_PointStructures_Resources))]
	public class PointStructureLogicalTextLayer : PointStructureLogicalLayer, ILogicalAreatextLayer, ICompoundContextDependent
	{
		static PointStructureLogicalTextLayer()
		{
			LtPropertySpecTypeDescriptionProvider.Register(typeof(PointStructureLogicalTextLayer));
		}

		/// <summary>
		/// Format and key from the latest GetPlacement call. m_keyLast stays null when placement
		/// fails, so the next GetStringFormat for any key recomputes.
		/// </summary>
		private StringFormat m_sfLast = null;
		private object m_keyLast = null;

		private AreaTextPaintHandler m_areatextpaint = null;

		/// <summary>
		/// Built by a static method because an instance field initializer cannot call instance
		/// members.
		/// </summary>
		protected ITextualStyle m_defStyle = GetInitialStyle();

		/// <summary>
		/// Set only by OnLayersNearbyChanged. While it is null, every placement is empty and Draw
		/// writes nothing.
		/// </summary>
		private PointStructureLogicalPointLayer m_pointLayer;
		private IEnumerable<ILogicalLayer> m_layersNearby;

		public PointStructureLogicalTextLayer()
		{
			MakeStyleScaleDependent();

			if (m_defStyle != null)
				m_defStyle.PropertyChanged += new PropertyChangedEventHandler(m_defStyle_Changed);
		}

		#region ILogicalLayer Member

		public override string ToString()
		{
			string name = (PointStructure == null) ? string.Empty : PointStructure.GetEntityName(EntityNameArgs.Full);
			return string.Format("{0} - {1}", name, Layer_PointStructures_Resources.Beschriftung);
		}

		private static ITextualStyle GetInitialStyle()
		{
			BasicTextualStyle2 style = new BasicTextualStyle2();

			style.AllowUserEditVisibility = true;
			style.ShowEditLabellingAnchor = true;
			style.EditLabellingAnchor = AnchorStyles.Top;

			return style;
		}

		/// <summary>
		/// Forces the anchor editor on for any BasicTextualStyle2 each time DefaultStyle is read,
		/// including styles loaded from XML.
		/// </summary>
		protected override void InitStyle(IStyle style)
		{
			base.InitStyle(style);

			BasicTextualStyle2 style2 = style as BasicTextualStyle2;
			if (style2 != null)
			{
				style2.ShowEditLabellingAnchor = true;
			}
		}

		public IStyle DefaultStyle
		{
			get
			{
				InitStyle(m_defStyle);
				return m_defStyle;
			}
			set
			{
				if (!(value is ITextualStyle))
					throw new ArgumentException("Style must be an ITextualStyle");

				if (value == m_defStyle)
					return;

				// The handler is removed from the old style before it is replaced; a new delegate
				// for the same target and method matches and removes the earlier subscription.
				if (m_defStyle != null)
					m_defStyle.PropertyChanged -= new PropertyChangedEventHandler(m_defStyle_Changed);

				m_defStyle = (value as ITextualStyle);

				MakeStyleScaleDependent();

				if (m_defStyle != null)
					m_defStyle.PropertyChanged += new PropertyChangedEventHandler(m_defStyle_Changed);

				RaiseScaleDependentStylesChanged(ScaleDependentStylesChangedArgsReason.Unknown);

				RaiseInvalidated();
			}
		}

		protected override IStyle GetDefaultStyle() { return DefaultStyle; }
		protected override void SetDefaultStyle(IStyle st) { DefaultStyle = st; }

		/// <summary>
		/// Returns 0 without a styling context or a textual style. Draw uses the result as the
		/// height of one text line.
		/// </summary>
		public float GetScaleAdaptedDefaultStyleSize(IStylingContext stylingContext)
		{
			ITextualStyle style = DefaultStyle as ITextualStyle;

			if (style != null && stylingContext != null)
				return stylingContext.ToOutputSize(style.Font.Size, style.Unit);

			return 0f;
		}

		private void m_defStyle_Changed(object sender, PropertyChangedEventArgs e)
		{
			RaiseInvalidated();
		}

		protected virtual PointF GetPlacement(object key, IStylingContext stylingContext)
		{
			// The cache is reset first, so every early return leaves an empty format and no cached
			// key.
			m_sfLast = new StringFormat();
			m_keyLast = null;

			if (m_pointLayer == null)
				return PointF.Empty;

			ILayerElement elem = m_pointLayer.Elements[key];
			if (elem == null || elem.RepresentativePoint.IsEmpty)
				return PointF.Empty;

			RectangleF rectBounds = elem.GetOutputBounds(stylingContext);

			m_keyLast = key;

			// Flips the bounds vertically before anchoring: (10,20,4,6) becomes (10,26,4,-6), with
			// Y moved to the bottom edge and the height negated.
			rectBounds = new RectangleF(rectBounds.X, rectBounds.Y + rectBounds.Height, rectBounds.Width, -rectBounds.Height);

			PointF centroid;
			// A style that is not BasicTextualStyle2 anchors with None.
			AnchorStyles anchor = (DefaultStyle as BasicTextualStyle2)?.EditLabellingAnchor ?? AnchorStyles.None;

			LabellingHelper.InitFromAnchor(rectBounds, anchor, ref m_sfLast, out centroid, false);
			return centroid;
		}

		/// <summary>
		/// Text bounds of output map (before rotation!): rotation center is middle of returned rectangle, not upper left!
		/// </summary>
		/// <param name="key"></param>
		/// <param name="stylingContext"></param>
		/// <returns></returns>
		internal RectangleF InternalGetTextRect(object key, IStylingContext stylingContext)
		{
			// The result has its top at the placement point and is centered horizontally on it: a
			// 40-wide text at (100,50) gives a rectangle from x 80 to 120.
			PointF pt = GetPlacement(key, stylingContext);
			SizeF sz = GetTextSize(key, stylingContext);
			RectangleF rect = new RectangleF(pt, sz);

			rect.Offset(-sz.Width / 2, 0f);

			return rect;
		}

		internal SizeF GetTextSize(object key, IStylingContext stylingContext)
		{
			using (MeasurementGraphicsAccess mg = new MeasurementGraphicsAccess())
			{
				// Measures with the default style's font and unit; the styling context must not be
				// null here.
				return stylingContext.MeasureString(mg.Graphics, GetEffectiveText(key), m_defStyle.Font, m_defStyle.Unit);
			}
		}

		protected virtual StringFormat GetStringFormat(object key, IStylingContext stylingContext)
		{
			// Reuses the format cached by the last GetPlacement only when it was computed for this
			// same key.
			if (!object.Equals(key, m_keyLast))
				GetPlacement(key, stylingContext);

			return m_sfLast;
		}

		/// <summary>
		/// Liefert die Bounding-Box in Bildschirmkoordinaten (bei Rotation!)
		/// </summary>
		internal RectangleF GetTextBounds(object key, IStylingContext stylingContext)
		{
			// Converts from alignment-based anchoring to a rectangle centered on the point. Near
			// moves it half a width right or half a height up, Far the opposite way, and Center
			// leaves it in place; with width 40 and Near alignment the shift is +20.
			RectangleF rect = new RectangleF(GetPlacement(key, stylingContext), GetTextSize(key, stylingContext));

			// Assumed that normal alignment parameters are given. unfortunately bounds are anchored differently.
			StringFormat sf = GetStringFormat(key, stylingContext);

			// horizontal alignment
			switch (sf.Alignment)
			{
			case StringAlignment.Near:
				rect.Offset(rect.Width / 2, 0f);
				break;
			case StringAlignment.Far:
				rect.Offset(-rect.Width / 2, 0f);
				break;
			}

			// vertical alignment
			switch (sf.LineAlignment)
			{
			case StringAlignment.Near:
				rect.Offset(0f, -rect.Height / 2);
				break;
			case StringAlignment.Far:
				rect.Offset(0f, rect.Height / 2);
				break;
			}

			return rect;
		}
		#endregion

		#region IPickSupport Member

		protected override IEnumerable<object> GetPickedKeys(PickArgs pickArgs)
		{
			// An empty iterator, so picking never returns label keys.
			yield break;
		}

		#endregion

		#region All

		protected override ILayerElement CreateElement(object key)
		{
			PointStructureLogicalTextElement elem = new PointStructureLogicalTextElement(this, key);
			return elem;
		}

		public override Type ElementType
		{
			get { return typeof(PointStructureLogicalTextElement); }
		}

		#endregion

		#region Zeichnen

		public override void Draw(DrawArgs drawArgs)
		{
			// Stored before the early returns, as in the point layer.
			LastStylingContext = drawArgs.StylingContext;

			if (PointStructure == null)
				return;

			if (!m_defStyle.IsVisible())
				return;

			if (!IsVisibleScaleDependent(drawArgs.StylingContext, m_defStyle))
				return;

			IGraphics graphics = drawArgs.Graphics;

			// Wenn der Clip leer ist, muss rectBounds.IntersectsWith(rectClip) in jedem Fall false liefern!
			bool clipIsEmpty = graphics.Clip.IsEmpty(graphics);

			RectangleF rectClip = graphics.ClipBounds;

			bool initbounds = false;

			int visiblelines = 3;
			float fltStyleSize = GetScaleAdaptedDefaultStyleSize(drawArgs.StylingContext);
			// Only labels whose anchor falls within a band around the clip are drawn. The band
			// extends a few text lines beyond the clip edge: with a 10-unit line and 3 lines it
			// reaches 30 units past the top and bottom.
			float fltMinY = rectClip.Top - (fltStyleSize * visiblelines);
			float fltMaxY = rectClip.Bottom + (fltStyleSize * visiblelines);

			Matrix matrixInverted = graphics.Transform.Inverted();
			float m_widthSelect = matrixInverted.TransformSize(1f);
			(matrixInverted as IDisposable)?.Dispose();

			Pen linePen = new Pen(Color.Gray, 0f);
			(linePen as IDisposable)?.Dispose();

			foreach (ILayerElement elem in Elements)
			{
				bool isVisible = GetPartiallyVisible(elem.Key);

				if (!isVisible)
					continue;

				// Elements without a companion point or element get an empty placement and are
				// skipped before any text is fetched.
				PointF fptCentroid = GetPlacement(elem.Key, drawArgs.StylingContext);
				if (fptCentroid.IsEmpty)
					continue;

				if (!clipIsEmpty)
				{
					// Nur aktualisierte Texte werden gezeichnet (ClipBounds)
					if (fptCentroid.Y < fltMinY)
						continue;

					if (fptCentroid.Y > fltMaxY)
						continue;
				}

				string strText = GetEffectiveText(elem.Key);
				if (String.IsNullOrEmpty(strText))
					continue;

				// The band is recomputed once, from the first label drawn: a two-line first label
				// sets the margin to two lines for all the labels that follow.
				if (!initbounds)
				{
					initbounds = true;

					visiblelines = strText.GetOccurenceCount("\n") + 1;

					fltMinY = rectClip.Top - (fltStyleSize * visiblelines);
					fltMaxY = rectClip.Bottom + (fltStyleSize * visiblelines);
				}

				StringFormat sf = GetStringFormat(elem.Key, drawArgs.StylingContext);

				// Drawing needs a BasicTextualStyle2; this cast throws for other textual styles.
				DrawSingleText(drawArgs, (BasicTextualStyle2)DefaultStyle, strText, sf, fptCentroid);
			}
		}

		/// <summary>
		/// Mirrors around the label's own anchor and draws with the format's alignments in place of
		/// the style's. A drawing exception is traced and swallowed, so one failing label does not
		/// stop the loop, and EndMirror runs in every case.
		/// </summary>
		internal void DrawSingleText(DrawArgs drawArgs, BasicTextualStyle2 bts, string textToDisplay, StringFormat sf, PointF fptCentroid)
		{
			Mirroring mirror = new Mirroring();

			try
			{
				mirror.BeginMirror(drawArgs.Graphics, fptCentroid);

				try
				{
					ITextualStyleDrawSupport style = bts;
					TextualStyleDrawArgs args = new TextualStyleDrawArgs(drawArgs.Graphics, textToDisplay, fptCentroid);
					args.StylingContext = drawArgs.StylingContext;
					args.OverrideVerticalAlignment = sf.LineAlignment;
					args.OverrideHorizontalAlignment = sf.Alignment;

					style.DrawString(args);

					return;
				}
				catch (Exception ex)
				{
					TraceHelper.TraceError(ex, true);
				}
			}
			finally
			{
				mirror.EndMirror(drawArgs.Graphics);
			}
		}
		#endregion

		#region IPointLayerSettings Member

		protected override void CopyProperties(PointStructureLogicalLayer layerCopyTo)
		{
			base.CopyProperties(layerCopyTo);

			((PointStructureLogicalTextLayer)layerCopyTo).DefaultStyle = (IStyle)((ICloneable)DefaultStyle).Clone();
		}
		#endregion


		#region ILogicalAreatextLayer Member

		public AreaTextPaintHandler AreaTextPaint
		{
			get
			{
				return m_areatextpaint;
			}
			set
			{
				m_areatextpaint = value;
			}
		}

		/// <summary>
		/// The text starts as the element data's name, and the handler may replace it through
		/// args.Text. If the handler throws, the exception is swallowed and the original name is
		/// kept, because text is only reassigned after the call returns.
		/// </summary>
		private string GetEffectiveText(object key)
		{
			uint uiIndex = PointStructure.KeyToIndex(key);
			if (uiIndex < 0)
				return null;

			// A key with no element data yields null, and Draw skips that label.
			PointStructureBase.IElementData elemDat = PointStructure.GetElementData(uiIndex);

			if (elemDat == null)
				return null;

			string text = elemDat.Name;

			if (AreaTextPaint != null)
			{
				try
				{
					AreaTextPaintEventArgs args = new AreaTextPaintEventArgs(key.ToString(), uiIndex);
					args.Text = text;

					AreaTextPaint(this, args);
					text = args.Text;
				}
				catch
				{
				}
			}

			return text;
		}

		private PointStructureLogicalPointLayer PointLayer { get { return m_pointLayer; } }

		/// <summary>
		/// Cleared first, then set to the last nearby point layer that shares this layer's point
		/// structure; with no such layer it stays null.
		/// </summary>
		protected virtual void OnLayersNearbyChanged()
		{
			m_pointLayer = null;

			if (m_layersNearby == null)
				return;

			foreach (ILogicalLayer layer in m_layersNearby)
			{
				PointStructureLogicalPointLayer pointLayer = layer as PointStructureLogicalPointLayer;

				if (pointLayer != null && pointLayer.PointStructure == PointStructure)
					m_pointLayer = pointLayer;
			}
		}

		public IEnumerable<ILogicalLayer> LayersNearby
		{
			get
			{
				return m_layersNearby;
			}
			set
			{
				m_layersNearby = value;
				// Assigning the collection immediately looks up the companion point layer again.
				OnLayersNearbyChanged();
			}
		}

		#endregion
		#region Serialize

		public override void ReadXml(System.Xml.XmlReader reader)
		{
			LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);

			// Base data is read before the style, and the current style is the fallback when the
			// element is absent.
			helper.ReadElements(base.ReadXml);

			// IStyle
			DefaultStyle = helper.Read("DefaultStyle", DefaultStyle) as IStyle;

			// Needed because the setter returns early when the fallback instance comes back
			// unchanged.
			MakeStyleScaleDependent();
		}

		public override void WriteXml(System.Xml.XmlWriter writer)
		{
			LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);

			// Written in the order ReadXml reads: base class first, then the style.
			helper.WriteBaseClass(base.WriteXml);

			// IStyle
			helper.Write("DefaultStyle", DefaultStyle);
		}
		#endregion
		#region ISpatialReferenceSupport-Implementierung

		protected override void OnProjectionChanged(SpatialReference htFrom, SpatialReference htTo, float scaleX, float scaleY)
		{
			base.OnProjectionChanged(htFrom, htTo, scaleX, scaleY);

			// Rescales the text style by the projection's X and Y factors after the base class has
			// handled the change.
			if (DefaultStyle != null)
				DefaultStyle.Scale(scaleX, scaleY);
		}
		#endregion
	}
}
