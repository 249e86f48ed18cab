/*
 * Builds a two-column assignment table from a source table. Each source row parses its "from" cell
 * into a key tester and its "to" cell into a list of target strings. Each element of the logical
 * layer whose key matches a tester then gets one (key, target) row per target in the result
 * DataTable. OnUpdate and OnExecute share CalcEnabled as their gate. OnExecute may show the
 * settings wizard, then runs entry parsing, table creation, filling and attaching in that order.
 * Result stays Cancel unless every step finishes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using BriveVik.Common.Strings;
using BriveVik.Data.Common;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Aggregation.Commands.Tabellen.Internal.ZuordnungslisteErfassen;
using BriveVik.Easymap.Aggregation.Factories.Internal;
using BriveVik.Maps.Providers;

namespace BriveVik.Easymap.Aggregation.Commands.Tabellen
{
	public class CommandZuordnungslisteErfassen : XamlCommand
	{
		/// <summary>
		/// Parser settings for the "from" column; CreateBausteinParser copies these four properties
		/// into each new parser.
		/// </summary>
		public string[] ListDelimiters { get; set; } = KeyCollectionParser.DefaultListDelimiters;
		public string[] IntervalDelimiters { get; set; } = KeyCollectionParser.DefaultIntervalDelimiters;
		public bool AllowPrefixes { get; set; } = KeyCollectionParser.DefaultAllowPrefixes;
		public bool AllowLikeSyntax { get; set; } = KeyCollectionParser.DefaultAllowLikeSyntax;
		public CommandZuordnungslisteErfassen()
			: base( Command_Resources.CommandZuordnungslisteErfassenDesc )
		{
			ListDelimiters = KeyCollectionParser.DefaultListDelimiters;
			// Union also drops duplicates, so the "bis" keyword is added at most once even if it
			// is already a default interval delimiter.
			IntervalDelimiters = KeyCollectionParser.DefaultIntervalDelimiters.Union( new[] { StringBis } ).ToArray();
		}

		public static string StringBis => Command_Resources.DelimiterKeywordBis;

		protected override string GetXamlImageContent()
		{
			return BriveVik.Common.Resources.ListeErfassen;
		}

		#region Props

		public EMDocument Document { get; set; }
		public object DataSource { get; set; }
		public ILogicalLayer LogicalLayer { get; set; }
		public string ColFromName { get; set; }
		public string ColToName { get; set; }
		public bool AllowEditColumnsUI { get; set; }
		public object ResultDataSource { get; set; }

		/// <summary>
		/// Used only by CreateZuordnungParser and has no default, so it stays null until assigned.
		/// </summary>
		public string[] ZuordnungListDelimiters { get; set; }

		#endregion Props
		/// <summary>
		/// Requires every property to be set, both objects to convert to DataSourceBase, and both
		/// column names to exist in the source data source; the result data source's columns are
		/// not checked.
		/// </summary>
		private bool CalcEnabled()
		{
			if( Document == null || DataSource == null || LogicalLayer == null || ColFromName == null || ColToName == null || ResultDataSource == null )
			{
				return false;
			}

			var ds_from = DataSource.ToDataSource() as DataSourceBase;
			var ds_to = ResultDataSource.ToDataSource() as DataSourceBase;
			if( ds_from == null || ds_to == null )
			{
				return false;
			}

			var col_from = ds_from.Columns[ColFromName];
			var col_to = ds_from.Columns[ColToName];
			if( col_from == null || col_to == null )
			{
				return false;
			}

			return true;
		}

		protected override void OnUpdate( CommandUpdateArgs updateArgs )
		{
			Enabled = CalcEnabled();
		}

		protected override void OnExecute( CommandExecuteArgs executeArgs )
		{
			// Set first so that every early return below reports Cancel.
			Result = DialogResult.Cancel;

			if( !CalcEnabled() )
			{
				return;
			}

			if( !AskSettings( executeArgs.GetParentWindow() ) )
			{
				return;
			}

			// A using statement accepts null, so without a parent window no wait indicator is
			// shown and nothing is disposed.
			using( executeArgs.GetParentWindow() != null ? new PleaseWait( executeArgs.GetParentWindow() ) : null )
			{
				var entries = GetZuordnungEntries();

				// The table may be a reused existing one, which FillResultDataSource clears before
				// refilling.
				var dt = CreatedBackendTable();
				FillResultDataSource( dt, entries );
				AttachResultTable( dt );
			}

			Result = DialogResult.OK;
		}

		public DialogResult Result
		{
			get; private set;
		}

		/// <summary>
		/// Without a parent window, no dialog is shown and execution continues with the current
		/// settings.
		/// </summary>
		private bool AskSettings( IWin32Window parentWindow )
		{
			if( parentWindow == null )
			{
				return true;
			}

			var wiz = new WizardDialog();
			wiz.SetHelpProvider( GetType().Name );
			wiz.UsePageCaptionAsTitle = true;
			wiz.WizardMode = WizardModes.OK;

			var page = new PageZuordnungslisteErfassen();
			// The page gets this command as WorkingCommand; Result and ResultDataSource are
			// restored after the dialog, so values assigned to them during it are dropped whatever
			// the outcome.
			var saved_result = Result;
			var saved_ds = ResultDataSource;

			page.WorkingCommand = this;
			page.AllowEditColumns = AllowEditColumnsUI;
			page.CaptionImageIconProvider = this;
			page.Height = page.PreferredSize.Height;
			wiz.Pages.Add( page );

			var dr = wiz.ShowDialog( parentWindow );

			Result = saved_result;
			ResultDataSource = saved_ds;

			if( dr != DialogResult.OK )
				return false;

			return true;
		}

		/// <summary>
		/// Both cells of an entry come from the same source row, read through each column's
		/// PropertyDescriptor; one entry is made per row with a non-null "from" cell, in row order.
		/// </summary>
		private List<ZuordnungEntry> GetZuordnungEntries()
		{
			var ds_from = DataSource.ToDataSource() as DataSourceBase;
			var ds_to = ResultDataSource.ToDataSource() as DataSourceBase;

			var ds_from_col = ds_from.Columns[ColFromName];
			PropertyDescriptor ds_from_col_pd = ds_from_col.PropertyDescriptor;

			var ds_to_col = ds_from.Columns[ColToName];
			PropertyDescriptor ds_to_col_pd = ds_to_col.PropertyDescriptor;

			var res = new List<ZuordnungEntry>();
			var from_p = CreateBausteinParser();
			var to_p = CreateZuordnungParser();

			foreach( var ds_from_item in ds_from.Rows )
			{
				var from_source_value = ds_from_col_pd.GetValue( ds_from_item );
				var to_source_value = ds_to_col_pd.GetValue( ds_from_item );

				// A null pattern cell matches no key, so the row is skipped.
				if( from_source_value == null )
				{
					continue;
				}

				var ze = new ZuordnungEntry();
				ze.Nach = ToStringList( to_p, to_source_value );
				ze.Von = from_p.Parse( from_source_value.ToString() );
				res.Add( ze );
			}

			return res;
		}

		/// <summary>
		/// Null gives no targets, so a matching key adds no rows. An enumerable parse with no keys
		/// gives a single empty string, so a matching key still gets one row with an empty target.
		/// Anything the parser cannot enumerate is kept as one target holding the raw text.
		/// </summary>
		private static IEnumerable<string> ToStringList( KeyCollectionParser parser, object value )
		{
			if( value == null )
			{
				return Enumerable.Empty<string>();
			}

			var c = parser.Parse( value.ToString() ) as IKeyCollectionParserEnumerator;
			if( c != null && c.CanEnumKeys() )
			{
				var cl = c.EnumKeys().ToArray();
				if( cl.Length == 0 )
				{
					return new[] { string.Empty };
				}
				return cl;
			}
			return new[] { value.ToString() };
		}

		/// <summary>
		/// The "from" parser honours the configurable list and interval delimiters, LIKE syntax and
		/// prefixes.
		/// </summary>
		internal KeyCollectionParser CreateBausteinParser()
		{
			var key_parser = new KeyCollectionParser();
			key_parser.ListDelimiters = ListDelimiters;
			key_parser.IntervalDelimiters = IntervalDelimiters;
			key_parser.AllowLikeSyntax = AllowLikeSyntax;
			key_parser.AllowPrefixes = AllowPrefixes;
			return key_parser;
		}

		/// <summary>
		/// The "to" parser splits lists only: no intervals, LIKE syntax or prefixes.
		/// </summary>
		internal KeyCollectionParser CreateZuordnungParser()
		{
			var key_parser = new KeyCollectionParser();
			key_parser.ListDelimiters = ZuordnungListDelimiters;
			key_parser.IntervalDelimiters = new string[] { };
			key_parser.AllowLikeSyntax = false;
			key_parser.AllowPrefixes = false;
			return key_parser;
		}

		/// <summary>
		/// Rows are added in layer element order, then entry order; several matching entries all
		/// contribute, and duplicate pairs are kept. Example: key "5" matched by an entry with
		/// targets X and Y yields rows (5, X) and (5, Y).
		/// </summary>
		private void FillResultDataSource( DataTable dt, List<ZuordnungEntry> entries )
		{
			dt.Rows.Clear();
			// The cast throws if the logical layer does not implement IGeographicStructure.
			foreach( ILayerElement le in ( (IGeographicStructure)LogicalLayer ).Elements )
			{
				// Keys are compared as strings, so the testers see the ToString form of each key.
				var key = le.Key.ToString();
				foreach( var e in entries )
				{
					if( e.Von.Contains( key ) )
					{
						foreach( var zu in e.Nach )
						{
							dt.Rows.Add( key, zu );
						}
					}
				}
			}
		}

		/// <summary>
		/// A DataTable already inside the result data source is returned as it is, without checking
		/// its columns; otherwise a new table with two string columns is built.
		/// </summary>
		private DataTable CreatedBackendTable()
		{
			var ds_to = ResultDataSource.ToDataSource() as DataSourceBase;

			var first_source = ds_to.InnerDataSources.FirstOrDefault() as System.Data.DataTable;
			if( first_source != null )
			{
				return first_source;
			}

			var dt = new DataTable();
			TraceHelper.Assert( !dt.CaseSensitive );

			var ds_from = DataSource.ToDataSource() as DataSourceBase;

			var dc_key = dt.Columns.Add();
			dc_key.ColumnName = ColFromName;
			dc_key.Caption = ds_from.Columns[ColFromName].Caption;
			dc_key.DataType = typeof( string );

			var dc_to = dt.Columns.Add();
			// DataTable column names must be unique, so equal names get a suffix, e.g. "Kreis" and
			// "Kreis" become "Kreis" and "Kreis1".
			dc_to.ColumnName = ColToName == ColFromName ? ColFromName + "1" : ColToName;
			dc_to.Caption = ds_from.Columns[ColToName].Caption;
			dc_to.DataType = typeof( string );
			DataTableHelpers.CheckDataTableColumns( dt );
			return dt;
		}

		/// <summary>
		/// A reused table is already the inner source, so only a newly built table is attached.
		/// </summary>
		private void AttachResultTable( DataTable dt )
		{
			var ds_to = ResultDataSource.ToDataSource() as DataSourceBase;

			var first_source = ds_to.InnerDataSources.FirstOrDefault() as System.Data.DataTable;
			if( first_source != null )
			{
				return;
			}

			var em = ds_to as EMDataSource;
			if( em != null )
			{
				TraceHelper.Assert( em.InnerDataSource == null );
				if( em.InnerDataSource == null )
				{
					em.SetInnerDataSource( dt );
				}
				// Set for any EMDataSource, including when it already had an inner source.
				em.PersistData = true;
			}

			// Columns are regenerated for the attached table and the data source is made writable.
			ds_to.AutoGenerateColumns();
			ds_to.ReadOnly = false;
			var comp_from = DataSource as ILTComponent;
			if( comp_from != null )
			{
				ds_to.Caption = string.Format( Command_Resources.ListeErfassenResultDsCaption, comp_from.Caption );
			}
		}
	}
}
