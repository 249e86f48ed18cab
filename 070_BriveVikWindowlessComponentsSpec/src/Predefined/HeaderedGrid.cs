using System;
using System.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.Xml;
using BriveVik.Common.TypeEditors;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using BriveVik.Common.Graphics;
using BriveVik.WindowlessComponents.Theming;
using BriveVik.Drawing.Design;
using ParallelogramF = BriveVik.Drawing.Drawing2D.ParallelogramF;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.WindowlessComponents.Special.Predefined
{
	/// <summary>Ein Grid ergänzt um eine Beschriftung und entsprechende Optionen</summary>
	[DefaultResourceClass( typeof( global::BriveVik.WindowlessComponents.Special.Properties.Resources ) )]
	public class HeaderedGrid : Grid
	{
		#region Constructors

		/// <summary>Initializes a new instance of the <see cref="HeaderedGrid"/> class.</summary>
		public HeaderedGrid()
		{
			cmpHeader = CreateHeaderElement();

			cmpHeader.HorizontalAlignment = StringAlignment.Center;
			cmpHeader.VerticalAlignment = StringAlignment.Near;
			cmpHeader.EmptyStringSizing = TextElement.EmptyStringSizingModes.TreatAsMinimalBox;
			cmpHeader.Text = string.Empty;
			cmpHeader.Location = new ParallelogramF( new RectangleF( 0, 0, 1, 1 ) );

			HeaderComponent = cmpHeader;
		}

		#endregion
		#region Publics

		/// <summary>Führt anwendungsspezifische, in Zusammenhang mit der Freigabe oder dem Zurücksetzen nicht verwalteter Ressourcen stehende Aufgaben durch.</summary>
		public override void Dispose()
		{
			FontHeaderChanged = null;
			ColorHeaderChanged = null;

			base.Dispose();
		}

		#endregion
		#region Members

		/// <summary>The text component used for the header.</summary>
		protected TextElement cmpHeader;

		#endregion
		#region Methods

		/// <summary>Insert the text component to the collection</summary>
		protected void InsertHeader()
		{
			if ( !Childs.Contains( cmpHeader ) )
			{
				// The flag is raised only for this insertion so adding the header fires structural
				// change events, then it is reset.
				Childs.AlwaysFireStructuralChanges = true;
				AddChild( cmpHeader );
				Childs.AlwaysFireStructuralChanges = false;
			}
		}
		
		/// <summary>
		/// Creates the header element.
		/// </summary>
		/// <returns>Instanc of TextElement used for the header.</returns>
		protected virtual TextElement CreateHeaderElement()
		{
			return new GridHeaderText();
		}

		/// <summary>Called before inserting childs.</summary>
		protected override void BeforeInsertChilds()
		{
			base.BeforeInsertChilds();
			// The header is inserted before the other children so it is present whenever the grid
			// rebuilds its children.
			InsertHeader();
		}

		#endregion
		#region Properties

		/// <summary>Header property</summary>
		[LTPropertyRes( "Titel" )]
		public string Header
		{
			get
			{
				// Until a header has been set or read, the header reads as null even though the
				// text element holds an empty string.
				if ( !m_bHeaderInitialized )
					return null;

				return cmpHeader.Text;
			}
			set
			{
				// The comparison uses the getter, so an uninitialized header (null) assigned null
				// is a no-op.
				if ( Header == value )
					return;

				RaisePropertyChanged( "Header", Header, value );

				// The header element's text follows this property, whose change is the one undo
				// step; its own change is not reported.
				cmpHeader.SuspendChangedEvent();
				cmpHeader.Text = value;
				cmpHeader.ResumeChangedEvent();
				// Assigning null marks the header uninitialized again, so later reads return null.
				m_bHeaderInitialized = value != null;
				InvalidateContent();
			}
		}

		private bool m_bHeaderInitialized;

		/// <summary>The header text as it was when the childs were last inserted.</summary>
		private string m_lastMeasuredHeader;

		/// <summary>Callen when the childs are inserted</summary>
		protected override void AfterInsertChilds()
		{
			base.AfterInsertChilds();

			if ( cmpHeader != null )
			{
				// Stores the displayed text so MustRebuildHeader can detect a change since the
				// last layout.
				m_lastMeasuredHeader = cmpHeader.GetDisplayText();
			}
		}

		/// <summary>Prüft ob der Title geändert hat</summary>
		/// <returns>Gibt true zurück wenn der Titel geändert hat</returns>
		public bool MustRebuildHeader()
		{
			if ( cmpHeader == null )
			{
				return false;
			}

			string strHeader = cmpHeader.GetDisplayText();

			return strHeader != m_lastMeasuredHeader;
		}

		/// <summary>Horizontaler Alignment fürs Header</summary>
		[LTPropertyRes( "Ausrichtung" )]
		[TypeConverter( typeof( HorizontalStringAlignmentTypeConverter ) )]
		public StringAlignment HeaderHorizontalAlignment
		{
			get
			{
				// The alignment is derived from HeaderSizeMode, not stored; EnlargeToHeaderWidth
				// and CenterBelowHeader both read as Center.
				switch ( HeaderSizeMode )
				{
					case HeaderSizeMode.AlignLeft:
					case HeaderSizeMode.Content: return StringAlignment.Near;
					case HeaderSizeMode.AlignRight: return StringAlignment.Far;
					default: return StringAlignment.Center;
				}
			}
			set
			{
				if ( HeaderHorizontalAlignment == value )
					return;

				RaisePropertyChanged( "HeaderHorizontalAlignment", HeaderHorizontalAlignment, value );

				// In EnlargeToHeaderWidth mode the setting is ignored apart from the change
				// notification, since the getter keeps returning Center.
				if ( HeaderSizeMode != HeaderSizeMode.EnlargeToHeaderWidth )
				{
					switch ( value )
					{
						case StringAlignment.Center: HeaderSizeMode = HeaderSizeMode.CenterBelowHeader; break;
						case StringAlignment.Near: HeaderSizeMode = HeaderSizeMode.AlignLeft; break;
						case StringAlignment.Far: HeaderSizeMode = HeaderSizeMode.AlignRight; break;
					}
				}

				InvalidateContent();
			}
		}

		/// <summary>
		/// Handles the logical operation when header size mode is changed.
		/// </summary>
		/// <remarks>
		/// <note type="override">This method should be overridden to handle the logical operation when the header size mode is changed.
		/// You must call the base implementation as the first statement of your implementation.</note>
		/// </remarks>
		protected override void OnHeaderSizeModeChanged()
		{
			base.OnHeaderSizeModeChanged();

			cmpHeader.HorizontalAlignment = HeaderHorizontalAlignment;
		}

		/// <summary>
		/// Fixed the header's <see cref="TextElement.HorizontalAlignment"/> value that it complies to the HeaderHorizontalAlignment.
		/// </summary>
		public void FixHeaderContentAlignment()
		{
			cmpHeader.HorizontalAlignment = HeaderHorizontalAlignment;
		}

		///<summary>Sets the the font style of the header.</summary>
		protected override bool AdaptTextStyleFor( ITextualElement te )
		{
			// Returning false keeps the grid's general text style from overriding the header's own
			// font.
			if ( te == cmpHeader )
				return false;

			return base.AdaptTextStyleFor( te );
		}

		/// <summary>Zeichensatz des Titels</summary>
		[CategoryRes( "Beschriftung" )]
		[LTPropertyRes( "SchriftartDerUeberschrift" )]
		[Editor( typeof( FontEditor ), typeof( LTTypeEditor ) )]
		[TypeConverter( typeof( FontTypeConverter ) )]
		public Font FontHeader
		{
			get
			{
				return cmpHeader.Font;
			}
			set
			{
				if ( FontHeader == value )
					return;

				// Header fonts are expected in world or pixel units, or null.
				TraceHelper.Assert( value == null || value.Unit == GraphicsUnit.World || value.Unit == GraphicsUnit.Pixel );

				RaisePropertyChanged( "FontHeader", FontHeader, value );

				cmpHeader.Font = value;
				InvalidateContent();

				if ( FontHeaderChanged != null )
					FontHeaderChanged( this, EventArgs.Empty );
			}
		}

		/// <summary>
		/// Takes over the look of another headered grid: the header's font, colour and size mode
		/// and the grid's font, text colour, line spacing, margins, sort order, blocks and inner
		/// borders. Contents and position stay as they are.
		/// </summary>
		public void CopyHeaderedGridSettings( HeaderedGrid source )
		{
			FontHeader = source.FontHeader;
			ColorHeader = source.ColorHeader;
			HeaderSizeMode = source.HeaderSizeMode;

			Font = source.Font;
			TextColor = source.TextColor;
			LineSpacing = source.LineSpacing;
			MarginSizeMode = source.MarginSizeMode;
			MarginLeftMScl = source.MarginLeftMScl;
			MarginTopMScl = source.MarginTopMScl;
			MarginRightMScl = source.MarginRightMScl;
			MarginBottomMScl = source.MarginBottomMScl;
			SortOrder = source.SortOrder;
			Blocks = source.Blocks;
			UseAutomaticInnerBorders = source.UseAutomaticInnerBorders;
			if ( source.InnerBorders != null )
				InnerBorders = (Pen) source.InnerBorders.Clone();
		}

		/// <summary>Ereignis beim Änderung der Font des Headers.</summary>
		public event EventHandler FontHeaderChanged;

		/// <summary>Ereignis beim Änderung die Farbe des Headers.</summary>
		public event EventHandler ColorHeaderChanged;

		private Color m_colorHdr = Color.Black;

		/// <summary>Textfarbe des Titels</summary>
		public Color ColorHeader
		{
			get
			{
				return m_colorHdr;
			}
			set
			{
				if ( ColorHeader == value )
					return;

				RaisePropertyChanged( "ColorHeader", ColorHeader, value );

				m_colorHdr = value;

				if ( cmpHeader != null )
				{
					// A new brush is built on each colour change; the colour field stays the
					// source the getter reports.
					cmpHeader.TextBrush = new SolidBrush( m_colorHdr );
					cmpHeader.Invalidate();
				}

				if ( ColorHeaderChanged != null )
					ColorHeaderChanged( this, EventArgs.Empty );
			}
		}

		#endregion
		#region IXmlSerializablePatch Members

		/// <summary>Schreiben der Datenklasse</summary>
		public override void WriteXml( System.Xml.XmlWriter writer )
		{
			LTXmlWriterHelper wtr = new LTXmlWriterHelper( writer );

			if ( SerializeChilds() )
			{
				// With child serialization the header is saved among the children and only
				// referenced by name here.
				wtr.WriteAttributeString( "HdrCmpName", cmpHeader.Name );
			}

			wtr.WriteBaseClass( base.WriteXml );

			// Nur bei direkter Serialisierung muss weitergehend serialisiert werden
			if ( !SerializeChilds() )
			{
				// Without child serialization the header element is written out in full after the
				// base data.
				wtr.Write( "Header", cmpHeader );
			}
		}

		/// <summary>Lesen der Datenklasse</summary>
		public override void ReadXml( System.Xml.XmlReader reader )
		{
			if ( cmpHeader != null )
			{
				if ( SerializeChilds() )
				{
					// The header built in the constructor is marked deleted because the one read
					// from the children replaces it.
					cmpHeader.Deleted = true;
				}
			}

			LTXmlReaderHelper rdr = new LTXmlReaderHelper( reader );

			string strHeaderName = rdr.GetAttribute( "HdrCmpName", string.Empty );

			// Base data, including children, is read before the header name can be resolved.
			rdr.ReadElements( base.ReadXml );

			if ( SerializeChilds() )
			{
				TextElement cmp = Childs[ strHeaderName ] as TextElement;
				TraceHelper.Assert( cmp != null );

				if ( cmp != null )
				{
					cmpHeader = cmp;
					cmpHeader.EmptyStringSizing = TextElement.EmptyStringSizingModes.TreatAsMinimalBox;
					// The colour is taken back from the restored brush because the colour field is
					// not serialized on its own.
					m_colorHdr = CommonBrush.GetRepresentativeColor( cmpHeader.TextBrush );

					if ( cmpHeader.Location == null )
					{
						// A header without a location gets a copy of the grid's location so it can
						// still be laid out, and the correction is reported.
						cmpHeader.Location = (ParallelogramF) Location.Clone();

						rdr.AddStatusInfo( XmlStatusInfoType.Error, Caption, "Fehlerhafte Überschrift wurde korrigiert." );
					}
				}
				else
				{
					// If the named header is missing, the header from the constructor is inserted;
					// it was marked deleted above.
					InsertHeader();
				}
			}
			else
			{
				cmpHeader = rdr.Read( "Header", cmpHeader ) as TextElement;

				Childs.AlwaysFireStructuralChanges = true;
				// The header read inline is added with its saved location, with structural events
				// raised as in InsertHeader.
				AddChild( cmpHeader, cmpHeader.Location );
				Childs.AlwaysFireStructuralChanges = false;
			}

			HeaderComponent = cmpHeader;

			// After a read the header counts as set, so Header returns the text instead of null.
			m_bHeaderInitialized = true;

			InvalidateContent();
		}

		#endregion
		#region Overrides: Scaling

		/// <summary>The header is already cared for in this control.</summary>
		/// <param name="args">The scale args.</param>
		/// <param name="transformPixelToWorld">A world to pixel transformation.</param>
		protected override void InternalApplyTheme( BriveVik.WindowlessComponents.Theming.ThemingArgs args, BriveVik.Drawing.Drawing2D.Matrix transformPixelToWorld )
		{
			base.InternalApplyTheme( args, transformPixelToWorld );

			Font f = args.Settings.GetHeaderFont( null );
			if ( f != null )
			{
				Font fontWorld = ThemingHelper.GetWorldFont( f, args.ThemingMetrics, this, transformPixelToWorld );
				// Reassigning only on a real difference avoids change notifications and the
				// FontHeaderChanged event on every theme pass.
				if ( !global::BriveVik.Common.Graphics.Graphics.FontEqualityComparer.Instance.Equals( FontHeader, fontWorld ) )
				{
					FontHeader = fontWorld;
				}
			}

			// The current colour is passed as the fallback, so a theme without a fore colour
			// leaves it unchanged.
			ColorHeader = args.Settings.GetForeColor( ColorHeader );
		}

		#endregion
		/// <summary>
		/// Header element type created by CreateHeaderElement, marked ISubordinateComponent.
		/// </summary>
		private class GridHeaderText : TextElement, ISubordinateComponent
		{
			public GridHeaderText()
			{
			}
		}
	}
}
