using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using BriveVik.Geometry;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.Layers.Elements;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Masks;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.ElementInfo;
using PointF = BriveVik.Drawing.PointF;
using System.Windows.Forms;
// ReSharper disable PossibleNullReferenceException

namespace BriveVik.Maps.Analysis.Layers
{
	/// <summary>
	/// Layer für Speichen
	/// </summary>
	[BriveVik.Common.Hierarchy.PreventSerializeChilds]
	public class GraphAnalysisLayer : SelfDrawnAnalysisLayer
	{
		/// <summary>
		/// Struktur für die einzelnen breiten
		/// </summary>
		private class IndexSizePair : IComparable
		{
			public int Index;
			public float Size;

			/// <summary>
			/// The sign is negated so Array.Sort puts the widest lines first; two lines of equal
			/// width compare as equal and may come out in either order.
			/// </summary>
			public int CompareTo(object obj)
			{
				return -Size.CompareTo(((IndexSizePair) obj).Size);
			}
		}
		///<summary>
		///Graphinformationen des Layers
		///</summary>
		public IGraphAnalysis Graphanalyse
		{
			get { return Analyse as IGraphAnalysis; }
		}

		/// <summary>
		/// DrawLine-Informationen
		/// </summary>
		private class _DrawLineLabelInfos
		{
			public PointF pt1;
			public PointF pt2;
			public string label;
			public Object dataBreite;
			public _DrawLineLabelInfos(PointF pt1, PointF pt2, string label, object dataBreite)
			{
				this.pt1 = pt1;
				this.pt2 = pt2;
				this.label = label;
				this.dataBreite=dataBreite;
			}
		}
		
		///<summary>
		///Wird einem neuen Wert an die Analyse zugwiesen, dann wird ein Check 
		///der neuen Analyse ausgeführt und evtl. eine Exception geworfen.
		///</summary>
		protected override bool CheckAnalysis(Analysis a)
		{
			if (a != null && !(a is IGraphAnalysis))
			{
				throw new Exception("a muss IGraphAnalysis implementieren");
			}
			return base.CheckAnalysis(a);
		}

		private IndexSizePair[] m_sizeSortedIndex;
		private float m_LastScaleAdaption;
		
		/// <summary>
		/// Bei Änderungen an der Analyse (Size-Aenderungen) muss diese Methode
		/// aufgerufen werden, damit der Size-Index wieder initialisiert wird.
		/// </summary>
		public void InvalidateSizeSort()
		{
			m_sizeSortedIndex = null;
		}

		/// <summary>
		/// Liste in die Reihenfolge der größten Linien
		/// </summary>
		private IndexSizePair[] SizeSortedIndex
		{
			get
			{
				var impl = Graphanalyse.GraphanalyseImplementation;
				Object data1;
				Object dataSize;
				Object data2;
				
				var fAdaption = this.GetSignatureScaleAdaption();
				
				if (m_sizeSortedIndex != null)
					if (m_sizeSortedIndex.Length != Graphanalyse.LinesCount)
						m_sizeSortedIndex = null;
				// The cached order is reused only when the line count is unchanged and the scale
				// adaption has not moved by more than 1e-8; width changes in the data itself are
				// not detected here and need InvalidateSizeSort.
				if (m_sizeSortedIndex != null && Math.Abs(m_LastScaleAdaption-fAdaption)<1e-8f)
					return m_sizeSortedIndex;

				m_LastScaleAdaption = fAdaption;
				m_sizeSortedIndex = new IndexSizePair[Graphanalyse.LinesCount];
				for (int xi = 0; xi < Graphanalyse.LinesCount; xi++)
				{
					IndexSizePair isp = new IndexSizePair();
					isp.Index = xi;
					// A line whose data cannot be read gets width 0 and so sorts to the end.
					if (!Graphanalyse.GetData(xi, out data1, out dataSize, out data2))
					{
						isp.Size = 0;
					}
					else
					{
						isp.Size = impl.GetObjectWidth(dataSize);
					}
					m_sizeSortedIndex[xi] = isp;
				}
				Array.Sort(m_sizeSortedIndex);
				return m_sizeSortedIndex;
			}
		}

