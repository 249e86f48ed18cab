/*
 * Turns a report definition into pages. Each page is a deep copy of the report's master container,
 * with the copied map area masked, zoomed and scaled to show one iterated element. Assigning
 * Report subscribes to its Changed event and builds a key-sorted list of displayable element
 * indices, rebuilt on structural changes; page numbers index that list. GetPage needs a
 * CopyCreator: it copies the master, finds the copied area and layer through the renaming map,
 * then applies the surroundings mode, a common scale and the indent margin. Each page obtained
 * should be handed back through ReleasePage so the copy creator can release the copy.
 */
using System;
using System.Collections.Generic;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;

using BriveVik.WindowlessComponents.Special.Predefined.Inseldarstellung;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Geometry;
using BriveVik.Common.Graphics;
using ParallelogramF = BriveVik.Drawing.Drawing2D.ParallelogramF;
using RectangleOps = System.RectangleOps;
using GstvF = BriveVik.Drawing.RectangleF;

namespace BriveVik.WindowlessComponents.Special.Predefined.Reporting
{
	public class SimpleReportGenerator : ISimpleReportGenerator, IDisposable
	{
		#region Readonly state

		private IMapBasedReport m_report;
		private List<uint> m_pageSelection;
		private IWindowlessComponentCopyCreator m_copyCreator;
		/// <summary>
		/// NaN means no forced scale has been computed. CalcForcedScale fills it lazily, and
		/// assigning a new report resets it.
		/// </summary>
		private float m_forcedScale = float.NaN;

		#endregion
		#region Construction

		public SimpleReportGenerator()
		{
		}

		#endregion
		#region Report

		public IMapBasedReport Report
		{
			get { return this.m_report; }
			set
			{
				if (this.m_report != value)
				{
					if (this.m_report != null)
						this.m_report.Changed -= Report_Changed;

					this.m_report = value;
					this.m_forcedScale = float.NaN;

					if (this.m_report != null)
						this.m_report.Changed += Report_Changed;
				}

				// The page list is rebuilt even when the same report is assigned again, so
				// reassigning refreshes it.
				this.BuildPageSelection();
			}
		}

		private void Report_Changed(object sender, LTComponentChangedEventArgs e)
		{
			// Only structural changes rebuild the selection; other changes keep the current page
			// order.
			if ((e.Category & ChangeCategory.StructuralChange) != 0)
				BuildPageSelection();
		}

		#endregion
		#region Copycreator

		public IWindowlessComponentCopyCreator CopyCreator
		{
			get { return this.m_copyCreator; }
			set
			{
				if (value == null)
					throw new ArgumentNullException();

				this.m_copyCreator = value;
			}
		}

		#endregion
		#region Page

		public int PageCount
		{
			get
			{
				if (this.m_report == null || !this.m_report.IsValid())
					return 0;

				// Without a built selection, every controller element is a page, in index order.
				if (this.m_pageSelection == null)
					return (int)this.m_report.IterationController.Count;

				return this.m_pageSelection.Count;
			}
		}

		protected void CalcForcedScale()
		{
			// Without a report, or with UseMaxScale, no common scale is forced and each page keeps
			// its own zoom.
			if (this.m_report == null || this.m_report.ScaleOptions == SimpleReportScaleOptions.UseMaxScale)
			{
				this.m_forcedScale = float.NaN;
				return;
			}

			// Once computed for a report, the value is reused for every following page.
			if (!float.IsNaN(this.m_forcedScale))
				return;

			// The forced scale is the widest element bounds over all pages, each first grown by a
			// twentieth of its size on every side. Bounds 200 wide thus count as 220.
			this.m_forcedScale = 0f;

			for (int n = 0; n < this.PageCount; n++)
			{
				uint i = this.GetAreaIndexOfPage(n);
				GstvF rect = (GstvF)this.m_report.IterationController.GetElementBounds(i);
				rect.Inflate(rect.Width / 20f, rect.Height / 20f);
				this.m_forcedScale = Math.Max(rect.Width, this.m_forcedScale);
			}
		}

