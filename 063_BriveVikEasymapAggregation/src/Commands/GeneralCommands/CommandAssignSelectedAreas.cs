/*
 * Assigns the areas selected in a windowless map host to one key of an aggregation structure, and
 * provides a drop-down menu for choosing that key. When the menu opens, it lists the elements of
 * the first grouped command's Destination. Clicking an entry writes DestinationKey, and
 * AddZuordnung from the Shift key, into every grouped command and then executes the group.
 * OnExecute lets only the first consumer of a shared execution context reach OnDoCommand.
 * OnDoCommand matches keys directly, expands aggregate keys to base keys, or uses a spatial mask,
 * depending on which layer the selection was made on. DestinationKey is reset to null after each
 * run, so it must be set again before every execution.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Comparison;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Logging;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;
using BriveVik.Easymap.Aggregation.Assignment;
using BriveVik.Easymap.Aggregation.Commands.GeographicLayerCommands;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.Aggregation.Properties;
using BriveVik.Easymap.Aggregation.UI.Dialogs;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.Doc;
using BriveVik.Geometry;
using BriveVik.Maps.Aggregation.Algorithms;
using BriveVik.Maps.Aggregation.Common;
using BriveVik.Maps.Aggregation.Elements;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.References;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Projection;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Predefined;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;
using Resources = BriveVik.Easymap.Aggregation.Properties.Resources;

namespace BriveVik.Easymap.Aggregation.Commands.GeneralCommands
{
	[CommandOrdinal(800), ShowForChilds]
	internal class CommandAssignSelectedAreas : GeographicLayerCommand, ICustomMultiCommandProvider
	{
		/// <summary>
		/// The parameterless constructor passes a null document; CalcEnabled then stays false, and
		/// OnExecute throws until Document is set.
		/// </summary>
		public CommandAssignSelectedAreas(EMDocument doc)
			: base("AssignSelectedAreasCommand", Command_Resources.CommandAssignSelectedAreasDesc)
		{
			AskPropertiesByUi = true;
			this.SupportsMultiselect = true;
			this.m_doc = doc;
		}

		public CommandAssignSelectedAreas()
			: this(null)
		{
		}

		protected override string GetXamlImageContent()
		{
			return Resources.ZuordnungMarkierungXaml;
		}

		EMDocument m_doc;
		public EMDocument Document
		{
			get { return m_doc; }
			set { m_doc = value; }
		}

		/// <summary>
		/// True only when Destination exists, its Reference implements IWritableReference, and that
		/// reference reports it can be modified.
		/// </summary>
		private bool CanModifyReference
		{
			get
			{
				var iwr = this.Destination==null ? null : this.Destination.Reference as IWritableReference;
				return iwr!=null && iwr.CanModifyReference;
			}
		}
		
		[DefaultValue(true)]
		public bool AskPropertiesByUi { get; set; }
		protected virtual bool CalcEnabled
		{
			get
			{
				return CanModifyReference && this.Document != null;
			}
		}
		/// <summary>
		/// The command is hidden unless the document's aggregation plugin state has planning mode
		/// switched on and Destination is an EMAggregationStructureComponent that passes the
		/// IsNullOrDeleted check.
		/// </summary>
		protected virtual bool CalcVisible
		{
			get
			{
				AggregationPluginState aspi = AggregationPluginState.GetAggregationPluginState(this.Document);
				if (aspi == null || !aspi.DocumentWideProperties.UsePlanungsmodus)
					return false;

				// Destination i.d.R. = Das Layer, das in der Legende aktiv ist, ...
				EMAggregationStructureComponent ctls = this.Destination as EMAggregationStructureComponent;
				if (ctls.IsNullOrDeleted())
					return false;

				return true;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public AggregationStructure Destination { get; set; }

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IWindowlessHost WindowlessHostControl { get; set; }

		/// <summary>
		/// The key that every matched area is assigned to. The multi-command sets it just before
		/// execution, and OnDoCommand clears it afterwards.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Object DestinationKey { get; set; }

		/// <summary>
		/// Passed straight to AssignmentHelper.AssignByFunction. The menu click sets it from the
		/// Shift key and resets it to false after running.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool AddZuordnung { get; set; }

		/// <summary>
		/// Null when there is no host or the host's selection target is not an
		/// IVirtualChildProvidingLayer.
		/// </summary>
		public IVirtualChildProvidingLayer SelectionTarget
		{
			get 
			{
				return this.WindowlessHostControl.IfNotNull(ctl=>ctl.SelectionTarget as IVirtualChildProvidingLayer); 
			}
		}

        /// <summary>
        /// Keys of the host's currently selected objects. The query is lazy, so each enumeration
        /// reads the selection as it is at that moment. With no host the sequence is empty.
        /// </summary>
        IEnumerable<Object> SourceKeys
		{
			get
			{
				if (this.WindowlessHostControl != null)
					return this.WindowlessHostControl.SelectedObjects.Cast<IVirtualChild>().Select(ivc => ivc.Key);
				return new Object[0];
			}
		}

		protected override void OnUpdate(CommandUpdateArgs updateArgs)
		{
			this.Enabled = this.CalcEnabled;
			this.Visible = this.CalcVisible;
		}

		/// <summary>
		/// Throws only for a missing parent window. A missing Destination, SelectionTarget or
		/// DestinationKey makes it return silently without touching anything.
		/// </summary>
		protected void OnDoCommand(IWin32Window parentWindow)
		{
			if (parentWindow == null)
				throw new InvalidOperationException();

			if (this.Destination == null)
				return;

			if (this.SelectionTarget == null)
				return;

			if (this.DestinationKey == null)
				return;

			try
			{
				GeographicLayer gl = this.SelectionTarget as GeographicLayer;
				// Null when the selection target is not a GeographicLayer; the comparisons below
				// then decide with a null source layer.
				var logLayerSrc = gl.IfNotNull(g => g.LogicalLayer);

				// One shared array, so every element the filter accepts is assigned to exactly
				// this single key.
				Object[] constAssignTo = new Object[] { this.DestinationKey }; 

				// Selection made on the destination's base layer: the selected keys already are
				// base keys and are matched directly, using LTGeneralKeyComparer equality.
				if (BaseLayerComparer.Instance.Equals(logLayerSrc, this.Destination.BaseLayer))
				{
					// In diesem Fall gehen wir einfach davon aus, dass die (Basis-)Keysmenge als DestinationKey gesetzt werden soll...
					// unabhängig davon ob dies jetzt bereits auch schon vorher dort enthalten ist.
					HashSet<Object> hsSourceKeys = new HashSet<Object>(this.SourceKeys, LTGeneralKeyComparer.Instance);

					AssignmentHelper.AssignByFunction(this.Destination,
						(obj) => hsSourceKeys.Contains(obj),
						(obj) => constAssignTo, // Assign_To...
						null, // Progress-Reporter
						AddZuordnung, 
						Document);
				}
				else if (BaseLayerComparer.Instance.Equals(logLayerSrc, this.Destination))
				{
					// Selection made on the destination structure itself: the selected aggregate
					// keys are expanded to their base keys through DualReference before matching.
					IEnumerable<Object> basekeys = AssignmentHelper.GetBaseKeysFor(this.Destination.DualReference, this.SourceKeys);
					// In diesem Fall gehen wir einfach davon aus, dass die (Basis-)Keys als DestinationKey gesetzt werden soll...
					// nicht aber die vorhandenen enthaltenen Keys (also keine St: 1234).
					HashSet<Object> htBaseSourceKeys = new HashSet<Object>(basekeys, LTGeneralKeyComparer.Instance);

					AssignmentHelper.AssignByFunction(this.Destination,
						(obj) => htBaseSourceKeys.Contains(obj),
						(obj) => constAssignTo, // Assign_To...
						null, // Progress-Reporter
						AddZuordnung,
						Document);
				}
				else
				{
					// Selection made on any other layer: base elements are matched geometrically,
					// by whether their representative point lies inside the mask built from the
					// selection.
					AssignMaskedAreasFilter f = new AssignMaskedAreasFilter(this.SourceKeys, this.SelectionTarget, this.Destination);
					
					AssignmentHelper.AssignByFunction(f.DestinationStructure,
						f.Filter,
						(obj) => constAssignTo, // Assign_To...
						null, // Progress-Reporter
						AddZuordnung, 
                        Document);
				}
			}
			catch (OperationCanceledException)
			{
                // A cancelled assignment may already have changed part of the data, so the last
                // undo step is rolled back.
                RollbackByLastUndo(Document);
			}
			catch (Exception exc)
			{
				// Any other error is shown to the user and not rethrown. Execution then continues
				// to the line that clears DestinationKey.
				TraceHelper.DisplayError(parentWindow.ToIWindow(), exc, null, true, true);
			}
			// Muss da bleiben ... damit auch die direkten ToolStripItem-Aufrufe funktionieren
			this.DestinationKey = null;
		}

		protected override void OnExecute(CommandExecuteArgs executeArgs)
		{
			if (this.Document == null)
				throw new InvalidOperationException();

			// The grouped commands share one execution context, and only the first consumer
			// performs the assignment. Without this check, a multi-selection would run the same
			// assignment once per command.
			MultiCommandExecutionContext mcec = executeArgs.ExecutionContext as MultiCommandExecutionContext;
			if (mcec != null && !mcec.IsFirstConsumer)
				return;

			OnDoCommand(executeArgs.GetParentWindow());
		}

		protected override string GetLogExecutionText()
		{
			return "Execute_AssignSelectedAreasCommand";
		}

		/// <summary>
		/// Lets the command framework group these commands under one multi-command that supplies
		/// the custom drop-down menu.
		/// </summary>
		MultiCommand ICustomMultiCommandProvider.CreateMultiCommand()
		{
			return new CommandAssignSelectedAreasMultiCommand();
		}

		/// <summary>
		/// Builds the mask and projection once in the constructor; Filter is then called for each
		/// base key.
		/// </summary>
		private class AssignMaskedAreasFilter
		{
			public AssignMaskedAreasFilter(IEnumerable<Object> keys, IVirtualChildProvidingLayer glSrc, AggregationStructure destination)
			{
				this.m_keys = keys;
				this.m_glSrc = glSrc;
				// The mask comes from a GeographicLayer's logical layer, or from the layer itself
				// when it is not a GeographicLayer.
				var mp = TryGetMaskProvider(glSrc);
				var mask = mp.IfNotNull(x => x.GetMask(keys)); // Polypolygon kann auch NULL bedeuten

				// Stays null when there is no provider or it returns no mask; in that case Filter
				// rejects every key.
				this.m_maske = mask.IfNotNull(m => m.Mask);

				var hint = mask.IfNotNull(mask2 => mask2.ProjectionSettings);

				this.m_astDest = destination;
				this.m_baseElements = m_astDest.IfNotNull(a => a.BaseLayer.Elements);
				
				// A transform from base-layer coordinates to mask coordinates is fetched only when
				// both projections are known and differ; otherwise points are tested
				// untransformed.
				var stTarget = m_astDest.IfNotNull(m => m.BaseLayer.ProjectionSettings);
				if (hint!=null && stTarget!=null)
				{
					ProjectionComparer projcomp = ProjectionComparer.Instance;
					if (!projcomp.Equals(hint, stTarget))
						m_projBaseElemsToMask = ProjectionCache.Instance.Get(stTarget, hint);
				}
			}

			IEnumerable<Object> m_keys;
			IVirtualChildProvidingLayer m_glSrc;
			BriveVik.Geometry.PolyPolygonF m_maske;
			ILayerElements m_baseElements;
			AggregationStructure m_astDest;
			BriveVik.Projection.Projection m_projBaseElemsToMask;

			public AggregationStructure DestinationStructure
			{
				get { return m_astDest; }
			}

			public static IMaskProvider TryGetMaskProvider(Object vcpl)
			{
				if (vcpl is GeographicLayer)
					return ((GeographicLayer)vcpl).LogicalLayer as IMaskProvider;
				else
					return vcpl as IMaskProvider;
			}

			/// <summary>
			/// Rejects a key if there is no mask, no base element (after raising a trace
			/// assertion), or an empty representative point. Otherwise it transforms the point when
			/// needed and tests it against the mask.
			/// </summary>
			public Boolean Filter(Object key)
			{
				if (m_maske==null) 
					return false;

				var le = m_baseElements[key];
				if (le == null)
				{
					TraceHelper.Assert(false, false);
					return false;
				}

				PointF ptTarget = le.RepresentativePoint;
				if (ptTarget.IsEmpty) 
					return false;

				if (m_projBaseElemsToMask!=null)
					ptTarget = m_projBaseElemsToMask.Transform(ptTarget); 

				return m_maske.Contains(ptTarget);
			}
			
		}
	}

	internal class CommandAssignSelectedAreasMultiCommand : MultiCommandWithIcon, Common.Controls.CommandSupport.ICommandCustomToolStripItem
	{
		public CommandAssignSelectedAreasMultiCommand()
		{ 
		}

		/// <summary>
		/// Null when the group is empty or its first member is not a CommandAssignSelectedAreas.
		/// </summary>
		CommandAssignSelectedAreas FirstCommand
		{
			get { return this.Count==0 ? null : this[0] as CommandAssignSelectedAreas; }
		}

		ToolStripMenuItem m_menuItem;
		/// <summary>
		/// Creates the item with a table-layout drop-down and a placeholder entry, so it behaves as
		/// a submenu. The real entries are built each time it opens.
		/// </summary>
		public ToolStripMenuItem InternalCreateToolStripMenuItem()
		{
			m_menuItem = new Common.CommandSupport.Controls.CommandBoundToolStripMenuItem(this);
			ToolStripDropDown tsddnDummy = new ToolStripDropDown();
			tsddnDummy.LayoutStyle = ToolStripLayoutStyle.Table;
			TableLayoutSettings tlsDropdown = tsddnDummy.LayoutSettings as TableLayoutSettings;
			if (tlsDropdown != null)
				tlsDropdown.ColumnCount = 4;
			m_menuItem.DropDown = tsddnDummy;
			m_menuItem.DropDownItems.Add("Dummy"); // Raue Technik
			m_menuItem.DropDownOpening += new EventHandler(tsi_DropDownOpening);
			m_menuItem.DropDownClosed += new EventHandler(tsi_DropDownClosed);
			return m_menuItem;
		}

		/// <summary>
		/// Discards the entries built on opening and restores the placeholder.
		/// </summary>
		private void tsi_DropDownClosed(object sender, EventArgs e)
		{
			ToolStripMenuItem tsmi = sender as ToolStripMenuItem;
			if (tsmi == null)
				return;

			tsmi.DropDownItems.Clear();
			tsmi.DropDownItems.Add("Dummy"); // Raue Technik
		}

		/// <summary>
		/// Returns a swatch bitmap of size s. The border is drawn to Width-1 and Height-1, so for
		/// 16x16 it spans pixels 0 to 15 and stays inside the image.
		/// </summary>
		private IImage GetFarbfeld(Size s, Brush br, Color rand)
		{
		   IBitmap bild=WinformsFactory.Default.CreateBitmap(s.Width, s.Height);
           IGraphics g=bild.CreateGraphics();

		   // The "(nicht zugeordnet)" entry has no fill: its swatch is the border alone.
		   if (br != null)
		      g.FillRectangleInt(br, 0, 0, s.Width, s.Height);
		   g.DrawRectangleInt(new Pen(rand, 1f), 0, 0, s.Width - 1, s.Height - 1);			
			
		   g.Dispose();
		   return bild;
		}

		/// <summary>
		/// Rebuilds the list from the first command's Destination. If there is no destination, the
		/// list stays empty.
		/// </summary>
		void tsi_DropDownOpening(object sender, EventArgs e)
		{
			ToolStripMenuItem tsmi = sender as ToolStripMenuItem; 
			if (tsmi == null)
				return;

			tsmi.DropDownItems.Clear();
			CommandAssignSelectedAreas cas = this.FirstCommand;
			if (cas.IfNotNull(c=>c.Destination) == null)
				return; // Abbruch

			if (tsmi.DropDown != null)
			{
				TableLayoutSettings tlsDropdown = tsmi.DropDown.LayoutSettings as TableLayoutSettings;
				if (tlsDropdown != null)
					tlsDropdown.ColumnCount = Math.Max(1, (int)cas.Destination.Elements.Count / 30);
			}

			ToolStrip tsParent = tsmi.GetCurrentParent();
			Common.Graphics.IconProviderArgs ipa = new Common.Graphics.IconProviderArgs(tsParent.ImageScalingSize.FromGDI(), tsParent.BackColor.FromGDI(), WinformsFactory.Default);
			
			// The create-new entry has no Tag; tsiDropDown_Click treats a null Tag as a request
			// for a new district.
			var tsiCreateNew = new ToolStripMenuItem(Command_Resources.cmdNeuerDistrikt);
			// Bitte kein move-command da nicht möglich, weil ständig die geöffnete ComboBox zu schließen ist.
			using (var cmdSafe = new CommandNeuenDistriktAnlegen(null, cas.Document)) // kein anderes DocCmd...
				tsiCreateNew.Image = ((IImage)cmdSafe.GetIcon(ipa)).ToGDI();

			tsiCreateNew.Click += new EventHandler(tsiDropDown_Click);
			tsmi.DropDownItems.Add(tsiCreateNew);

			// At most 60 element entries, in LayerElementComparer order, are added. Once that
			// limit is reached, an extra entry opens a dialog covering all elements.
			const int maxItems = 60;
			int nItemCount = 0; // Sollen eine gewisse Anzahl nicht überschreiten

			foreach (ILayerElement le in cas.Destination.Elements.Cast<ILayerElement>().OrderBy(LayerElementComparer.Instance))
			{
				AggregationStructureElement element = le as AggregationStructureElement;
				ToolStripMenuItem tsiDropDown = new ToolStripMenuItem( le.ToString().SingleLineStripped() );
				// The element key stored here becomes DestinationKey when the entry is clicked.
				tsiDropDown.Tag = le.Key;
				tsiDropDown.ImageScaling = ToolStripItemImageScaling.None;

				// Only AggregationStructureElement entries get a colour swatch of their fill;
				// other elements get no image.
				if (element != null)
					// Eine schwarze Umrandung erhellt die Angelegenheit auf VistaAero ungemein
					tsiDropDown.Image = GetFarbfeld(tsParent.ImageScalingSize.FromGDI(), element.PropFill, tsmi.ForeColor.FromGDI()).ToGDI();

				tsiDropDown.Click += new EventHandler(tsiDropDown_Click);
				tsmi.DropDownItems.Add(tsiDropDown);

				nItemCount++;
				if (nItemCount >= maxItems)
					break;
			}

			if (nItemCount >= maxItems)
			{
				ToolStripMenuItem tsiMehr = new ToolStripMenuItem( Command_Resources.Weitere + "...");
				tsiMehr.Click += new EventHandler(tsiDropDownWeitere_Click);
				tsmi.DropDownItems.Add(tsiMehr);
			}
		}

		/// <summary>
		/// Lets the user pick any aggregate through a dialog, writes the chosen key into every
		/// grouped command and executes the group. AddZuordnung is left unchanged here.
		/// </summary>
		async void tsiDropDownWeitere_Click(object sender, EventArgs e)
		{
			if (this.Count==0)
				return;

			// Mono closes the list (and tsi_DropDownClosed empties it) before raising the click: the entry then has
			// no owner left, the menu item still has.
			IWin32Window iwParent = (sender as ToolStripItem).GetWindowFromSender() ?? m_menuItem.GetWindowFromSender();
			
			if (iwParent == null)
				return;
			
			CommandAssignSelectedAreas cmdFirst = this[0] as CommandAssignSelectedAreas;
			if (cmdFirst == null)
				return; 

		    var dlgSelectDistrict = new DlgAskZuordnung();
			dlgSelectDistrict.PageAskZuordnung.BaseKey = null;
			dlgSelectDistrict.PageAskZuordnung.Aggregat = cmdFirst.Destination;
			dlgSelectDistrict.PageAskZuordnung.QuestionType = PageAskZuordnung.QuestionTypes.AskZuordnung;
			dlgSelectDistrict.PageAskZuordnung.ShowAddZuordnung = false;
			dlgSelectDistrict.PageAskZuordnung.ShowNewDistrictButton = false; // denn dann gibt's ein Problem mit den Shapefiles, die der Objektmenge fehlen
			dlgSelectDistrict.PageAskZuordnung.ShowHinweis = false;
			dlgSelectDistrict.PageAskZuordnung.Document = cmdFirst.Document;
			dlgSelectDistrict.Caption = Command_Resources.CommandAssignSelectedAreasDesc;
			dlgSelectDistrict.UsePageCaptionAsTitle = true;
			dlgSelectDistrict.Description = string.Format(Command_Resources.DescrMarkierungZuordnenWeitere, dlgSelectDistrict.PageAskZuordnung.Aggregat.GetEntityName());
			dlgSelectDistrict.Title = dlgSelectDistrict.Caption;

			if (dlgSelectDistrict.ShowDialog(iwParent) != DialogResult.OK)
				return;

			// Taken only after OK; cancelling the dialog leaves every command unchanged.
			object key = dlgSelectDistrict.PageAskZuordnung.GetAggregateKey();

			for (int i = 0; i < this.Count; i++)
			{
				CommandAssignSelectedAreas cas = this[i] as CommandAssignSelectedAreas;
				if (cas != null)
					cas.DestinationKey = key;
			}

			await this.ExecuteAsync(iwParent);
		}

		/// <summary>
		/// A null Tag first creates a single new district and uses its key. If no district comes
		/// back, nothing is assigned.
		/// </summary>
		async void tsiDropDown_Click(object sender, EventArgs e)
		{
			ToolStripMenuItem tsi = sender as ToolStripMenuItem;
			if (tsi == null)
				return;

			// As in tsiDropDownWeitere_Click: under Mono the entry has left the emptied list by now.
			IWin32Window parentWindow = tsi.GetWindowFromSender() ?? m_menuItem.GetWindowFromSender();
			
			if (parentWindow == null)
				return;
			
			Object key = tsi.Tag;
			// Im Fall, dass neuer Distrikt gedrückt wurde, enthält Tag NULL...
			if (key == null)
			{
				CommandAssignSelectedAreas fc = this.FirstCommand;
				if (fc!=null)
				{
					var cms = new CommandNeuenDistriktAnlegen(fc.Destination as EMAggregationStructureComponent, fc.Document);
					cms.OneDistrictOnly = true;

					IWin32Window iwMenu = m_menuItem as IWin32Window; // Muss, da ToolStripMenuItem Focus bekommt...
					cms.Update(parentWindow);
					await cms.ExecuteAsync(parentWindow);
					key = cms.LastAddedDistrict;
				}
			}
			if (key == null)
				return;
			
			for (int i = 0; i < this.Count; i++)
			{
				CommandAssignSelectedAreas cas = this[i] as CommandAssignSelectedAreas;
				if (cas != null)
				{
					cas.DestinationKey = key;
					// Holding Shift while clicking sets AddZuordnung for every grouped command.
					cas.AddZuordnung = (Control.ModifierKeys & Keys.Shift) == Keys.Shift;
				}
			}

			await this.ExecuteAsync(parentWindow);

			// Reset after execution so that a later invocation does not reuse this key or this
			// Shift state.
			for (int i = 0; i < this.Count; i++)
			{
				CommandAssignSelectedAreas cas = this[i] as CommandAssignSelectedAreas;
				if (cas != null)
				{
					cas.DestinationKey = null;
					cas.AddZuordnung = false;
				}
			}
		}

		/// <summary>
		/// Only the menu-item form is offered; the plain tool-strip item form returns null.
		/// </summary>
		ToolStripItem Common.Controls.CommandSupport.ICommandCustomToolStripItem.CreateToolStripItem()
		{
			return null;
		}	

		ToolStripMenuItem Common.Controls.CommandSupport.ICommandCustomToolStripItem.CreateToolStripMenuItem()
		{
			return this.InternalCreateToolStripMenuItem();
		}	
	}
}