		internal float GetSpokeWidth(int index)
		{
			if (Graphanalyse == null || Graphanalyse.GraphanalyseImplementation == null)
				return 0;

			Object data1;
			Object dataSize;
			Object data2;
			if (!Graphanalyse.GetData(index, out data1, out dataSize, out data2))
				return 0;

			float graphWidth = Graphanalyse.GraphanalyseImplementation.GetObjectWidth(dataSize); // ist in [graph] Einheiten
			float mapScale = this.MeasurementScale;                                     // Einheiten pro Pixel
			float dScaleAdaption = this.GetSignatureScaleAdaption();                    // Einheiten in Bildschirm-Pixeln

			// Converts the width from graph units to screen pixels, e.g. width 200 at 50 units per
			// pixel with adaption 1.5 gives 200 / 50 * 1.5 = 6 pixels.
			float res = graphWidth / mapScale * dScaleAdaption;
			return res;
		}

		/// <summary>
		/// Zeigt die Linie an?
		/// </summary>
		public bool ShowLine(IMask m, PointF pt1, PointF pt2)
		{
			// Without a mask every line counts as visible.
			if (m == null) return true;
			bool b1 = m.Contains(pt1);
			bool b2 = m.Contains(pt2);
			
			// Both end points must be visible when no implementation properties are available.
			GraphanalyseImplementationProperties.ClippingModes clippingMode=GraphanalyseImplementationProperties.ClippingModes.ShowIfBothPointsVisible;
			GraphanalyseImplementation impl=Graphanalyse==null?null:Graphanalyse.GraphanalyseImplementation;
			GraphanalyseImplementationProperties props=impl==null?null:impl.Properties;
			if (props!=null)
				clippingMode=props.ClippingMode;
			
			if (clippingMode==GraphanalyseImplementationProperties.ClippingModes.ShowIfBothPointsVisible)
				return b1 && b2;
			if (clippingMode==GraphanalyseImplementationProperties.ClippingModes.ShowIfStartpointVisible)
				return b1;
			if (clippingMode==GraphanalyseImplementationProperties.ClippingModes.ShowIfEndpointVisible)
				return b2;
			// Any clipping mode other than the three named above shows the line if at least one
			// end point is visible.
			return b1 || b2;
		}

		/// <summary>
		/// Eine Linie
		/// </summary>
		/// <param name="nID">angezeigter Index</param>
		/// <param name="ptStart">Anfang</param>
		/// <param name="ptEnde">Ende</param>
		/// <returns>
		/// true wenn die Linie bestimmt werden konnte.
		/// </returns>
		/// <remarks>
		/// ptStart und ptEnde werden in Bildschirmkoordinaten (Pixel)
		/// zurückgegeben. 
		/// 
		/// nID ist der im Steuerelement angezeigte Index.
		/// </remarks>
		internal bool GetLine(int nID, out PointF ptStart, out PointF ptEnde)
		{
			ptStart = PointF.Empty;
			ptEnde = PointF.Empty;
			if (Graphanalyse == null) return false;
			IGeoCoordinate gcStart, gcEnde;
			if (!Graphanalyse.GetLine(nID, out gcStart, out gcEnde))
				return false;

			ptStart = gcStart.ToPoint(ProjectionSettings);
			ptEnde = gcEnde.ToPoint(ProjectionSettings);
			return true;
		}