		protected virtual void OnBeforeCreateCopy(int nPage)
		{
		}

		protected virtual void OnAfterCreateCopy(int nPage, WindowlessContainer wc, Dictionary<string, string> renamings)
		{
		}

		private void BuildPageSelection()
		{
			// The list is cleared first so an invalid report leaves no stale page list behind.
			this.m_pageSelection = null;

			if (this.Report == null || !this.Report.IsValid())
				return;

			// Keeps only elements that the report contains and the controller deems displayable,
			// then orders them by element key. Page numbers therefore follow key order, not index
			// order.
			this.m_pageSelection = new List<uint>((int)Report.IterationController.Count);
			for (uint i = 0; i < this.Report.IterationController.Count; i++)
				if (this.Report.ContainsElement(i) && this.Report.IterationController.IsElementDisplayable(i))
					this.m_pageSelection.Add(i);

			this.m_pageSelection.Sort(new CmpAreaIndexByAreaKeySorter(this));
		}

		public uint GetAreaIndexOfPage(int i)
		{
			// Without a selection, page i is element i.
			if (this.m_pageSelection == null)
				return (uint)i;

			return this.m_pageSelection[i];
		}

		public object GetAreaKeyOfPage(int i)
		{
			GeographicLayerIterationController glic = this.m_report.IterationController as GeographicLayerIterationController;
			// Keys are available only through a geographic layer controller. Other controllers,
			// and negative pages, yield null.
			if (glic == null || i < 0)
				return null;

			uint index = this.GetAreaIndexOfPage(i);
			return glic.GetElementKey(index);
		}

		#endregion
		#region WindowlessComponent

		#region Master

		/// <summary>
		/// Orders element indices by their elements' keys using the general key comparer. When the
		/// report's controller has no geographic layer, it falls back to plain index order.
		/// </summary>
		internal class CmpAreaIndexByAreaKeySorter : IComparer<uint>
		{
			BriveVik.Maps.Providers.IGeographicStructure m_gs;

			public CmpAreaIndexByAreaKeySorter(SimpleReportGenerator srg)
			{
				GeographicLayerIterationController glic = srg.Report.IterationController as GeographicLayerIterationController;
				GeographicLayer gl = glic == null ? null : glic.Layer;
				m_gs = gl == null ? null : gl.LogicalLayer;
			}

			#region IComparer<uint> Members

			public int Compare(uint x, uint y)
			{
				if (m_gs == null)
					return x.CompareTo(y);

				BriveVik.Maps.Providers.ILayerElement xle = m_gs.Elements[x];
				BriveVik.Maps.Providers.ILayerElement yle = m_gs.Elements[y];

				// A missing element at either index is reported as an out-of-range error.
				if (xle == null || yle == null)
					throw new IndexOutOfRangeException();

				return Common.Comparison.LTGeneralKeyComparer.Instance.Compare(xle.Key, yle.Key);
			}

			#endregion
		}

		/// <summary>
		/// The deep copy may rename components, so the renaming map translates a master name to the
		/// copy's name; names without an entry are looked up unchanged. Yields null when the found
		/// component is not a T.
		/// </summary>
		public static T FindComponent<T>(WindowlessContainer wc, string orgName, Dictionary<string, string> renamings)
			where T : class
		{
			string currentName = orgName;

			if (renamings.ContainsKey(orgName))
				currentName = renamings[orgName];
			return LTComponentHelper.FindComponentByName(wc, currentName) as T;
		}

		/// <summary>
		/// Decides which maskable components stay unmasked in partial-surroundings mode. Components
		/// implementing IReportVisibilityEx decide for themselves. Topo border, decoration, border
		/// and border text layers stay visible, and everything else is masked.
		/// </summary>
		protected virtual bool ShowIfPartialUmgebung(object obj)
		{
			IReportVisibilityEx rvx = obj as IReportVisibilityEx;
			if (rvx != null)
				return rvx.ShowIfPartialReportUmgebung;

			GeographicLayer gl = obj as GeographicLayer;
			if (gl == null)
				return false;

			BriveVik.Maps.Providers.ILogicalLayer ll = gl.LogicalLayer;
			if (ll is BriveVik.Maps.Providers.ILogicalTopoBorderLayer ||
			   ll is BriveVik.Maps.Providers.ILogicalDecorationLayer)
				return true;

			if (ll is BriveVik.Maps.Providers.ILogicalBorderLayer ||
				ll is BriveVik.Maps.Providers.ILogicalBordertextLayer)
				return true;

			return false;
		}

