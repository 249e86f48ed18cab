/*
 * Shows a Boston grid analysis as a legend whose only cell, column 0 and row 0, holds a
 * BostonGridMatrix bound to the same BostonGridFlaechenfaerbung. Change events from the analysis
 * first go to the visibility controller. The matrix is then either rebuilt at once, or a pending
 * flag is set and the rebuild runs in the next OnPerformLayout. The display options are passed on
 * to the embedded matrix, which is found by scanning Childs, so they read as false or null until a
 * matrix exists. XML round-trips the base state followed by the visibility controller.
 * BostonGridLegendGrid paints an Edit2dGrid fed from columns 1 and 2 of the analysis's
 * GeoSelectedTable, drawn at the component's Location.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.Graphics.TypeEditors;
using BriveVik.Common.Hierarchy;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Maps.Analysis.LegendComponents.Internal;
using BriveVik.Maps.Analysis.LegendComponents.Special.Common;
using BriveVik.Maps.Analysis.LegendComponents.WindowlessControls;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Maps.Analysis.LegendComponents.Special.Mapbased
{
    /// <summary>
    /// Eine Karte 'BostonGridLegend'.
    /// </summary>
    [HideChildNodes]
    [DefaultResourceClass(typeof(MapbasedLegendComponents_Resources))]
    public class BostonGridLegend : BaseLegendComponent, IAnalysisBasedLegendEx, IIconProvider, IBoundLegendVisibilityControllerProperty
    {
        /// <summary>
        /// Bound analysis; its Changed event is subscribed for exactly as long as it is held here.
        /// </summary>
        BostonGridFlaechenfaerbung m_analyse;
		protected AnalyseBoundLegendVisibilityController m_visController;
        /// <summary>
        /// Set when an analysis change arrives while layout is deferred; OnPerformLayout runs the
        /// deferred OnAnalyseChanged and clears it.
        /// </summary>
        bool m_onAnalyseChangedPending;
        /// <summary>
        /// Nesting depth of BeginForceVisible/EndForceVisible pairs, changed with Interlocked;
        /// while it is above zero ForceHide returns false.
        /// </summary>
        int _IsForceVisible;

        ///<summary>Konstante für die Tabellenkachel, welche das ChartSample enthält.</summary>
        protected const int COL_CHARTSAMPLE = 0;
        /// <summary>
        /// The single column and row that form cell (0,0), which InsertChildElements fills with the
        /// matrix.
        /// </summary>
        GridColumn gcSample = new GridColumn();
        GridRow grSample = new GridRow();

        /// <summary>
        /// Initialisiert eine BostonGridLegend.
        /// </summary>
        public BostonGridLegend()
        {
            Columns.Add(gcSample);
            gcSample.HorizontalAlign = GridCellAlignment.Center;
            Rows.Add(grSample);
            grSample.VerticalAlign = GridCellAlignment.Center;

            LineSpacing = 1.0f;

			// Created with a back reference to this legend; ReadXml may replace it and then
			// re-attaches the replacement.
			m_visController = new AnalyseBoundLegendVisibilityController( this );
        }

        /// <seealso cref="IAnalysisBasedLegend.LegendGenericName" />
        public override string LegendGenericName
		{
			get
			{
				return MapbasedLegendComponents_Resources.Farblegende;
			}
		}

        void BostonGridLegend_FontChanged(object sender, EventArgs e)
        {
            InsertChildElements();
        }

        public override void Dispose()
        {
            // Clearing Analyse removes the Changed handler before base disposal, so the analysis
            // no longer calls into a disposed legend.
            Analyse = null;
            base.Dispose();
        }

        /// <summary>
        /// Ruft die Analyse ab, deren Daten Variante, Farbe und Beschriftung definieren,
		/// oder legt sie fest.
        /// </summary>
        public BostonGridFlaechenfaerbung Analyse
        {
            get { return m_analyse; }
            set
            {
				// Setting the same analysis again returns early, which avoids unsubscribing and
				// subscribing again and a needless rebuild.
				if (object.Equals(value, m_analyse)) return;

                if( m_analyse != null )
                {
                    m_analyse.Changed -= m_analysis_Changed;
                }

                m_analyse = value;

                if( m_analyse != null )
                {
                    // Runs the change logic once with empty args so the legend reflects the new
                    // analysis before it listens for further events.
                    m_analysis_Changed( this, LTComponentChangedEventArgs.Empty );
                    m_analyse.Changed += m_analysis_Changed;
                }
            }
        }
		
        BriveVik.Maps.Analysis.Analysis IAnalysisBasedLegendEx.Analyse
        {
            get { return this.Analyse; }
            // A value of any other analysis type fails the cast with InvalidCastException; null
            // passes through and unbinds.
            set { this.Analyse = (BostonGridFlaechenfaerbung)value; }
        }

		/// <summary>Wenn Analyse ihre Properties setzt, darf Layout nicht direkt erzeugt werden, falls
		/// es im PerformLayout sein soll.</summary>
		protected virtual bool AllowPendingLayout { get { return true; } }

        private void m_analysis_Changed( object sender, LTComponentChangedEventArgs e )
        {
			m_visController.InformAnalyseChanged(e);
			// Handles the change at once when deferral is disabled, when there is no Control, or
			// when the control is already inside layout. Otherwise it marks the change pending and
			// invalidates, so several events before the next layout lead to a single rebuild.
			if (!(AllowPendingLayout && Control != null && !Control.IsPerformingLayout)) 
			{
                OnAnalyseChanged();
			}
			else
			{
                m_onAnalyseChangedPending = true;
				InvalidateLayout();
                Invalidate();
            }
        }

        protected override bool OnPerformLayout()
        {
            // The base result says whether layout changed anything; a pending analysis change
            // forces the rebuild and a true result.
            bool b = base.OnPerformLayout();

            if( m_onAnalyseChangedPending || b )
            {
                OnAnalyseChanged();
                m_onAnalyseChangedPending = false;
                
                b = true;
            }

            return b;
        }

		/// <summary>
		/// Wird nach der Analyse ausgeführt.
		/// </summary>
        protected virtual void OnAnalyseChanged()
        {
			// A deleted legend or a missing analysis builds nothing.
			if (this.Deleted || m_analyse == null)
				return;

            // Only an empty header takes the analysis caption, so a header the user set is kept
            // across changes.
            if( Header == null && ( m_analyse != null ) )
                Header = m_analyse.Caption;

            InsertChildElements();
        }

        protected override bool ForceHide()
        {
            if (_IsForceVisible>0)
            {
                return false;
            }
            // Without force-visible, the controller makes the final decision, given the base
            // result as its input.
            return m_visController.ForceHide(base.ForceHide());
		}

        protected override void BeginForceVisible()
        {
            Interlocked.Increment(ref _IsForceVisible);
            base.BeginForceVisible();
        }

        protected override void EndForceVisible()
        {
            Interlocked.Decrement(ref _IsForceVisible);
            base.EndForceVisible();
        }

        ///<summary>Legt die BostonGridMatrix in die Tabellenkachel (spalte, zeile) ein.</summary>
        protected void InsertBostonGridMatrixElement( int spalte, int zeile )
        {
            bool bCreated;
            // Returns the matrix already in the cell, or a new one with bCreated set to true.
            BostonGridMatrix b = GetSubItem<BostonGridMatrix>( spalte, zeile, out bCreated );

			// Assigns only on a real change, so an unchanged matrix keeps its current binding.
			if (b.Analyse != m_analyse) b.Analyse = m_analyse;

			// Only a freshly created matrix gets the transparent border and the legend font; an
			// existing one keeps its settings.
			if (bCreated)
			{
                b.Border = BriveVik.Drawing.Pens.Transparent;
                b.Font = Font;
                ApplyTextStyle();
            }

            SetChild(spalte, zeile, b);

            GetChild(spalte, zeile);
        }

        /// <summary>Gibt zurück, ob die eingebetteten WindowlessComponents für den Combohead InnerBorders haben dürfen.</summary>
        ///<remarks>Eingebettete BostonGridMatrixen lehnen InnerBorders ab.</remarks>
        protected override bool ShouldApplyInnerBordersStyleTo( WindowlessComponent wc )
        {
            // Embedded matrices never receive inner borders; every other child follows the base
            // rule.
            if( wc is BostonGridMatrix )
                return false;

            return base.ShouldApplyInnerBordersStyleTo( wc );
        }

		/// <summary>
		/// Gibt den Font aller Childs erneut an diese zurück. Von Layout veranlasst.
		/// </summary>
        protected override void ApplyTextStyle()
        {
            // Finds the matrix by scanning Childs; before the first insert there is none, and only
            // the base styling applies.
            BostonGridMatrix b = BostonGridMatrixElement;
            if( b != null )
                b.Font = Font;

            base.ApplyTextStyle();
        }

		/// <summary>
		/// Fügt die Boston-Grid-Matrix in die Legende ein und baut diese neu auf.
		/// </summary>
        protected void InsertChildElements()
        {
            // Without an analysis there is nothing to bind, so the grid stays as it is.
            if (m_analyse == null)
                return;

			// The insertion is bracketed by BeginInit/EndInit, and only then does Rebuild
			// recompute the grid once.
			BeginInit();
			InsertBostonGridMatrixElement( 0, 0 );
			EndInit();

            Rebuild();
        }

        BostonGridMatrix BostonGridMatrixElement
        {
            get
            {
                // Linear scan that returns the first BostonGridMatrix child, or null when none has
                // been inserted yet.
                foreach( WindowlessComponent c in Childs )
                    if( c is BostonGridMatrix )
                        return c as BostonGridMatrix;

                return null;
            }
        }

        /// <summary>
        /// Ruft einen Wert ab, der angibt, ob Klassengrenzenwerte eingetragen sind,
		/// oder legt diesen fest.
        /// </summary>
        [CategoryRes( "BestandteileDerLegende" )]
		[TypeConverter(typeof(BoolDefaultTypeConverter))]
        [LTPropertyRes( "KlassengrenzenZeigen" )]
        public bool ShowKlassengrenzen
        {
            get
            {
                // The value is held only by the matrix, so without one the getter gives false and
                // a set value is not kept.
                if( BostonGridMatrixElement == null )
                    return false;

                return BostonGridMatrixElement.ShowKlassengrenzen;
            }
           
            set
            {
				// Setting the current value does nothing. Otherwise the change is announced with
				// its old and new values before the matrix is updated and the grid rebuilt.
				if (object.Equals(this.ShowKlassengrenzen, value)) return;
				RaisePropertyChanged( "ShowKlassengrenzen", this.ShowKlassengrenzen, value );
                if( BostonGridMatrixElement != null )
                    BostonGridMatrixElement.ShowKlassengrenzen = value;

                Rebuild();
            }
        }

        /// <summary>
        /// Ruft den Text ab, der bei Anzahl der Gebiete eingetragen ist,
		/// oder legt diesen fest.
        /// </summary>
        [CategoryRes( "BestandteileDerLegende" )]
		[TypeConverter(typeof(MultilineTextConverter))]
		[LTPropertyRes("AnzahlGebiete")]
        [Editor( typeof( MultilineTextEditor ), typeof( LTTypeEditor ) )]
        public string BelegungLabel
        {
            get
            {
                // Null when no matrix exists yet.
                return BostonGridMatrixElement?.BoxLabel;
            }
           
            set
            {
				// Same pattern as ShowKlassengrenzen: skip unchanged, announce, forward to the
				// matrix, rebuild.
				if (object.Equals(this.BelegungLabel, value)) return;
				RaisePropertyChanged( "BelegungLabel", this.BelegungLabel, value );
                if( BostonGridMatrixElement != null )
                    BostonGridMatrixElement.BoxLabel = value;
                Rebuild();
            }
        }

        /// <summary>
        ///  Ruft einen Wert ab, der angibt, ob die Bezeichnung eingeblendet wird,
		///  oder legt diesen fest.
        /// </summary>
        [CategoryRes( "BestandteileDerLegende" )]
		[TypeConverter(typeof(BoolDefaultTypeConverter))]
		[LTPropertyRes( "BezeichnungZeigen", Condition = "Diskret" )]
        public bool ShowBezeichnung
        {
            get 
            {
                if( BostonGridMatrixElement == null )
                    return false;

                return BostonGridMatrixElement.ShowBezeichnung;
            }

            set
            {
				// Skip an unchanged value, announce the change, forward it to the matrix, then
				// rebuild.
				if (object.Equals(this.ShowBezeichnung, value)) return;
				RaisePropertyChanged( "ShowBezeichnung", this.ShowBezeichnung, value );
                if( BostonGridMatrixElement != null )
                    BostonGridMatrixElement.ShowBezeichnung = value;
				Rebuild();
            }
        }

        /// <summary>
        /// Ruft einen Wert ab, der angibt, ob alle Klassen oder nur die mit Einträgen angezeigt werden,
		/// oder legt diesen fest.
        /// </summary>
        [CategoryRes( "BestandteileDerLegende" )]
		[TypeConverter(typeof(BoolDefaultTypeConverter))]
        [LTPropertyRes( "NurBesetzteKlassen", Condition = "Diskret" )]
        public bool ShowNonemptyOnly
        {
            get
            {
                if( BostonGridMatrixElement == null )
                    return false;

                return BostonGridMatrixElement.ShowNonemptyOnly;
            }
           
            set
            {
				if (object.Equals(this.ShowNonemptyOnly, value)) return;
				RaisePropertyChanged( "ShowNonemptyOnly", this.ShowNonemptyOnly, value );
                if( BostonGridMatrixElement != null )
                    BostonGridMatrixElement.ShowNonemptyOnly = value;

                // Unlike the other options, this one only repaints and does not rebuild the grid.
                Invalidate();
            }
        }

		/// <seealso cref="IXmlSerializable.ReadXml"/>
        public override void ReadXml( XmlReader reader )
        {
            LTXmlReaderHelper xr = new LTXmlReaderHelper(reader);
            // Rebuilds are suppressed while base elements load, so a partly read state is never
            // laid out.
            PreventRebuild = true;
			xr.ReadElements(base.ReadXml);
			// The current controller serves as the default when the element is absent; the
			// controller that is read needs its back reference to this legend set again.
			m_visController = (AnalyseBoundLegendVisibilityController)xr.Read( "VisController", m_visController );
			m_visController.LegendComponent = this;
			PreventRebuild = false;
        }

		/// <seealso cref="IXmlSerializable.WriteXml"/>
        public override void WriteXml( XmlWriter writer )
        {
			LTXmlWriterHelper xw = new LTXmlWriterHelper(writer);
			xw.WriteBaseClass(base.WriteXml);
			// Written after the base class, in the order ReadXml expects.
			xw.Write( "VisController", m_visController );
        }

        #region IAnalysisBasedLegend Members

        /// <summary>
        /// Ruft die Karte ab, deren Daten Variante, Farbe und Beschriftung definieren.
        /// </summary>
        BriveVik.Maps.Analysis.Analysis IAnalysisBasedLegend.Analyse
        {
            get { return m_analyse; }
        }
        #endregion

		#region IIconProvider Members

		/// <summary>
		/// Ruft Icon ab, das den Inhalt der BostonGridLegend kennzeichnet.
		/// </summary>
		public IImage GetIcon( IconProviderArgs args )
		{
			return StaticIcons.GetBostonGridLegendeIcon( args );
		}

		#endregion

		#region IBoundLegendVisibilityControllerProperty Members

		BoundLegendVisibilityController IBoundLegendVisibilityControllerProperty.GetBoundLegendVisibilityController()
		{
			// Exposes the same controller instance that ForceHide consults.
			return m_visController;
		}
		#endregion
	}

    /// <summary>
    /// Zeichnet die BostonGrid innerhalb einer BostonGridLegend.
    /// </summary>
    public class BostonGridLegendGrid : WindowlessComponent
    {
        /// <summary>
        /// State for a plain grid painter; the setters below copy each value into the Edit2dGrid as
        /// well.
        /// </summary>
        BostonGridFlaechenfaerbung m_analyse;
        bool m_bShowBelegung;
		bool m_bShowNonemptyOnly;

		/// <summary>
		/// Optische Repräsentation des Gitters.
		/// </summary>
		BriveVik.Classify.Edit2dGrid m_e2g = new BriveVik.Classify.Edit2dGrid ();

        public BostonGridLegendGrid()
        {
            // The grid works in a fixed 100×100 box; painting maps that box onto this component's
            // Location.
            m_e2g.Bounds = new System.Drawing.Rectangle(0,0,100,100);
            m_e2g.UseScaledFields = false;
            m_e2g.BackColor = System.Drawing.Color.Transparent;
        }

        public override void Dispose()
        {
            Analyse = null;
            m_e2g.Dispose();
            base.Dispose();
        }

        /// <summary>
        /// Ruft die Karte ab, deren Boston-Grid-Flächenfärbung dargestellt wird 
		/// oder legt sie fest.
        /// </summary>
        public BostonGridFlaechenfaerbung Analyse
        {
            get { return m_analyse; }
            set
            {
                // Copies the X, Y and common classifications into the grid, or clears all three
                // for null; there is no equality check and no event subscription.
                m_analyse = value;
                if( m_analyse != null )
                {
                    m_e2g.Klassifizierung1 = m_analyse.KlassifizierungX;
                    m_e2g.Klassifizierung2 = m_analyse.KlassifizierungY;
                    m_e2g.KlassifizierungCommon = m_analyse.KlassifizierungCommon;
                }
                else 
                {
                    m_e2g.Klassifizierung1 = null;
                    m_e2g.Klassifizierung2 = null;
                    m_e2g.KlassifizierungCommon = null;
                }
            }
        }

		/// <summary>Nicht mehr im BG-Modell, wird aber noch angezeigt.</summary>
		public bool ShowBelegung { get { return this.m_bShowBelegung; } set { this.m_bShowBelegung = value; this.m_e2g.ShowBelegung = value; } }
		/// <summary>
		/// Stores the flag and passes it to the grid, so the next paint uses it.
		/// </summary>
		public bool ShowNonemptyOnly { get { return this.m_bShowNonemptyOnly; } set { this.m_bShowNonemptyOnly = value; this.m_e2g.ShowNonemptyOnly = value; } }

        /// <summary>
        /// Left empty so no border is drawn around the grid.
        /// </summary>
        protected override void internalDrawBorder( PaintArgs e )
        {
        }

        protected override void internalDrawContent( PaintArgs e )
        {
            base.internalDrawContent( e );

            // The fill is reset to transparent on every paint.
            Fill = PredefinedBrushes.Transparent;

            #region Bindung

            // Paint requires a bound analysis; columns 1 and 2 of the selected table supply the X
            // and Y data for the grid.
            var src = m_analyse.GeoSelectedTable;
            m_e2g.Daten = BriveVik.Maps.Analysis.LegendComponents.AnalysisConnectors.Internal.BostonGridAnalysisLegendDescriptionProvider.GetMultiDaten(src, new [] { 1, 2 });
            m_e2g.Daten1 = src.Columns[1];
            m_e2g.Daten2 = src.Columns[2];
            
            #endregion

            #region Transformierten Graphics ermitteln

			// Builds a transform that maps the grid box (0,0,Width,Height) onto the component's
			// Location.
			var tmatrix = ParallelogramFExtensions.GetTransformation( new ParallelogramF( 
				new RectangleF( -0, -0, (float)m_e2g.Width, (float)m_e2g.Height ) ), 
				this.Location );
            
            var g = e.Graphics;

            var oldState = GraphicsStateHelper.SaveTransform( g );
			try
			{
                // Prepending applies the grid-to-location mapping first and then the existing
                // device transform.
                var mat2 = new Matrix(g.Transform);
                mat2.Multiply( tmatrix, MatrixOrder.Prepend );

                g.Transform = mat2;

                #endregion

                // Edit2dGrid paints through a GDI wrapper of the transformed graphics.
                m_e2g.PaintInto( BriveVik.Drawing.Winforms.Extensions.ToGDI( g ) );
            }
            finally
            {
                // Restoring in finally leaves the caller's transform intact even when painting
                // throws.
                GraphicsStateHelper.RestoreTransform( g,oldState );
            }
        }
    }
}