		/// <summary>
		/// Das Zeichnen wird am Ende durch die Basisimplementation
		/// ausgelöst.
		/// </summary>
		/// <param name="e">Aufrufdaten</param>
		protected override void internalDrawContent(PaintArgs e)
		{
			if (Graphanalyse == null) return;
			GraphanalyseImplementation pImpl = Graphanalyse.GraphanalyseImplementation;
			if (pImpl==null) return;
			ILabelledAnalysis pLabels = Graphanalyse as ILabelledAnalysis;
		
			//Größten Index holen
			IndexSizePair[] positions = SizeSortedIndex;
			// A length mismatch means the sorted index does not match the current data, so nothing
			// is drawn rather than reading the wrong lines.
			if (positions.Length != Graphanalyse.LinesCount) return;

			var stylingContext = this.GetStylingContext();
			
			int iStart=Environment.TickCount;

			var fAdaption = this.GetSignatureScaleAdaption();
			// The correction factor from the paint arguments is applied only here, not in
			// GetSpokeWidth or the hit tests.
			var mapScale = MeasurementScale * e.MeasurementScaleKorrektur;		//Einheiten pro Pixel
			float measurementScale = (float)mapScale / fAdaption;               //Einheiten in Bildschirm-Pixeln

			// The capacity is only an estimate of one label per five lines; the list grows as
			// needed.
			var labels=new List<_DrawLineLabelInfos>(Graphanalyse.LinesCount/5+1);
			var paintArgs = new AnalysisPaintArgs(e);

			//Zuerst die Speichen zeichnen
			int startIndex = 0;
			var oPaintData = this.GetBrokenPaintData(e, true);
			if (oPaintData != null)
				startIndex = (int)oPaintData;

			// A partial paint resumes at the slot stored by SetBrokenPaintData, so lines already
			// drawn are not drawn twice; the slot is a position in the size-sorted order, not a
			// line index.
			for (int xi = startIndex; xi < Graphanalyse.LinesCount; xi++)
			{
				UserAbortDrawException.ThrowIfCanceled(() => this.Control as System.Windows.Forms.Control);
				
				// The check is skipped for the first slot, so each paint pass draws at least one
				// line before it may stop, and a resumed paint always advances.
				if (xi > startIndex && PerformPaintPartial(e) == PaintPartialResults.PartialDone)
				{
					this.SetBrokenPaintData(e, xi);
					break;
				}

				//xi-te Linie
				int nRealIndex = positions[xi].Index;
				object data1;
				object dataSize;
				object data2;
				PointF ptStart, ptEnde;
				if (!Graphanalyse.GetData(nRealIndex, out data1, out dataSize, out data2)) continue;
				if (!GetLine(nRealIndex, out ptStart, out ptEnde)) continue;
				if (!ShowLine(Mask, ptStart, ptEnde)) continue;

				//Zeichne die Linie...
				var rc=pImpl.DrawObject(paintArgs, measurementScale, ptStart, ptEnde, ProjectionSettings, data1, dataSize, data2, DrawObjectAspects.DrawAll);
				
			    // Labels nachher zeichnen:
				if (!rc.IsAreaEmpty())
				{
				    labels.Add(new _DrawLineLabelInfos(ptStart, ptEnde, Graphanalyse.GetLabel(nRealIndex), dataSize));
                    e.Flush();
				}
			}

			//und dann die Labels:
			foreach (var label in labels)
				pImpl.DrawLineLabel(e.Graphics, measurementScale, stylingContext, label.pt1, label.pt2, pLabels, label.label, label.dataBreite, ProjectionSettings);
		}



		protected sealed override object InternalIndexToKey(int index)
		{
			return Graphanalyse?.ObjectID(index);
		}
		protected sealed override int InternalKeyToIndex(object key)
		{
			// -1 stands for an unknown key or a missing analysis.
			return Graphanalyse?.ObjectIndex(key) ?? -1;
		}
		protected sealed override IVirtualChild InternalCreateVirtualChild(object key)
		{
			// The index is only checked for a missing analysis; a key that the analysis does not
			// know still reaches CreateVSpokeCore, where Init decides.
			int? index = Graphanalyse?.ObjectIndex(key);
			if (!index.HasValue) return null;
			return CreateVSpokeCore(key);
		}
		protected sealed override int InternalGetVChildCount()
		{
			return Graphanalyse?.LinesCount ?? 0;
		}
		protected override bool InternalIsElementVisble(IElementInfo elementInfo)
		{
			PointF ptStart, ptEnde;
			if (!GetLine(elementInfo.Index, out ptStart, out ptEnde)) return false;
			return ShowLine(Mask, ptStart, ptEnde);
		}

		/// <summary>
		/// Erzeugt eine VSpoke.
		/// </summary>
		/// <remarks>Kann überschrieben werden, um eine andere VSpoke-Implementierung
		/// zu verwenden</remarks>
		protected virtual VirtualSpoke InternalCreateVirtualSpoke()
		{
			return (VirtualSpoke) Control.Factory.Create(typeof (VirtualSpoke));
		}