		private void SwitchPartialInseldarstellung(GeographicArea ga, GeographicLayer gl, List<object> selektion)
		{
			List<WindowlessComponent> childs = new List<WindowlessComponent>();

			// Only maskable children that are WindowlessComponents and should not stay visible get
			// their final mask restricted to the selected element.
			foreach (BriveVik.Maps.Providers.Masks.IMaskable cld in LTComponentHelper.FindByType<BriveVik.Maps.Providers.Masks.IMaskable>(ga, false))
				if (!ShowIfPartialUmgebung(cld))
					if (cld is WindowlessComponent)
						childs.Add(cld as WindowlessComponent);

			InseldarstellungHelper.LayerCollection.AlterMask(childs.ToArray(), MaskAlterOp.SetFinalMask, gl, selektion, true);
		}

		/// <summary>
		/// Does the same as the layer overload, but masks with an explicit shape when no copied
		/// layer was found.
		/// </summary>
		private void SwitchPartialInseldarstellung(GeographicArea ga, IMask poly)
		{
			List<WindowlessComponent> childs = new List<WindowlessComponent>();

			foreach (BriveVik.Maps.Providers.Masks.IMaskable cld in LTComponentHelper.FindByType<BriveVik.Maps.Providers.Masks.IMaskable>(ga, false))
				if (!ShowIfPartialUmgebung(cld))
					if (cld is WindowlessComponent)
						childs.Add(cld as WindowlessComponent);

			InseldarstellungHelper.LayerCollection.AlterMask(childs.ToArray(), poly, MaskAlterOp.SetFinalMask, true);
		}

		private void IntersectAbweichendeInseldarstellungen(GeographicArea ga, IMask poly)
		{
			List<WindowlessComponent> toAlter = new List<WindowlessComponent>();
			// Components whose mask mode is not Add are also clipped to the element's shape.
			foreach (BriveVik.Maps.Providers.Masks.IMaskableEx tc in LTComponentHelper.FindByType<BriveVik.Maps.Providers.Masks.IMaskableEx>(ga, false))
				if (tc.MaskMode != MaskMode.Add)
					toAlter.Add(tc as WindowlessComponent);

			InseldarstellungHelper.LayerCollection.AlterMask(toAlter.ToArray(), poly, MaskAlterOp.SetFinalMask, true);
		}

		private void ExtendViewportForIndent(GeographicArea ga)
		{
			IIndentedReport iir = this.Report as IIndentedReport;
			// No margin is added when the report has no indent settings or a value of zero or
			// less.
			if (iir == null || iir.IndentValue <= 0.0f)
				return;

			ParallelogramF pf = ga.Viewport;

			if (iir.IndentUnit == MarginUnit.MapKilometer)
			{
				// Kilometres are converted to map coordinates: 2 km at 0.5 coordinates per metre
				// inflates the viewport by 1000.
				float offs = (float)(iir.IndentValue * ga.CoordinatesPerMeter * 1000.0);
				pf = pf.Inflate(offs);
			}
			else if (iir.IndentUnit == MarginUnit.MapPercent)
			{
				// A percentage scales the viewport, so a value of 10 gives a factor of 1.1.
				pf = pf.Scale(1f + iir.IndentValue / 100);
			}

			ga.Viewport = pf;
		}

		public WindowlessComponent GetPage(int i)
		{
			Dictionary<string, string> renamings;
			return this.GetPage(i, out renamings);
		}

