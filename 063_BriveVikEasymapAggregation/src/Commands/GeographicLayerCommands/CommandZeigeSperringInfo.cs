/*
 * Shows a dialog listing the lock states found at the point where the map's context menu was
 * opened. OnUpdate hides the command unless the document's planning mode is on, and then shows it
 * for a context menu hosted by a MapView or for a windowless host control. OnExecute turns the
 * menu's screen position into map coordinates, hit-tests the geographic area, and builds one
 * district entry per hit structure element plus one assignment entry per upper element each hit
 * object belongs to. The entries fill a grid page inside a wizard dialog.
 */
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.Drawing.Winforms;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.UIElements;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Aggregation.UI.TypeEditors;
using BriveVik.Easymap.Controls;
using BriveVik.Maps.Aggregation.Common;
using BriveVik.Maps.Aggregation.Elements;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.References;
using BriveVik.Maps.Aggregation.UI.TypeConverters;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace BriveVik.Easymap.Aggregation.Commands.GeographicLayerCommands
{
	[CommandOrdinal(810)]
	[ShowForChilds]
	class CommandZeigeSperringInfo : GeographicLayerCommand
	{
		GeographicLayer m_gl;
		EMDocument m_doc;


		public CommandZeigeSperringInfo(EMDocument doc, GeographicLayer gl) : base(nameof(CommandZeigeSperringInfo), "Sperrung\\" + SolidCaption + "...")
		{
			this.m_doc = doc;
			this.m_gl = gl;
		}

		PointF GetPoint()
		{
			return new PointF(200000, 400000);
		}

		/// <summary>
		/// Returns null when the editor cannot paint values; otherwise paints the value over the
		/// whole bitmap of size s.
		/// </summary>
		static IImage ToImage(object value, Size s, LTTypeEditor edit)
		{
			if (!edit.GetPaintValueSupported())
			{
				return null;
			}

			IBitmap bitmap = WinformsFactory.Default.CreateBitmap(s.Width, s.Height);

			using (WFGraphics g = WFGraphics.FromImage(bitmap))
			{
				edit.PaintValue(value, g, new Rectangle(0, 0, s.Width, s.Height));
			}

			return bitmap;
		}

		/// <summary>
		/// Yields every structure in the document whose base layer equals the wrapped element's
		/// layer under BaseLayerComparer.
		/// </summary>
		System.Collections.Generic.IEnumerable<AggregationStructure> GetUpperStructuresFor(MapObjectWrapper mow)
		{
			foreach (var strukt in this.m_doc.AggregationStructureManager.Strukturen)
			{
				if (BaseLayerComparer.Instance.Equals(mow.Element.Layer, strukt.BaseLayer))
				{
					yield return strukt;
				}
			}
		}
		

		/// <summary>
		/// Walks OwnerItem up to the top-level menu item, because only that item's Owner is the
		/// context menu strip; null if sender is not a menu item.
		/// </summary>
		System.Windows.Forms.ContextMenuStrip GetContextMenuFromSender(object sender)
		{
			var toolStripMenuItem = sender as System.Windows.Forms.ToolStripMenuItem;
			if (toolStripMenuItem == null)
			{
				return null;
			}

			System.Windows.Forms.ToolStripItem ancestor = toolStripMenuItem;

			while (ancestor.OwnerItem != null)
			{
				ancestor = ancestor.OwnerItem;
			}

			return ancestor.Owner as System.Windows.Forms.ContextMenuStrip;
		}

		protected override void OnUpdate(BriveVik.Common.CommandSupport.CommandUpdateArgs updateArgs)
		{
			base.OnUpdate(updateArgs);

			var ps = AggregationPluginState.GetAggregationPluginState(this.m_doc);

			// Without a plugin state or with planning mode off, the command stays hidden whatever
			// else applies.
			if (ps == null || !ps.DocumentWideProperties.UsePlanungsmodus)
			{
				this.Visible = false;
				return;
			}

			var refUI = updateArgs.ExecutionContext.GetCallingWindow();
			var x = this.GetContextMenuFromSender(refUI);

			// Visible only if the base left it visible and the calling menu sits in a MapView.
			Visible = Visible && x != null && x.Parent is MapView;

			// A windowless host control overrides the menu check and forces visibility.
			if (refUI is BriveVik.WindowlessComponents.WindowlessHostControl)
			{
				this.Visible = true;
			}
		}

		public class InfoEntry
		{
			public string SperrungKategorie { get; set; }
			public string Description { get; set; }
			public IImage IconSperrzustand { get; set; }
		}

		static string SolidCaption = "Übersicht";
		static DistrictLockStatesConverter s_cnvDistrictLock = new();
		static ReferenceLockStatesConverter s_cnvReferenceLock = new();
		static EMDistrictLockStatesEditor s_editDistrictLock = new();
		static EMReferenceLockStatesEditor s_editReferenceLock = new();
        protected override void OnExecute(BriveVik.Common.CommandSupport.CommandExecuteArgs executeArgs)
        {

            // A missing document or a null or deleted layer throws rather than returning silently.
            if (this.m_doc is null || this.m_gl.IsNullOrDeleted())
                throw new System.InvalidOperationException();

            IWindow refUI = executeArgs.ExecutionContext?.GetCallingWindow();
			var pointerPos = this.GetContextMenuFromSender(refUI);
			if (pointerPos == null)
			{
				return;
			}

            GeographicArea ga = this.m_gl.GeographicArea;
            if (ga == null)
            {
                return;
            }

            // The context menu's top-left corner, taken as the click point, is mapped into the map
            // container's client coordinates.
            System.Drawing.Point pt = new(pointerPos.Left, pointerPos.Top);
            pt = this.m_doc.ActivePage.MapContainer.PointToClient(pt);
            // Points outside the page's display rectangle yield no dialog.
            if (!this.m_doc.ActivePage.DisplayRectangle.Contains(pt))
            {
                return;
            }

            Point pp = pt.FromGDI();

            // Converts the client point into the geographic area's own coordinates for
            // hit-testing.
            pp = ga.OuterInverseCompositeTransform.TransformPoint(pp);

            // A synthetic left mouse-down at that point; GetAt fills Objects with what lies there.
            var ga_ = new GetAtEventArgs(new System.Windows.Forms.MouseEventArgs(MouseButtons.Left, 0, pt.X, pt.Y, 0), pp, MessageTypes.MouseDown, false, false);

            ga.GetAt(ga_);

			var iconSize = new Size(16, 16);

			System.Collections.Generic.List<InfoEntry> entries = new();

            foreach( WindowlessComponent x in ga_.Objects)
            {
				MapObjectWrapper mowEntry = x as MapObjectWrapper;
				AggregationStructureElement mapObjectElement = mowEntry?.Element as AggregationStructureElement;

				// Only structure elements get a district lock entry; their lock is drawn by the
				// district editor.
				if (mapObjectElement != null)
				{
					var entry = new InfoEntry();

					entry.Description = mowEntry.ToString();
					entry.SperrungKategorie = "Distrikt";
					entry.IconSperrzustand = ToImage(mapObjectElement.PropSperrung, iconSize, s_editDistrictLock);

					entries.Add( entry );
				}

				if (mowEntry != null)
				{
					foreach (var struktEntry in this.GetUpperStructuresFor(mowEntry))
					{
						var reference = struktEntry.Reference as IWritableReference;

						// One assignment entry per upper element the hit element belongs to in
						// each matching structure.
						foreach (var upperRefEntry in struktEntry.Reference.BelongsTo(mowEntry.ElementKey))
						{
							// Without a writable reference the assignment is shown as locked.
							ReferenceLockStates lockStates = ReferenceLockStates.NewLocked();
							if (reference != null)
							{
								lockStates = reference.GetSpecificReferenceLock(mowEntry.ElementKey, upperRefEntry);
							}

							var entry = new InfoEntry();
							entry.SperrungKategorie = "Zuordnung";
							entry.Description = string.Format("{0} -> {1}", mowEntry.ToString(), struktEntry.Elements[upperRefEntry].ToString());
							entry.IconSperrzustand = ToImage(lockStates, iconSize, s_editReferenceLock);

							entries.Add(entry);
						}
					}
				}
			}



            var dlg = new BriveVik.Common.Controls.Wizard.WizardDialog();
            dlg.Caption = SolidCaption;
            dlg.Description = string.Format("Zeigt bestehende Sperrungen und den Bestandsschutz an der angeklickten Stellen an.");
            dlg.ApplyPageCaption = false;
            dlg.ApplyPageDescription = false;
            dlg.Title = dlg.Caption;

			var page = new BriveVik.Common.Controls.Wizard.Special.PageGrid();

			var entriesA = entries.ToArray();
			page.Grid.DataSource = entriesA;
			page.Grid.RowHeadersVisible = false;
			page.Grid.ColumnHeadersVisible = false;

			// The weights 20, 70 and 10 split the grid width proportionally, so the second column
			// takes 70 percent.
			page.Grid.Columns[1].FillWeight = 70;
			page.Grid.Columns[0].FillWeight = 20;
			page.Grid.Columns[2].FillWeight = 10;

			page.Grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;

			dlg.Pages.Add(page);


            // Shown even when no entries were collected, giving an empty grid.
            dlg.ShowDialog( executeArgs.GetParentWindow() );
        }
    }
}
