/*
 * A WinForms page that edits the symbol representations (MSymboldarstellung) of a
 * MelraniaLogicalLayer. Init fills listBox1 with clones of the layer's entries, skipping ID 0,
 * each wrapped in an EditableSymboldarstellung. Selecting entries in the list shows them in
 * propertyGrid1. The toolbar adds, duplicates, deletes, copies and pastes entries, and every new
 * one takes its ID from the m_nextId counter. Change events from the wrappers set a modified flag,
 * and Commit replaces the layer's list with the wrapped objects in list order and then writes the
 * shared text shadow back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using BriveVik.Common.Controls.Localization;
using BriveVik.Common.Controls.PropertyEditors;
using BriveVik.Common.Controls.Containers;
using BriveVik.Common.Interfaces;

using BriveVik.Drawing;

using BriveVik.BrinoVik;

using BriveVik.Maps.Providers.MELRANIA.PropertyPages.SurrogateMelraniaObjects;
using BriveVik.Maps.Providers.MELRANIA.Winforms.PropertyPageEditors.SurrogateMelraniaObjects.Helper;
using BriveVik.Maps.Providers.MELRANIA.Properties;

using BriveVik.WinApi;
using BriveVik.Common.Controls.PropertyEditors.CommitablePropertyGridInternals;
using BriveVik.Common.Controls.Wizard.Special;
using Size = System.Drawing.Size;
using EditableTextShadow = BriveVik.Maps.Providers.MELRANIA.Styles.MapsLayoutStyles.EditableTextShadow;


namespace BriveVik.Maps.Providers.MELRANIA.PropertyPages
{
	[ToolboxItem( false )]
	public class SymboldarstellungenEditor : UserControl, ICommitablePage, IMeasurementScaleDependent, IMinimumSizeEx
	{
		/// <summary>
		/// Stays null only with the parameterless designer constructor; Init then returns early,
		/// but most other handlers dereference it without checking.
		/// </summary>
		private MelraniaLogicalLayer m_layer;
		private MGeoEbene m_ebene;
		/// <summary>
		/// Next ID for new, duplicated or pasted entries. Init sets it and each creation increments
		/// it; deletions never lower it, so deleted IDs are not reused within one editing session.
		/// </summary>
		ushort m_nextId;

		/// <summary>
		/// One shadow object shared by every entry in the list. Init creates it only if the
		/// constructor got none, and Commit writes it back to the layer.
		/// </summary>
		EditableTextShadow m_editTextSchatten;


		#region PreferredSize Calculation
		/// <summary>
		/// Measurement scale handed to each entry's Scale when the entry is created and whenever
		/// MeasurementScale is set; defaults to 1.
		/// </summary>
		float m_fScale = 1f;

		/// <summary>
		/// Uses AutoSizeHelper when AutoSize is on, otherwise a fixed 400x400 basis adjusted by
		/// CalcPreferredSizeFixed against the proposed size.
		/// </summary>
		public override Size GetPreferredSize( Size proposedSize )
		{
			Size s = Size.Empty;
			if( AutoSize ) {
				s = AutoSizeHelper.GetPreferredAutoSize( this );
			} else {
				s = PreferredSizeCalculationsExtensions.CalcPreferredSizeFixed( this, 400, 400, proposedSize );
			}
			return s;
		}
		#endregion

		#region MinimumSize Handling

		/// <summary>
		/// The getter always derives the size from a fixed 160x200 basis. The setter discards any
		/// value, so designer or caller assignments have no effect.
		/// </summary>
		public override Size MinimumSize
		{
			get
			{
				Size s = this.CalcMinimumSizeFixed( new System.Drawing.Size( 160, 200 ) );
				return s;
			}
			set
			{
				return;
			}
		}

		/// <summary>
		/// Computed from the child controls, unlike MinimumSize, which uses the fixed basis.
		/// </summary>
		Size IMinimumSizeEx.GetScrollFreeMinimumSize()
		{
			Size s = this.CalcScrollFreeMinimumSizeFromChilds();
			return s;
		}

		#endregion

		#region Autosize Handling

		protected override void OnAutoSizeChanged( EventArgs e )
		{
			base.OnAutoSizeChanged( e );

			AutoSizeHelper.HandleAutoSizeChanged( this );
		}

		protected override void OnResize( EventArgs e )
		{
			base.OnResize( e );
		}

		protected override void OnSizeChanged( EventArgs e )
		{
			base.OnSizeChanged( e );
		}

		#endregion

		/// <summary>
		/// Returns a copied array sorted with CmpSdBySymbolsize, so the list opens in that order
		/// rather than in the layer's order.
		/// </summary>
		private MSymboldarstellung[] GetSymboldarstellungen()
		{
			MSymboldarstellung[] sda = m_layer.Symboldarstellungen.ToArray();
			Array.Sort( sda, DarstellungenSortieren.CmpSdBySymbolsize );

			return sda;
		}

		protected void Init()

		{
			// The designer constructor reaches this point with no layer, leaving the list empty
			// and the toolbar at its designer state.
			if( m_layer == null )
				return;
			m_layer.WantModTemplate();				// we want to delete, duplicate, create, reorder

			// A shadow passed in by the caller is kept as it is, so several pages can share and
			// edit the same instance.
			if( m_editTextSchatten == null )
			{
				m_editTextSchatten = new EditableTextShadow();
				m_editTextSchatten.Init( m_layer );
			}
			
			MSymboldarstellung[] sda = GetSymboldarstellungen();
			listBox1.Items.Clear();
			for( int n = 0; n < sda.Length; n++ )
			{
				if( sda[ n ].ID == 0 ) // wir bieten den Null-Symboldarstellung nur in der direkten Eigenschaften Eigenschaftenseite an
					continue;
				// Entries are clones, so edits reach the layer only through Commit. Each wrapper
				// gets the shared shadow, the current scale and the geography, and is subscribed
				// so its changes mark the page modified.
				var esd = new EditableSymboldarstellung( ( MSymboldarstellung ) sda[n].Clone( m_layer.Geographie ) );
				esd.EditableTextShadow = m_editTextSchatten;
				esd.Scale = m_fScale;
				esd.Geographie = m_layer.Geographie;
				listBox1.Items.Add( esd );
				ListenForChanges( esd );
			}
			// Setting the index raises SelectedIndexChanged, which loads the first entry into the
			// property grid.
			if( listBox1.Items.Count > 0 )
				listBox1.SelectedIndex = 0;

			// Example: if the template's highest ID is 7, new entries get 8, 9 and so on. The
			// ushort cast wraps to 0 when the maximum is 65535.
			m_nextId = ( ushort ) (m_layer.Template.GetMaxSymboldarstellungID() + 1); // default, wenn wir nicht abweichen. Sicherlich gibt es clevere Wege das anders zu machen. 
			// Wir nehmen einfach eine Standardid, auf die gehen wir hoch, wenn neue Symbole hinzukommen.

			bool allowExtendedEditing = AssemblyGlobalProperties.AllowExtendedEditing();

			// Duplicate and Copy/Paste are offered as alternatives. Extended editing shows the
			// clipboard buttons and hides Duplicate; otherwise the reverse.
			toolStripButtonDuplicate.Visible = !allowExtendedEditing;
			toolStripButtonCopy.Visible = allowExtendedEditing;
			toolStripButtonPaste.Visible = allowExtendedEditing;

			CheckEnablePaste();

		}
		

		/// <summary>
		/// Calls Init with no layer, so it only builds the controls and hides the link panel.
		/// </summary>
		public SymboldarstellungenEditor()
		{
			InitializeComponent();
			this.panelMitLinks.Visible = false;
			Init();
		} // for Designer


		public SymboldarstellungenEditor( MelraniaLogicalLayer layer )
			: this( layer, null )
		{
		}
		/// <summary>
		/// editTextSchatten may be null; Init then creates a shadow for this page alone.
		/// </summary>
		public SymboldarstellungenEditor( MelraniaLogicalLayer layer, EditableTextShadow editTextSchatten )
		{
			InitializeComponent();
			m_layer = layer;
			m_ebene = layer.Ebene;
			m_editTextSchatten = editTextSchatten;
			Init();
		}

		/// <summary>
		/// Unsubscribes from every remaining wrapper before base disposal, so the wrappers' events
		/// no longer point at this control.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			foreach( var item in listBox1.Items )
			{
				var esd = ( EditableSymboldarstellung ) item;
				UnlistenForChanges( esd );
			}

			if( disposing && ( components != null ) )
			{
				components.Dispose();
			}

			base.Dispose( disposing );
		}


		private void ListenForChanges( EditableSymboldarstellung esd )
		{
			esd.PropertyChanged += esd_PropertyChanged;
			esd.PropertyChanging += esd_PropertyChanging;
			esd.LabelChanged += esd_LabelChanged;
		}

		private void UnlistenForChanges( EditableSymboldarstellung esd )
		{
			esd.PropertyChanged -= esd_PropertyChanged;
			esd.PropertyChanging -= esd_PropertyChanging;
			esd.LabelChanged -= esd_LabelChanged;
		}

		/// <summary>
		/// With bOnlyIfUnique set and more than one entry, nothing changes and false is returned.
		/// Otherwise the list panel is collapsed and every entry is selected, so the grid edits all
		/// of them at once. Example: one entry and true gives a collapsed panel and true.
		/// </summary>
		public bool HideSelectionPanel( bool bOnlyIfUnique )
		{
			if( ( listBox1.Items.Count > 1 ) & bOnlyIfUnique )
				return false;

			splitContainer1.SplitState = SplitState.expand1; // Editor für Symboldarstellungen sobald einer verfügbar ist
			splitContainer1.Panel1Collapsed = true;			// und keine Auswahl mehr. Irgendwann können wir es vielleicht
			splitContainer1.SplitBarsVisible = false;		// obsolet machen.
			splitContainer1.BorderStyle = BorderStyle.None;

			for( int n = 0; n < listBox1.Items.Count; n++ )
				listBox1.SetSelected( n, true );

			return true;
		}

		public int DarstellungCount
		{
			get
			{
				return listBox1.Items.Count;
			}
		}

		#region ICommitablePage

		/// <summary>
		/// Builds the list in the list box's current order, which can differ from the sorted order
		/// after a relabel. It assigns that list to the layer, writes the shadow back and clears
		/// the flag. It always returns true.
		/// </summary>
		public bool Commit()
		{
			m_layer.WantModTemplate();

			List<MSymboldarstellung> sda = new List<MSymboldarstellung>();

			for( int n = 0; n < listBox1.Items.Count; n++ )
			{
				var esd = ( EditableSymboldarstellung ) listBox1.Items[ n ];
				sda.Add( esd.Symboldarstellung );
			}
			m_layer.Symboldarstellungen = sda;

			m_editTextSchatten.WriteBack( m_layer );

			SetModifiedSinceCommit( false );

			return true;
		}

		#endregion ICommitablePage


		#region ICommitablePage Members

		bool _modifiedSinceCommit = false;

		public bool HasModifications()
		{
			return _modifiedSinceCommit;
		}

		public event EventHandler HasModificationsChanged;

		/// <summary>
		/// Raises HasModificationsChanged only on the change to true; resetting to false after
		/// Commit raises nothing.
		/// </summary>
		private void SetModifiedSinceCommit( bool value )
		{
			if( _modifiedSinceCommit == value )
				return;
			_modifiedSinceCommit = value;
			if( value && HasModificationsChanged != null )
				HasModificationsChanged( this, EventArgs.Empty );
		}

		#endregion

		/// <summary>
		/// Vetoes an InternalID change in two independent checks, so both messages can appear. The
		/// first vetoes when the current ID is used by the template, and also when the layer or
		/// template is null because of the ?? true. The second vetoes when another representation
		/// already has the new ID.
		/// </summary>
		private void esd_PropertyChanging( object sender, PropertyChangingCancelEventArgs e )
		{
			if( e.PropertyName == "InternalID" )
			{
				var esd = ( EditableSymboldarstellung ) sender;
				if( m_layer?.Template?.IsSymboldarstellungUsed( esd.InternalID ) ?? true )
				{
					e.Cancel = true;
					MessageBox.Show( "Diese Symboldarstellung ist in Verwendung. Daher kann der interne ID nicht geändert werden." );
				}

				// nicht zulässig: wenn id schon benutzt wird
				if( m_layer?.Template.GetSymboldarstellung( ( ushort ) e.NewValue ) != null )
				{
					e.Cancel = true;
					MessageBox.Show( "Es gibt bereits eine Symboldarstellung mit diesem internen ID."  );
				}
			}
		}

		/// <summary>
		/// Any property change on any wrapper marks the page modified.
		/// </summary>
		void esd_PropertyChanged( object sender, PropertyChangedEventArgs e )
		{
			this.SetModifiedSinceCommit( true );
		}


		/// <summary>
		/// Finds the first item whose ToString equals the new label and removes and re-adds it, so
		/// the list shows the new text. The index that Add returns is used to restore the
		/// selection, because the item's position can change.
		/// </summary>
		void esd_LabelChanged( object sender, LabelChangedEventArgs e )
		{
			for( int n = 0; n < listBox1.Items.Count; n++ )
			{
				if( listBox1.Items[ n ].ToString() == e.NewLabel )
				{
					object esd = listBox1.Items[ n ];
					bool bItemSelected = listBox1.SelectedIndices.Contains( n );
					listBox1.Items.RemoveAt( n );

					int node_idx = listBox1.Items.Add( esd );
					if( !bItemSelected )
						break;

					listBox1.SetSelected( node_idx, true );
					return;
				}
			}
		}

		/// <summary>
		/// Copies all selected wrappers into an array, so the grid edits several entries together
		/// under MultiExtended selection.
		/// </summary>
		private void listBox1_SelectedIndexChanged( object sender, EventArgs e )
		{
			object[] objs = new object[ listBox1.SelectedIndices.Count ];
			int j = 0;
			foreach( object o in listBox1.SelectedItems )
				objs[ j++ ] = o;
			propertyGrid1.SelectedObjects = objs;
		}

		/// <summary>
		/// Creates an entry with legend "&lt;Neu&gt;", form 1, symbol size 12, gray fill and black
		/// line. It replaces the current selection with the new entry.
		/// </summary>
		private void toolStripButtonNew_Click( object sender, EventArgs e )
		{

			m_layer.WantModTemplate();

			var sd = new MSymboldarstellung();
			sd.Legendentext = "<Neu>";
			sd.ID = m_nextId++;
			var esd = new EditableSymboldarstellung( sd );
			esd.EditableTextShadow = m_editTextSchatten;
			esd.Scale = m_fScale;
			esd.Geographie = m_layer.Geographie;
			esd.Form = 1;
			esd.Symbolsize = 12;
			esd.FillColor = BriveVik.Drawing.Color.Gray;
			esd.LineColor = BriveVik.Drawing.Color.Black;
			listBox1.Items.Add( esd );
			listBox1.ClearSelected();
			listBox1.SelectedItem = esd;
			ListenForChanges( esd );

			SetModifiedSinceCommit( true );
		}

		/// <summary>
		/// Each selected entry is cloned with a "Kopie von" prefix and a fresh ID. Example: two
		/// selected entries and m_nextId 8 yield copies 8 and 9, and only 9 ends up selected.
		/// </summary>
		private void toolStripButtonDuplicate_Click( object sender, EventArgs e )
		{

			m_layer.WantModTemplate();

			// Selection is cleared and moved to each new copy inside the loop, so a snapshot of
			// SelectedIndices taken before the loop is iterated.
			foreach( int i in listBox1.SelectedIndices.Cast<int>().ToList() )
			{
				var esd = ( EditableSymboldarstellung ) listBox1.Items[ i ];
				MSymboldarstellung sd = ( MSymboldarstellung ) esd.Symboldarstellung.Clone( m_layer.Geographie );
				sd.Legendentext = string.Format( "Kopie von {0}", sd.Legendentext );
				sd.ID = m_nextId++;
				var item = new EditableSymboldarstellung( sd );

				item.EditableTextShadow = m_editTextSchatten;
				item.Scale = m_fScale;
				item.Geographie = m_layer.Geographie;
				listBox1.Items.Add( item );
				listBox1.ClearSelected();
				listBox1.SelectedItem = item;
				ListenForChanges( item );
			}

			SetModifiedSinceCommit( true );
		}

		/// <summary>
		/// Asks for confirmation first. Entries the template still uses stay in the list, and a
		/// single error message reports them afterwards.
		/// </summary>
		private void toolStripButtonDelete_Click( object sender, EventArgs e )
		{
            if ( MessageBox.Show(
                this,
                Resources.WollenSieWirklichDieAugwaehltenDarstellungenLoeschen_SieKoennenDiesenVorgangNichtRueckgaengigMachen,
                Application.ProductName,
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question ) == DialogResult.No )
				return;

			bool bNotAll = false;
			m_layer.WantModTemplate();

			// Walks backwards so that RemoveAt does not shift the indices still to be visited.
			for( int i = listBox1.Items.Count - 1; i >= 0; i-- )
			{
				if( listBox1.SelectedIndices.Contains( i ) )
				{
					var esd = ( EditableSymboldarstellung ) listBox1.Items[ i ];
					var sd = esd.Symboldarstellung;
					if( m_layer.Template.IsSymboldarstellungUsed( sd.ID ) )
						bNotAll = true;
					else
					{
						esd.LabelChanged -= esd_LabelChanged;

						listBox1.Items.RemoveAt( i );
					}
				}
			}

			if( bNotAll )
                MessageBox.Show(
                    this,
                    localizedTextNichtAlleKonntenGeloeschtWerden.Value,
                    Application.ProductName,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error );

			SetModifiedSinceCommit( true );
		}


		/// <summary>
		/// Die Skala, in der sich das Bild aktuell befindet. Beeinflusst z.B. die Line-Width
		/// </summary>
		public float MeasurementScale
		{
			get
			{
				return this.m_fScale;
			}
			// Pushes the new scale to every existing entry; entries created later read m_fScale
			// when they are created.
			set
			{
				this.m_fScale = value;

				// Scale an alle einstellen.
				for( int n = 0; n < listBox1.Items.Count; n++ )
				{
					var esd = ( EditableSymboldarstellung ) listBox1.Items[ n ];
					esd.Scale = this.m_fScale;
				}

			}
		}

		/// <summary>
		/// Hands the selected wrapped objects and the layer's coordinates-per-metre value to the
		/// clipboard helper, then refreshes the Paste button state.
		/// </summary>
		private void toolStripButtonCopy_Click( object sender, EventArgs e )
		{
			var kopiermanager = new DarstellungenKopierenEinfuegen<MSymboldarstellung>();
			var ds = from _idx in listBox1.SelectedIndices.Cast<int>()
					 let _etd = listBox1.Items[ _idx ]
					 select ( ( EditableSymboldarstellung ) _etd ).Symboldarstellung;

			kopiermanager.Copy( ds, kopiermanager.GetCoordsPerM( m_layer ) );
			CheckEnablePaste();
		}

		/// <summary>
		/// Callback that Paste calls for each clipboard entry. It clones the entry, prefixes the
		/// legend, assigns the next ID and multiplies Size by the supplied factor unless it is 1.
		/// Example: size 12 with factor 0.5 becomes 6. It also records the entry so Paste can
		/// select it.
		/// </summary>
		private void InsertFromClipboard( MSymboldarstellung sd, float fRescale )
		{
			sd = sd.CloneTyped();
			sd.Legendentext = string.Format( "Kopie von {0}", sd.Legendentext );
			sd.ID = m_nextId++;

			if( fRescale != 1.0f )
			{
				sd.Size *= fRescale;
			}

			var item = new EditableSymboldarstellung( sd );
			item.Scale = m_fScale;

			item.Geographie = m_layer.Geographie;
			item.EditableTextShadow = m_editTextSchatten;
			listBox1.Items.Add( item );
			m_lastAddedItem = item;
			ListenForChanges( item );

			SetModifiedSinceCommit( true );
		}

		/// <summary>
		/// A fresh helper asks whether the clipboard holds pastable representations.
		/// </summary>
		void CheckEnablePaste()
		{
			var kopiermanager = new DarstellungenKopierenEinfuegen<MSymboldarstellung>();
			toolStripButtonPaste.Enabled = kopiermanager.CanPaste();
		}

		EditableSymboldarstellung m_lastAddedItem;
		/// <summary>
		/// Clearing m_lastAddedItem first means the selection changes only if at least one entry
		/// was actually inserted.
		/// </summary>
		private void toolStripButtonPaste_Click( object sender, EventArgs e )
		{
			var kopiermanager = new DarstellungenKopierenEinfuegen<MSymboldarstellung>();
			if( !kopiermanager.CanPaste() )
			{
				MessageBox.Show( this.localizedTextZuerstKopieren.Value );
				return;
			}
			m_lastAddedItem = null;
			kopiermanager.Paste( InsertFromClipboard, kopiermanager.GetCoordsPerM( m_layer ) );
			if( m_lastAddedItem != null )
			{
				listBox1.ClearSelected();
				listBox1.SelectedItem = m_lastAddedItem;
			}

			SetModifiedSinceCommit( true );
		}

		/// <summary>
		/// Re-checks the clipboard on mouse entry, since its content can change while this control
		/// is open.
		/// </summary>
		private void SymboldarstellungenEditor_MouseEnter( object sender, EventArgs e )
		{
			CheckEnablePaste();
		}




		Func<IEnumerable<MTextdarstellung>> m_requestTextdarstellungenFunc;

		/// <summary>
		/// Assigning null hides the link panel and any other value shows it.
		/// </summary>
		[System.ComponentModel.DesignerSerializationVisibility( System.ComponentModel.DesignerSerializationVisibility.Hidden )]
		public Func<IEnumerable<MTextdarstellung>> RequestTextdarstellungenFunc
		{
			get { return m_requestTextdarstellungenFunc; }
			set
			{
				m_requestTextdarstellungenFunc = value;

				// Wenn keine Abfragefunktion vorhanden ist, dann den Controll dafür ausblenden
				panelMitLinks.Visible = ( value != null );
			}
		}


		public bool DisplayTextInsideSymbol { get; set; }


		/// <summary>
		/// Multiplier applied to a text font size. Example: for font size 10 it gives 5 when text
		/// is outside the symbol, otherwise 19 for symbol number 11 and 18 for other numbers.
		/// </summary>
		private float GetFaktor( MSymboldarstellung sd )
		{
			if( !DisplayTextInsideSymbol )
				return 0.5f;

			if( sd.SymbolNumber == 11 )
				return 1.9f;
			return 1.8f;
		}

		/// <summary>
		/// Beeps when nothing is selected, no provider is set or the provider returns nothing. One
		/// text representation is used directly, and several open a chooser, where cancelling
		/// aborts. The provider is called again to fill the chooser.
		/// </summary>
		private void linkLabelSymbolgroesseWieText_LinkClicked( object sender, LinkLabelLinkClickedEventArgs e )
		{
			if( listBox1.SelectedIndices.Count == 0 || RequestTextdarstellungenFunc == null )
			{
				BriveVik.WinApi.Win32.MessageBeep( BriveVik.WinApi.Win32.MessageBeepStyle.Hand );
				return;
			}

			var tds = RequestTextdarstellungenFunc().ToArray();
			if( tds.Length == 0 )
			{
				BriveVik.WinApi.Win32.MessageBeep( BriveVik.WinApi.Win32.MessageBeepStyle.Hand );
				return;
			}

			var td = tds[ 0 ];
			if( tds.Length > 1 )
			{
                td = ( MTextdarstellung ) ChooseItemDialog.ChooseItem(
                    this,
                    "Textdarstellung auswählen",
                    "An welche Textdarstellung soll die Symbolgröße angepasst werden?",
                    RequestTextdarstellungenFunc(),
                    null );
				if( td == null )
					return;
			}

			m_layer.WantModTemplate();

			foreach( int i in listBox1.SelectedIndices )
			{
				var esd = ( EditableSymboldarstellung ) listBox1.Items[ i ];
				float nFontsize = td.Schriftart.Size * GetFaktor( esd.Symboldarstellung ) ;

				// Size is set on the wrapped object, bypassing the wrapper's change events, so the
				// flag is set explicitly and the grid is refreshed afterwards.
				esd.Symboldarstellung.Size = nFontsize;

				SetModifiedSinceCommit( true );
			}

			// Re-runs the selection handler so the grid shows the new sizes.
			listBox1_SelectedIndexChanged( listBox1, EventArgs.Empty );
		}


		#region Component Designer generated code

		/// <summary>
		/// Holds designer components; Dispose disposes it only when disposing is true.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.ColorDialog colorDialog1;
		private BriveVik.Common.Controls.HighDPI.ErrorProvider errorProvider1;
		private BriveVik.Common.Controls.Containers.ExpandableSplitter splitContainer1;
		private System.Windows.Forms.ListBox listBox1;
		private BriveVik.Common.Controls.PropertyEditors.CommitablePropertyGrid propertyGrid1;
		private System.Windows.Forms.Panel panel3;
		private BriveVik.Common.Controls.Toolstrips.DialogControlsToolStrip toolStrip1;
		private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton toolStripButtonNew;
		private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton toolStripButtonDuplicate;
		private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton toolStripButtonDelete;
		private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton toolStripButtonCopy;
		private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton toolStripButtonPaste;
		private System.Windows.Forms.Panel panelMitLinks;
		private System.Windows.Forms.LinkLabel linkLabelSymbolgroesseWieText;
		private BriveVik.Common.Controls.Localization.LocalizedText localizedTextNichtAlleKonntenGeloeschtWerden;
		private BriveVik.Common.Controls.Localization.LocalizedText localizedTextZuerstKopieren;

		/// <summary>
		/// Layout comes mostly from resources. This also sets MultiExtended selection, which the
		/// multi-entry handlers rely on, and wires all toolbar, list, link and mouse-enter
		/// handlers.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( SymboldarstellungenEditor ) );
			this.splitContainer1 = new BriveVik.Common.Controls.Containers.ExpandableSplitter();
			this.listBox1 = new System.Windows.Forms.ListBox();
			this.panel3 = new System.Windows.Forms.Panel();
			this.toolStrip1 = new BriveVik.Common.Controls.Toolstrips.DialogControlsToolStrip();
			this.toolStripButtonNew = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
			this.toolStripButtonDuplicate = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
			this.toolStripButtonDelete = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
			this.toolStripButtonCopy = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
			this.toolStripButtonPaste = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
			this.propertyGrid1 = new BriveVik.Common.Controls.PropertyEditors.CommitablePropertyGrid( this.components );
			this.panelMitLinks = new System.Windows.Forms.Panel();
			this.linkLabelSymbolgroesseWieText = new System.Windows.Forms.LinkLabel();
			this.colorDialog1 = new System.Windows.Forms.ColorDialog();
			this.errorProvider1 = new BriveVik.Common.Controls.HighDPI.ErrorProvider( this.components );
			this.localizedTextNichtAlleKonntenGeloeschtWerden = new BriveVik.Common.Controls.Localization.LocalizedText( this.components );
			this.localizedTextZuerstKopieren = new BriveVik.Common.Controls.Localization.LocalizedText( this.components );
			( ( System.ComponentModel.ISupportInitialize ) ( this.splitContainer1 ) ).BeginInit();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.panel3.SuspendLayout();
			this.toolStrip1.SuspendLayout();
			this.panelMitLinks.SuspendLayout();
			( ( System.ComponentModel.ISupportInitialize ) ( this.errorProvider1 ) ).BeginInit();
			this.SuspendLayout();
			// 
			// splitContainer1
			// 
			this.splitContainer1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources( this.splitContainer1, "splitContainer1" );
			this.splitContainer1.Name = "splitContainer1";
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.Controls.Add( this.listBox1 );
			this.splitContainer1.Panel1.Controls.Add( this.panel3 );
			resources.ApplyResources( this.splitContainer1.Panel1, "splitContainer1.Panel1" );
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.Controls.Add( this.propertyGrid1 );
			this.splitContainer1.Panel2.Controls.Add( this.panelMitLinks );
			resources.ApplyResources( this.splitContainer1.Panel2, "splitContainer1.Panel2" );
			this.splitContainer1.RenderMode = System.Windows.Forms.ToolStripRenderMode.ManagerRenderMode;
			this.splitContainer1.SplitState = BriveVik.Common.Controls.Containers.SplitState.normal;
			// 
			// listBox1
			// 
			resources.ApplyResources( this.listBox1, "listBox1" );
			this.listBox1.FormattingEnabled = true;
			this.listBox1.Name = "listBox1";
			this.listBox1.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.listBox1.SelectedIndexChanged += new System.EventHandler( this.listBox1_SelectedIndexChanged );
			// 
			// panel3
			// 
			this.panel3.Controls.Add( this.toolStrip1 );
			resources.ApplyResources( this.panel3, "panel3" );
			this.panel3.Name = "panel3";
			// 
			// toolStrip1
			// 
			resources.ApplyResources( this.toolStrip1, "toolStrip1" );
			this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStrip1.Items.AddRange( new System.Windows.Forms.ToolStripItem[] {
			this.toolStripButtonNew,
			this.toolStripButtonDuplicate,
			this.toolStripButtonDelete,
			this.toolStripButtonCopy,
			this.toolStripButtonPaste} );
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
			this.toolStrip1.TextDirection = System.Windows.Forms.ToolStripTextDirection.Vertical90;
			// 
			// toolStripButtonNew
			// 
			this.toolStripButtonNew.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources( this.toolStripButtonNew, "toolStripButtonNew" );
			this.toolStripButtonNew.Name = "toolStripButtonNew";
			this.toolStripButtonNew.Padding = new System.Windows.Forms.Padding( 1 );
			this.toolStripButtonNew.XamlImageDefinition = BriveVik.Common.Resources.Hinzufuegen_16x;
			this.toolStripButtonNew.Click += new System.EventHandler( this.toolStripButtonNew_Click );
			// 
			// toolStripButtonDuplicate
			// 
			this.toolStripButtonDuplicate.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources( this.toolStripButtonDuplicate, "toolStripButtonDuplicate" );
			this.toolStripButtonDuplicate.Name = "toolStripButtonDuplicate";
			this.toolStripButtonDuplicate.Padding = new System.Windows.Forms.Padding( 1 );
			this.toolStripButtonDuplicate.XamlImageDefinition = BriveVik.Common.Resources.Copy;
			this.toolStripButtonDuplicate.Click += new System.EventHandler( this.toolStripButtonDuplicate_Click );
			// 
			// toolStripButtonDelete
			// 
			this.toolStripButtonDelete.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources( this.toolStripButtonDelete, "toolStripButtonDelete" );
			this.toolStripButtonDelete.Name = "toolStripButtonDelete";
			this.toolStripButtonDelete.Padding = new System.Windows.Forms.Padding( 1 );
			this.toolStripButtonDelete.XamlImageDefinition = BriveVik.Common.Resources.Delete;
			this.toolStripButtonDelete.Click += new System.EventHandler( this.toolStripButtonDelete_Click );
			// 
			// toolStripButtonCopy
			// 
			this.toolStripButtonCopy.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources( this.toolStripButtonCopy, "toolStripButtonCopy" );
			this.toolStripButtonCopy.Name = "toolStripButtonCopy";
			this.toolStripButtonCopy.Padding = new System.Windows.Forms.Padding( 1 );
			this.toolStripButtonCopy.XamlImageDefinition = BriveVik.Common.Resources.Copy;
			this.toolStripButtonCopy.Click += new System.EventHandler( this.toolStripButtonCopy_Click );
			// 
			// toolStripButtonPaste
			// 
			this.toolStripButtonPaste.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources( this.toolStripButtonPaste, "toolStripButtonPaste" );
			this.toolStripButtonPaste.Name = "toolStripButtonPaste";
			this.toolStripButtonPaste.Padding = new System.Windows.Forms.Padding( 1 );
			this.toolStripButtonPaste.XamlImageDefinition = BriveVik.Common.Resources.Paste;
			this.toolStripButtonPaste.Click += new System.EventHandler( this.toolStripButtonPaste_Click );
			// 
			// propertyGrid1
			// 
			resources.ApplyResources( this.propertyGrid1, "propertyGrid1" );
			this.propertyGrid1.Name = "propertyGrid1";
			// 
			// panelMitLinks
			// 
			this.panelMitLinks.Controls.Add( this.linkLabelSymbolgroesseWieText );
			resources.ApplyResources( this.panelMitLinks, "panelMitLinks" );
			this.panelMitLinks.Name = "panelMitLinks";
			// 
			// linkLabelSymbolgroesseWieText
			// 
			resources.ApplyResources( this.linkLabelSymbolgroesseWieText, "linkLabelSymbolgroesseWieText" );
			this.linkLabelSymbolgroesseWieText.Name = "linkLabelSymbolgroesseWieText";
			this.linkLabelSymbolgroesseWieText.TabStop = true;
			this.linkLabelSymbolgroesseWieText.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler( this.linkLabelSymbolgroesseWieText_LinkClicked );
			// 
			// colorDialog1
			// 
			this.colorDialog1.FullOpen = true;
			// 
			// errorProvider1
			// 
			this.errorProvider1.ContainerControl = this;
			// 
			// localizedTextNichtAlleKonntenGeloeschtWerden
			// 
			resources.ApplyResources( this.localizedTextNichtAlleKonntenGeloeschtWerden, "localizedTextNichtAlleKonntenGeloeschtWerden" );
			// 
			// localizedTextZuerstKopieren
			// 
			resources.ApplyResources( this.localizedTextZuerstKopieren, "localizedTextZuerstKopieren" );
			// 
			// SymboldarstellungenEditor
			// 
			resources.ApplyResources( this, "$this" );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add( this.splitContainer1 );
			this.Name = "SymboldarstellungenEditor";
			this.MouseEnter += new System.EventHandler( this.SymboldarstellungenEditor_MouseEnter );
			this.splitContainer1.Panel1.ResumeLayout( false );
			this.splitContainer1.Panel1.PerformLayout();
			this.splitContainer1.Panel2.ResumeLayout( false );
			this.splitContainer1.Panel2.PerformLayout();
			( ( System.ComponentModel.ISupportInitialize ) ( this.splitContainer1 ) ).EndInit();
			this.splitContainer1.ResumeLayout( false );
			this.panel3.ResumeLayout( false );
			this.panel3.PerformLayout();
			this.toolStrip1.ResumeLayout( false );
			this.toolStrip1.PerformLayout();
			this.panelMitLinks.ResumeLayout( false );
			this.panelMitLinks.PerformLayout();
			( ( System.ComponentModel.ISupportInitialize ) ( this.errorProvider1 ) ).EndInit();
			this.ResumeLayout( false );
		}

		#endregion
	}
}