		/// <summary>
		/// The caption is the report caption, the sheet label and the one-based page number. Any
		/// failure is swallowed, so naming never stops page creation.
		/// </summary>
		protected virtual void RenameMasterCopy(WindowlessContainer wc, int nPage)
		{
			try
			{
				wc.Caption = string.Format("{0} - {1} {2}",
					this.Report.Caption, Reporting_Resources.Blatt, nPage + 1);
			}
			catch { }
		}

		public WindowlessComponent GetPage(int i, out Dictionary<string, string> renamings)
		{
			if (m_report == null)
				throw new InvalidOperationException("m_report == null");

			if (m_report.Master == null)
				throw new InvalidOperationException("m_report.Master == null");

			// PageCount is zero for an invalid report, so requesting any page of an invalid report
			// throws here.
			if (i < 0 || i >= this.PageCount)
				throw new IndexOutOfRangeException("i");

			this.OnBeforeCreateCopy(i);

			WindowlessContainer wc = null;
			GeographicLayer layer = null;
			GeographicArea area = null;
			bool deleted = false;

			renamings = null;
			try
			{
				// CopyCreator must have been assigned before the first page is requested.
				wc = (WindowlessContainer)this.CopyCreator.CreateDeepCopy(m_report.Master, out renamings, out deleted);
				this.RenameMasterCopy(wc, i);

				// When the copy creator reports a deletion, the copy's children are hidden and the
				// page is returned without masking or zoom.
				if (deleted)
				{
					foreach (WindowlessComponent gd in wc.Childs)
						gd.Visible = false;

					return wc;
				}

				area = FindComponent<GeographicArea>(wc, m_report.IterationArea.Name, renamings);
				if (area != null)
				{
					// The report's flag is mapped onto the area's clip-mode enum as 1 for true and
					// 0 for false.
					area.ClipNoncartographicChildMode = (GeographicArea.ClipNoncartographicChildModes)
						(this.Report.ClipNoncartographicChilds ? 1 : 0);
				}

				GeographicLayerIterationController glic = m_report.IterationController as GeographicLayerIterationController;
				if (glic != null)
				{
					layer = FindComponent<GeographicLayer>(wc, glic.Layer.Name, renamings);
				}
				this.OnAfterCreateCopy(i, wc, renamings);
			}
			catch (Exception)
			{
				// A failure during setup releases the partial copy before rethrowing, so the
				// caller never receives an unreleased page.
				if (wc != null)
					this.ReleasePage(wc);
				throw;
			}

			// InseldarstellungHelper.ZoomAfterInselChange is static. The report's value applies
			// only while this page is built, and finally restores the previous value even on
			// failure.
			bool zoomAfterInselChangeOld = InseldarstellungHelper.ZoomAfterInselChange;
			InseldarstellungHelper.ZoomAfterInselChange = m_report.ZoomAfterInselChange;

			try
			{
				this.InitInseldarstellung(i, layer, area);
				this.OnIterationAreaMasked(m_report.IterationArea, area);

				return wc;
			}
			catch (Exception ex1)
			{

				// If releasing also fails, both messages are combined into the thrown exception.
				try
				{
					if (wc != null)
						this.ReleasePage(wc);
				}
				catch (Exception ex2)
				{
					throw new Exception(ex1.Message + "\r\n" + ex2.Message, ex2);
				}

				throw new Exception(ex1.Message, ex1);
			}
			finally
			{
				InseldarstellungHelper.ZoomAfterInselChange = zoomAfterInselChangeOld;
			}
		}

