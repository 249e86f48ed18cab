/*
 * Wizard page that lists the document's maps (GeographicArea) and sheets (Paper) as checkable
 * items and keeps the names of the checked ones in Properties.InsertIntoMaps. On entry it fills
 * the list and restores earlier checks by name. If no names were saved, it checks the single
 * highest-scoring item instead. On exit it replaces the stored names with the currently checked
 * ones. Maps are only offered when a projection transform exists from Properties.CompatibleMap,
 * and sheet captions are built from a localized template.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Evnetro = BriveVik;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.Connectors;
using BriveVik.Projection;
using BriveVik.Drawing.Drawing2D;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.Aggregation.UI.PointStructures
{
	internal class PagePointStructureAskInsertLayers : PagePointStructure
	{
		public PagePointStructureAskInsertLayers()
			: base()
		{
			this.InitializeComponent();

			Evnetro.Common.Logging.TraceHelper.Assert(this.AutoScaleMode == this.DefaultAutoScaleMode, false);
			// This page offers Finish as well as Next.
			this.ShowFinish = true;
			this.ApplyAutoScaleModeFont(typeof(PagePointStructureAskInsertLayers));
		}

		protected override void OnEnterPage()
		{
			base.OnEnterPage();

			// Both Document and Properties must be set before the wizard shows this page.
			if (this.Document == null || this.Properties == null)
				throw new InvalidOperationException();

			listViewKarten.Descriptor = 
				new PageAskInsertLayersDescriptor(this.localizedTextNeuKarteAufXXX.Value);

			listViewKarten.DataSource = CompatibleMapsAndBlaetter;

			// An empty name list means nothing is saved from an earlier visit, so a default item
			// is chosen.
			if (this.Properties.InsertIntoMaps.Count == 0)
			{
				this.PreselectBestMap();					
			}
			else
			{
				foreach(ListViewItem item in listViewKarten.Items)
				{
					ILTComponent c = item.Tag as ILTComponent;
					// Items whose Tag is not an ILTComponent, or whose name is not stored, end up
					// unchecked.
					item.Checked = c != null && this.Properties.InsertIntoMaps.Contains(c.Name);
				}
			}
		}

		protected override void OnExitPage()
		{
			base.OnExitPage();

			if (this.Document == null || this.Properties == null)
				throw new InvalidOperationException();

			 // Clearing first makes the list exactly the checked names, in list order, with
			 // nothing left from earlier visits.
			 this.Properties.InsertIntoMaps.Clear();
			IEnumerable<ListViewItem> items = PagePointStructureAskInsertLayers.ToEnumerable(listViewKarten.Items);

			IEnumerable<String> checkedItemNames =
			    from item in items				
				where item.Checked
					select ((ILTComponent)item.Tag).Name;

			this.Properties.InsertIntoMaps.AddRange(checkedItemNames);
		}

		/// <summary>
		/// Gives Paper items a caption of the form String.Format(template, baseCaption); for
		/// example, template "X {0}" and caption "A4" give "X A4". Every other object falls back to
		/// the base description.
		/// </summary>
		class PageAskInsertLayersDescriptor : WindowlessComponentTypeDescriptor
		{
			public PageAskInsertLayersDescriptor(String modifiedText)
			{
				m_modifiedText = modifiedText;
			}
			
			String m_modifiedText;
			
			public override bool GetTypeDescription(BriveVik.Common.UIElements.TypeDescription desc, object obj, object context, Evnetro.Drawing.Size imageSize, bool noImage)
			{
				if (GetBlattDescription(desc, obj, context, imageSize, noImage))
					return true;
				
				return base.GetTypeDescription(desc, obj, context, imageSize, noImage);
			}
			
			private bool GetBlattDescription(BriveVik.Common.UIElements.TypeDescription desc, object obj, object context,
				Evnetro.Drawing.Size imageSize, bool noImage)
			{
				Paper p = obj as Paper;
				if (p == null)
					return false;

				if (!base.GetTypeDescription(desc, obj, context, imageSize, noImage))
					return false;
				
				desc.Caption = String.Format(m_modifiedText, desc.Caption);
				return true;
			}
		}
		
		/// <summary>
		/// Finds an item by reference equality on its Tag and returns null if there is none.
		/// </summary>
		private ListViewItem GetListViewItem(WindowlessComponent ga)
		{
			foreach (ListViewItem item in this.listViewKarten.Items)
			{
				if (item.Tag == ga)
					return item;
			}

			return null;
		}

		/// <summary>
		/// Scores a candidate: -1 if it is not a WindowlessComponent, +100 if it lies under the
		/// active page's map root, and +50 plus the truncated value of 10 × area ÷ parent viewport
		/// area if it is a GeographicArea. Example: a map on the active page covering a quarter of
		/// its parent's viewport scores 100 + 50 + 2 = 152, and a sheet there scores 100.
		/// </summary>
		private int GetItemScore(Object tag)
		{
			WindowlessComponent wc = tag as WindowlessComponent;
			if (wc == null)
				return -1;

			int score = 0;

			if (wc.IsChildOf(Document.ActivePage.MapContainer.Root))
				score += 100;

			GeographicArea ga = wc as GeographicArea;
			if (ga != null)
				score += 50;

			if(ga != null)
				score += (int)((ga.Location.Area * 10) / ga.Parent.Viewport.Area);

			return score;
		}

		private void PreselectBestMap()
		{
			ListViewItem bestItem = null;
			int bestScore = -1;

			foreach (ListViewItem item in listViewKarten.Items)
			{
				int itemScore = this.GetItemScore(item.Tag);
				
				// Every score is at least -1, the starting value, so any non-empty list checks one
				// item. Because the test is >=, ties go to the later item.
				if (itemScore >= bestScore)
				{
					bestScore = itemScore;
					bestItem = item;
				}
			}

			if (bestItem != null)
				bestItem.Checked = true;
		}

		/// <summary>
		/// Lazily yields maps. If reading the compatible map throws, the error is logged and the
		/// target is treated as null, which yields every map. With a target projection, maps whose
		/// affine transform comes back null are skipped.
		/// </summary>
		private IEnumerable<GeographicArea> CompatibleMaps
		{
			get 
			{
				SpatialReference targetProjection;

				try
				{
					GeographicArea compatibleMap = this.Properties.CompatibleMap;
					targetProjection = compatibleMap != null ? compatibleMap.ProjectionSettings : null;
				}
				catch (Exception ex)
				{
					Evnetro.Common.Logging.TraceHelper.TraceError(ex, true);
					targetProjection = null;
				}

				foreach (var c in LTComponentHelper.FindByType<GeographicArea>(this.Document.NodeManager, false))
				{
					if (targetProjection == null)
					{
						yield return c;
					}
					else
					{
						Matrix xForm =
							GeographicArea.GetProjectionAffineTransform(targetProjection, c.ProjectionSettings, c.DefaultIntendedViewport.Bounds);
						if (xForm == null)
							continue;

						yield return c;
					}
				}
			}
		}

		private IEnumerable<Paper> Blaetter
		{
			get
			{
				return LTComponentHelper.FindByType<Paper>(this.Document.NodeManager, false);
			}
		}

		/// <summary>
		/// Maps come first, then sheets. Union drops repeated components by default equality.
		/// </summary>
		private IEnumerable<ILTComponent> CompatibleMapsAndBlaetter
		{
			get 
			{
				var c = CompatibleMaps.Cast<Evnetro.Common.ComponentModel.ILTComponent>();
				var b = Blaetter.Cast<Evnetro.Common.ComponentModel.ILTComponent>();
				return c.Union(b);
			}
		}

		/// <summary>
		/// Wraps the non-generic item collection so LINQ queries can run over it.
		/// </summary>
		public static IEnumerable<ListViewItem> ToEnumerable(ListView.ListViewItemCollection c)
		{
			foreach (ListViewItem i in c)
				yield return i;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer-generated layout; the texts and the caption template come from this class's
		/// resources.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PagePointStructureAskInsertLayers));
			this.listViewKarten = new Evnetro.Common.Controls.UIElements.TypeDescriptionCheckListView();
			this.imageListForListCtrl = new System.Windows.Forms.ImageList(this.components);
			this.label2 = new System.Windows.Forms.Label();
			this.horizontalRuleDaten = new Evnetro.Common.Controls.Boxes.HorizontalRule();
			this.controlLabelConnector1 = new Evnetro.Common.Controls.Connectors.ControlLabelConnector(this.components);
			this.localizedTextNeuKarteAufXXX = new Evnetro.Common.Controls.Localization.LocalizedText(this.components);
			this.SuspendLayout();
			// 
			// listViewKarten
			// 
			resources.ApplyResources(this.listViewKarten, "listViewKarten");
			this.listViewKarten.CheckBoxes = true;
			this.listViewKarten.Name = "listViewKarten";
			this.listViewKarten.UseCompatibleStateImageBehavior = false;
			// 
			// imageListForListCtrl
			// 
			this.imageListForListCtrl.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			resources.ApplyResources(this.imageListForListCtrl, "imageListForListCtrl");
			this.imageListForListCtrl.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// horizontalRuleDaten
			// 
			resources.ApplyResources(this.horizontalRuleDaten, "horizontalRuleDaten");
			this.horizontalRuleDaten.Name = "horizontalRuleDaten";
			// 
			// controlLabelConnector1
			// 
			this.controlLabelConnector1.Control = null;
			this.controlLabelConnector1.Label = null;
			// 
			// localizedTextNeuKarteAufXXX
			// 
			resources.ApplyResources(this.localizedTextNeuKarteAufXXX, "localizedTextNeuKarteAufXXX");
			// 
			// PagePointStructureAskInsertLayers
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.horizontalRuleDaten);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.listViewKarten);
			this.LtHelpProviderEntry = "PagePointStructureAskInsertLayers";
			this.Name = "PagePointStructureAskInsertLayers";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.ComponentModel.IContainer components;
		protected Evnetro.Common.Controls.UIElements.TypeDescriptionCheckListView listViewKarten;
		protected System.Windows.Forms.ImageList imageListForListCtrl;
		protected System.Windows.Forms.Label label2;
		protected Evnetro.Common.Controls.Boxes.HorizontalRule horizontalRuleDaten;
		protected Evnetro.Common.Controls.Connectors.ControlLabelConnector controlLabelConnector1;
		private Evnetro.Common.Controls.Localization.LocalizedText localizedTextNeuKarteAufXXX;
	}
}
