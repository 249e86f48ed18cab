/*
 * Creates a base-data table for a geographic structure through the base command's flow.
 * OnInitFactory lets the base prepare the factory, then calls AskMissingDataByUI and hands the
 * resulting properties to the factory. With a parent window this shows
 * DlgEditDynamicBasisdatenView; cancelling resets settings through ClearSettings and stops the
 * command. Without a parent window the stored properties are used unchanged.
 */
using System;
using System.Linq;
using System.Windows.Forms;

using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Specialized;
using BriveVik.Data.Common.Views;
using BriveVik.Easymap.Aggregation.Commands.Tabellen.Internal;
using BriveVik.Easymap.Aggregation.Commands.Tabellen.Internal.DynamicBasisdatenViewEdit;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.Aggregation.Properties;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Maps.Aggregation.Elements;
using BriveVik.Maps.Aggregation.Layer;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Providers;

namespace BriveVik.Easymap.Aggregation.Commands
{
	class CommandCreateAggregatedTable : CommandCreateBasisdatentabelle
	{
		public CommandCreateAggregatedTable(Maps.Providers.IGeographicStructure gs, App.Doc.EMDocument doc)
		  : base(gs, doc)
		{
			// Grid view creation is switched on for every instance.
			this.Properties.CreateGridView = true;
		}

		protected override string GetXamlImageContent()
		{
			return Command_Resources.NeueTabelle;
		}

		/// <summary>
		/// First Sachdaten entry of the properties, or null if the list is empty.
		/// </summary>
		BasisdatenViewFactoryProperties.SachdatenProperties Sachdaten
		{
			get
			{
				return this.Properties.Sachdaten.FirstOrDefault();
			}
		}

		/// <summary>
		/// An aggregation structure yields its root layer; any other structure, null included, is
		/// returned as given.
		/// </summary>
		public static Maps.Providers.IGeographicStructure GetDefaultBezug(Maps.Providers.IGeographicStructure gs)
		{
			var astruct = gs as AggregationStructure;
			if (astruct == null)
				return gs;
			return astruct.RootLayer;
		}


		bool IsStandortebene
		{
			get
			{
				var astruct = GeographicStructure as AggregationStructure;
				return astruct != null && astruct.StructureType == AggregationStructure.AggregationStructureTypes.Location;
			}
		}

		/// <summary>
		/// Fills TableCaption only when unset: logical layers get their pluralized entity name,
		/// other structures their component caption, or ToString when they are not ILTComponents.
		/// </summary>
		void SetDefCaption()
		{
			if (this.Properties.TableCaption != null)
				return;
			if (GeographicStructure is ILogicalLayer)
				this.Properties.TableCaption = GeographicStructure.GetEntityName(EntityNameArgs.Pluralized);
			else
			{
				Common.ComponentModel.ILTComponent cmp = GeographicStructure as Common.ComponentModel.ILTComponent;
				this.Properties.TableCaption = cmp == null ? GeographicStructure.ToString() : cmp.Caption;
			}
		}

		/// <summary>
		/// Presets recursive assignment columns, the display caption and the first linkable layer's
		/// name before the dialog edits the properties; on OK the dialog's properties replace the
		/// command's.
		/// </summary>
		bool AskMissingDataByUI(IWin32Window parentWindow)
		{
			if (parentWindow == null)
				return true;

			this.Properties.InsertZuordnungen = true;
			this.Properties.InsertZuordnungenRecursive = true;
			this.Properties.TableCaption = GeographicStructure.GetDisplayCaption();
			if (this.KoppelbareLayer.FirstOrDefault() != null)
			{
				this.Properties.KoppelnMitName = this.KoppelbareLayer.FirstOrDefault().Name;
			}
			var dlg = new DlgEditDynamicBasisdatenView(Command_Resources.TabelleAnlegen,
			  this.Document,
			  this.Properties,
			  TabellenAuswahlFilter.RelevantDataSources(Document.DataSources));
			this.SetDefCaption();
			this.IsStandortebene.GetType();
			this.InitWizardDialog(dlg, GetXamlImageContent(), true);
			if (dlg.ShowDialog(Document.MainForm) != DialogResult.OK)
			{
				ClearSettings();
				return false;
			}
			this.Properties = dlg.Properties;
			return true;
		}

		protected override bool OnInitFactory(IWin32Window parentWindow, BasisdatenViewFactory f)
		{
			base.OnInitFactory(parentWindow, f);

			if (!AskMissingDataByUI(parentWindow))
				return false;

			f.Properties = this.Properties;
			return true;
		}


		/// <summary>
		/// After the base reset, InsertDistriktZusatzdaten is switched off and InsertNameFarbe on.
		/// </summary>
		protected override void ClearSettings()
		{
			base.ClearSettings();
			this.Properties.InsertDistriktZusatzdaten = false;
			this.Properties.InsertNameFarbe = true;
		}

		/// <summary>
		/// Sachdaten is emptied after view creation only in interactive runs, that is with a parent
		/// window.
		/// </summary>
		protected override void OnAfterCreatedView(IWin32Window parentWindow, BriveVik.Data.Common.Views.View vw)
		{
			base.OnAfterCreatedView(parentWindow, vw);
			if (parentWindow != null)
			{
				this.Properties.Sachdaten.Clear();
			}
		}
	}
}