		private void InitInseldarstellung(int i, GeographicLayer gl, GeographicArea ga)
		{
			// Without a copied iteration area, the page is left unmasked and unzoomed.
			if (ga == null)
				return;

			List<object> selektion = new List<object>();
			uint index = this.GetAreaIndexOfPage(i);
			// The selection holds the key of this page's element, read from the copied layer.
			if (gl != null)
				selektion.Add(gl.LogicalLayer.Elements[index].Key);

			// Hide mode masks the map to the element itself. It uses a layer selection when the
			// copied layer was found, and otherwise the element's shape.
			if (this.m_report.UseInseldarstellung == SimpleReportUmgebungOptions.Hide)
			{
				IMask poly = new SimpleMask(this.Report.IterationController.GetElementShape(index), ga.ProjectionSettings);
				if (gl != null)
					InseldarstellungHelper.Map.AlterMask(ga, MaskAlterOp.SetFinalMask, gl, selektion, true);
				else
					InseldarstellungHelper.Map.AlterMask(ga, poly, MaskAlterOp.SetFinalMask);

				if (this.Report.ClipAbweichendeInseldarstellungen)
					IntersectAbweichendeInseldarstellungen(ga, poly);
			}
			else
			{
				// The viewport is fitted to the element's bounds transformed into map coordinates.
				// These are passed through IsotropicFitEnlarge with the current viewport bounds,
				// then grown by a twentieth per side.
				if (InseldarstellungHelper.ZoomAfterInselChange)
				{
					// Wir ändern den Viewport, auf Bounds basierend
					RectangleF rec = this.Report.IterationController.GetElementBounds(index);
					Matrix transf = this.Report.IterationController.GetMatrixToMap(this.Report.IterationArea);

					GstvF bounding = (GstvF)rec.TransformRect(transf);

					bounding = (GstvF)RectangleOps.IsotropicFitEnlarge(ga.Viewport.Bounds, (RectangleF)bounding);

					bounding.Inflate(bounding.Width / 20f, bounding.Height / 20f);

					ga.Viewport = new ParallelogramF((RectangleF)bounding);
				}

				if (this.m_report.UseInseldarstellung == SimpleReportUmgebungOptions.ShowPartial)
				{
					if (gl != null)
					{
						this.SwitchPartialInseldarstellung(ga, gl, selektion);
					}
					else
					{
						IMask poly = new SimpleMask(this.Report.IterationController.GetElementShape(index), ga.ProjectionSettings);
						this.SwitchPartialInseldarstellung(ga, poly);
					}
				}
			}

			// A forced scale resizes each page's viewport to the widest element's size, so all
			// pages share one scale. Width 100 with a forced value of 220 scales by 2.2.
			this.CalcForcedScale();

			if (!float.IsNaN(this.m_forcedScale))
			{
				ParallelogramF pf = ga.Viewport;
				pf = pf.Scale(this.m_forcedScale / pf.Width);
				ga.Viewport = pf;
			}

			// Man kann die Umgebung nicht hinzufügen vor dem Zoom.
			this.ExtendViewportForIndent(ga);

			// Show mode masks to the final viewport corners, so it must run after the scale and
			// indent steps.
			if (this.m_report.UseInseldarstellung == SimpleReportUmgebungOptions.Show)
			{
				IMask poly = new SimpleMask(new BriveVik.Geometry.PolyPolygonF(new BriveVik.Geometry.PolygonF(ga.Viewport.Corners)), ga.ProjectionSettings);
				InseldarstellungHelper.Map.AlterMask(ga, poly, MaskAlterOp.SetFinalMask);
			}
		}
		
		protected virtual void OnIterationAreaMasked(GeographicArea originalArea, GeographicArea reportArea)
		{
		}

		protected virtual void OnBeforeReleasePage(WindowlessComponent wc)
		{
		}

		protected virtual void OnAfterReleasePage()
		{
		}

		#endregion
		#region Release

		/// <summary>
		/// OnAfterReleasePage runs even when releasing the copy throws.
		/// </summary>
		public void ReleasePage(WindowlessComponent wc)
		{
			this.OnBeforeReleasePage(wc);

			try
			{
				this.CopyCreator.ReleaseDeepCopy(wc);
			}
			finally
			{
				this.OnAfterReleasePage();
			}
		}

		#endregion

		#region IDisposable Members

		/// <summary>
		/// Clearing Report unsubscribes from its Changed event and discards the page list.
		/// </summary>
		public void Dispose()
		{
			this.Report = null;
			this.m_copyCreator = null;
		}

		#endregion
		#endregion
	}
}
