/*
 * Draws a Voronoi diagram over the centers of a point analysis's objects. Each center is collected
 * with its index and sorted by X, then Y, so duplicates sit side by side. Only distinct points go
 * to VoronoiCreatorF, which builds edges within the viewport or the layer bounds. Each edge is
 * drawn with the implementation's pen unless an IVoronoiAnalyse refuses its pair of indices. The
 * mask clip is set in the begin phase and restored in the end phase. Hit testing finds no
 * children.
 */
using BriveVik.Common.Logging;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Analysis.Recordbased;

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;



namespace BriveVik.Maps.Analysis.Layers
{
	public class VoronoiLayer : SymbolAnalysisLayer
	{
		private VoronoiLayerImplementation m_voronoiImpl;
		private IGraphicsStateEx gsFormerClip;
		/// <summary>
		/// Compares X first, then Y: (1,5) comes before (2,0), and (1,2) before (1,5). It returns 0
		/// only for identical centers, and the duplicate check depends on that.
		/// </summary>
		private int CmpVoronoiPoint(VoronoiPoint vp1, VoronoiPoint vp2)
		{
			int resl = vp1.m_fpt.X.CompareTo(vp2.m_fpt.X);
			if (resl != 0) return resl;

			resl = vp1.m_fpt.Y.CompareTo(vp2.m_fpt.Y);
			return resl;
		}

		[BriveVik.Common.PropertyGrid.LtNestedObject]
		public VoronoiLayerImplementation VoronoiLayerImplementation
		{
			get
			{
				return m_voronoiImpl;
			}
		}

		public VoronoiLayer()
		{
			m_voronoiImpl = new VoronoiLayerImplementation();
			m_voronoiImpl.Layer = this;
		}

		protected override void internalBeginDrawContent(WindowlessComponents.PaintArgs e)
		{
			var rg = Maps.Providers.Masks.MaskGeometryOps.ToPolyPolygon(this.Mask);
			if (rg != null)
			{
				// The previous clip is saved so the end phase can restore it after drawing inside
				// the mask polygon.
				gsFormerClip = GraphicsStateHelper.SaveClip(e.Graphics);
				Maps.Providers.Geometry.PolygonClippingOps.IntersectClip(e.Graphics, rg);
			}
			base.internalBeginDrawContent(e);
		}
		protected override void internalEndDrawContent(WindowlessComponents.PaintArgs e)
		{
			base.internalEndDrawContent(e);
			// The clip is restored only when one was saved, and the field is cleared so a later
			// pass without a mask finds no old state.
			if (this.Mask != null && gsFormerClip != null) 
			{
				GraphicsStateHelper.RestoreClip(e.Graphics, gsFormerClip);
			}

			gsFormerClip = null;
		}


		protected override void internalDrawContent(WindowlessComponents.PaintArgs e)
		{
			// Nothing is drawn while the analysis is missing or in editing mode.
			if (PunktAnalyse == null || PunktAnalyse.EditingMode)
				return;

			//Array initialisieren
			long iCount = PunktAnalyse.ObjectCount;
			VoronoiPoint[] avp = new VoronoiPoint[iCount];
			for (int i = 0; i < iCount; i++)
			{
				VoronoiPoint vp = new VoronoiPoint();
				vp.m_fpt = GetCenter(i);
				vp.Index = i; 
				avp[i] = vp;
			}

			Array.Sort(avp, this.CmpVoronoiPoint);

			//Voronoi-Objekt instanziieren und korrigieren
			VoronoiCreatorF vcf = new VoronoiCreatorF();
			for (int i = 0; i < iCount; i++)
			{
				// Because the array is sorted, comparing each entry with the previous one is
				// enough to skip repeated centers; the first of each group keeps its index.
				if (i == 0 || CmpVoronoiPoint(avp[i], avp[i - 1]) != 0)
				{
					vcf.Add(avp[i]);
				}
			} //end for

			//Bounds des Viewports berechnen
			RectangleF  bounds = this.Location.Bounds;
			// Inside a zoomable container the visible viewport limits the diagram instead of the
			// layer's own location.
			if (this.Parent is BriveVik.WindowlessComponents.WindowlessZoomableContainer)
				bounds = ((BriveVik.WindowlessComponents.WindowlessZoomableContainer)this.Parent).Viewport.Bounds;

			//Bd-Boxen ergänzen
			VoronoiCreatorFLine[] alFlines = vcf.Generate(bounds);

			
			AnalysisPaintArgs apArgs = new AnalysisPaintArgs(e);
			try
			{
				//Analyse-Beginn anstossen
				PunktAnalyse.BeginDraw(apArgs);
				//Zeichnen
				for (int i = 0; i < alFlines.Length; i++)
				{
					PointF startP = alFlines[i].VoronoiStartPoint;
					PointF endP = alFlines[i].VoronoiEndPoint;
					// The edge endpoints are cast back to the VoronoiPoint objects added earlier,
					// so their Index values name the two analysis objects passed to
					// ShouldDrawLine.
					VoronoiPoint vpToDraw1 = (VoronoiPoint)alFlines[i].StartPoint;
					VoronoiPoint vpToDraw2 = (VoronoiPoint)alFlines[i].EndPoint;

					var  vorAna = Analyse as IVoronoiAnalyse;

					if(vorAna == null|| vorAna.ShouldDrawLine(vpToDraw1.Index, vpToDraw2.Index))
						apArgs.Graphics.DrawLine(m_voronoiImpl.Pen, startP, endP);
				}

				PunktAnalyse.EndDraw(apArgs);
			}
			catch (Exception ex)
			{
				BriveVik.Common.Logging.TraceHelper.TraceError(ex, true);
			}
		}

		public override List<WindowlessComponents.WindowlessComponent> GetChildsAt(WindowlessComponents.HitTestArgs args)
		{
			return new List<WindowlessComponents.WindowlessComponent>();
		}

		private class VoronoiPoint : BriveVik.Geometry.IPointF
		{
			protected internal PointF m_fpt; 
			public int Index ;

			#region IPointF Members

			public float X
			{
				get
				{
					return m_fpt.X;
				}
				set
				{
					m_fpt.X = value;
				}
			}

			public float Y
			{
				get
				{
					return m_fpt.Y;
				}
				set
				{
					m_fpt.Y = value;
				}
			}

			#endregion

			public static implicit operator PointF(VoronoiPoint vp)
			{
				return vp.m_fpt;
			}
		}



		#region ILTXmlSerializable Members
		public override void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper tH = new LTXmlReaderHelper(reader);
			tH.ReadElements(base.ReadXml);


			// Reading replaces the implementation object, so its back-reference to this layer must
			// be set again.
			m_voronoiImpl = (VoronoiLayerImplementation)
				tH.Read("VoronoiLayerImplementation", m_voronoiImpl);
			m_voronoiImpl.Layer = this;

		}

		public override void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper h = new LTXmlWriterHelper(writer);
			h.WriteBaseClass(base.WriteXml);
			h.Write("VoronoiLayerImplementation", m_voronoiImpl, null);
		}
		#endregion

	}
}