        /// <summary>
        /// Erzeugt eine VSpoke - dieses Verfahren verwenden
        /// </summary>
        /// <param name="key"></param>
        /// <returns>Die Instanz der Virtual Spoke Klasse bzw. <see cref="InternalCreateVirtualSpoke"/></returns>
		public IVirtualChild CreateVSpokeCore(object key)
		{
			// Any failure while creating or initialising the spoke yields null instead of an
			// exception, so callers must handle null.
			try
			{
				VirtualSpoke vs = InternalCreateVirtualSpoke();
				if (!vs.Init(this, key)) return null;
				return vs;
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Entscheidet, ob Getat-Nachrichten an die Childs geschickt werden sollen, abhängig von der Art
		/// der Nachricht. Das ist für Analyse-Layer nicht nötig, das tut HitTest der G-Analysis schon vorher.
		/// </summary>
		protected override bool InternalShouldGetAtProcessChilds(GetAtEventArgs e)
		{
			// Geometry and metadata queries do not go to the children, since the hit test of the
			// analysis already handles them.
			if (e.MessageType == MessageTypes.Geometrie || e.MessageType == MessageTypes.Metadata)
				return false;
			return base.InternalShouldGetAtProcessChilds(e);
		}

		/// <summary>
		/// Findet die von einem Punkt getroffenen Speichen
		/// </summary>
		/// <returns>
		/// Liste von WindowlessComponents die getroffen wurden
		/// </returns>
		public override List<WindowlessComponent> GetChildsAt(HitTestArgs args)
		{
			List<WindowlessComponent> res= new List<WindowlessComponent>();
			if (!HitTest(args)) return res;
			if (Graphanalyse == null) return res; 

			//Größten Index holen
			IndexSizePair[] positions = SizeSortedIndex;
			if (positions.Length != Graphanalyse.LinesCount)
				return res;

			float maphorscale = MeasurementScale;                                       // Einheiten pro Pixel
			var fAdaption = this.GetSignatureScaleAdaption();							// Einheiten in Bildschirm-Pixeln
			// The sensitive radius is given in pixels scaled by the default size when that is
			// valid, and in world units otherwise.
			float r = args.DefaultSizeValid ? args.DefaultSize.Width * MinimumSensitiveLocationPixelWidth : MinimumSensitiveLocationWorldWidth;

			for (int xi = 0; xi < Graphanalyse.LinesCount; xi++)
			{
				//xi-te Linie
				int nRealIndex = positions[xi].Index;

				//Linie bestimmen
				PointF ptStart, ptEnde;
				// Lines of width 0, including those whose data could not be read, can never be hit
				// by a point.
				if (positions[xi].Size == 0 || !GetLine(nRealIndex, out ptStart, out ptEnde)) continue;
				// Half the width, as a distance from the centre line in screen pixels, e.g. size
				// 200 at scale 50 with adaption 1.5 gives 3.
				float fLineWidth = positions[xi].Size / 2 / maphorscale * fAdaption;

				if (Graphanalyse.GraphanalyseImplementation.PointNearLine(ptStart, ptEnde, args.Point, ProjectionSettings, r, fLineWidth) && ShowLine(Mask, ptStart, ptEnde))
				{
					//Speiche gefunden
					VirtualSpoke vs = (VirtualSpoke)GetVChild(nRealIndex);
					// Hidden or missing spokes are skipped, so the result holds only visible
					// components, widest first.
					if (vs == null || !vs.Visible) continue;
					res.Add(vs);
				}
			}
			return res;
		}


		public override List<WindowlessComponent> GetChildsIn(WindowlessComponent.GetInPolygonHandler handler, PolyPolygonF poly, HitTestAccuracy accuracy)
		{
			List<WindowlessComponent> res= new List<WindowlessComponent>();
			if (Graphanalyse == null) return res; 

			//Größten Index holen
			IndexSizePair[] positions = SizeSortedIndex;
			if (positions.Length != Graphanalyse.LinesCount) return res;

			for (int xi = 0; xi < Graphanalyse.LinesCount; xi++)
			{
				//xi-te Linie
				int nRealIndex = positions[xi].Index;
				//Linie bestimmen
				PointF[] pts = new PointF[2];
				if (!GetLine(nRealIndex, out pts[0], out pts[1])) continue;
				
				// As in the point hit test and the drawing, this buffer uses half the width converted
				// by the scale and adaption into layer coordinates, but zero-width lines are not skipped.
				PolygonF polyLine=new PolygonF(pts, positions[xi].Size / 2 / MeasurementScale * this.GetSignatureScaleAdaption());
				
				if (poly.Touches(polyLine) && ShowLine(Mask, pts[0], pts[1]))
				{
					//Speiche gefunden
					VirtualSpoke vs = (VirtualSpoke)GetVChild(nRealIndex);
					if (vs == null || !vs.Visible) continue;
					res.Add(vs);
				}
			}
			return res;
		}
	}
}
