/*
 * Seven classes extend analysis legends from the shared library so that each one carries two
 * free-form strings, GroupExclusive and GroupUniform, and gets its edit hints and header text
 * element from AnalysisLegendPropertyPageHelper. Every class follows the same pattern. The Editor
 * attribute links it to EMAnalysisLegendEditor, a constant hides the inherited
 * DefaultVisibilityGroup with null, and each group setter stores the new value and raises a Visual
 * property change only when the string differs. The size legend also stores both strings as
 * attributes of its XML element and reads them back before passing the child elements to its base;
 * the other six classes keep the inherited XML handling.
 */
using System.ComponentModel;
using System.Xml;

using BriveVik.Common.ComponentModel;
using BriveVik.Common.Help;
using static BriveVik.Common.Resources;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Common.Xml;
using BriveVik.Maps.Analysis;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;


namespace BriveVik.Easymap.Controls.WindowlessComponents
{
   /// <summary>
   /// Record-based symbol size legend: the only class in this file that persists the group pair
   /// itself, through its ReadXml and WriteXml overrides.
   /// </summary>
   [LTHelp( "Groessenlegende" )]
   [Editor( typeof( BriveVik.Easymap.Controls.WindowlessComponents.PropertyPageEditors.EMAnalysisLegendEditor ), typeof( WinformsPropertyPageEditor ) )]
   public class EMRecordbasedSymbolanalyseSizeLegend : Maps.Analysis.LegendComponents.Special.Recordbased.RecordbasedSymbolanalyseSizeLegend, Interfaces.IVisibilityGroup
   {
      /// <summary>
      /// The new modifier hides the base member of the same name, so code reading
      /// DefaultVisibilityGroup through this type gets null, while code reading it through the base
      /// type still sees the inherited value.
      /// </summary>
      public new const string DefaultVisibilityGroup = null;

      /// <summary>
      /// Backing field for GroupExclusive, null on a new instance; ReadXml assigns it directly, so
      /// loading raises no change notification.
      /// </summary>
      private string _GroupExclusive;

      /// <summary>
      /// Backing field for GroupUniform, null until it is set or read from XML.
      /// </summary>
      private string _GroupUniform;

      /// <summary>
      /// The helper receives this instance, so each legend type in this file builds its description
      /// through the same call.
      /// </summary>
      protected override string GetObjectEditHints()
      {
         return PropertyPageEditors.AnalysisLegendPropertyPageHelper.TypeUseDescription( this );
      }

      /// <summary>
      /// Replaces the inherited header element with one from the helper; the helper is called
      /// without this legend, so nothing in the header is taken from this instance here.
      /// </summary>
      protected override TextElement CreateHeaderElement()
      {
         return PropertyPageEditors.AnalysisLegendPropertyPageHelper.CreateEMHeaderElement();
      }

      public string GroupExclusive
      {
         get
         {
            return _GroupExclusive;
         }
         set
         {
            // The old value is kept so the event can report both values. String != compares
            // contents, so assigning an equal string raises nothing, while a change from null to
            // an empty string counts as a change.
            string oldValue = _GroupExclusive;
            _GroupExclusive = value;
            if ( _GroupExclusive != oldValue )
            {
               // Raised after the field is updated, so handlers that read GroupExclusive already
               // see the new value.
               RaisePropertyChanged( ChangeCategory.Visual, "GroupExclusive", oldValue, _GroupExclusive );
            }
         }
      }

      public string GroupUniform
      {
         get
         {
            return _GroupUniform;
         }
         set
         {
            // Same pattern as GroupExclusive: changing "A" to "B" raises one Visual change with
            // old "A" and new "B", and setting "B" again raises none.
            string oldValue = _GroupUniform;
            _GroupUniform = value;
            if ( _GroupUniform != oldValue )
            {
               RaisePropertyChanged( ChangeCategory.Visual, "GroupUniform", oldValue, _GroupUniform );
            }
         }
      }

      public override void ReadXml( System.Xml.XmlReader reader )
      {
         // Attributes are read while the reader is still on the element's start tag, before
         // ReadElements moves it into the children.
         LTXmlReaderHelper readerHelper = new LTXmlReaderHelper( reader );
         // null is passed as the fallback for a missing attribute, which matches the value the
         // field has on a new instance.
         _GroupExclusive = readerHelper.GetAttribute( "GroupExclusive", null );
         _GroupUniform = readerHelper.GetAttribute( "GroupUniform", null );

         // Child elements go to base.ReadXml through the helper, so the inherited legend settings
         // load from the same element.
         readerHelper.ReadElements( base.ReadXml );
      }

      public override void WriteXml( System.Xml.XmlWriter writer )
      {
         // XmlWriter accepts attributes only while the start tag is open, so both group strings
         // must be written before any content from the base; the null third argument mirrors the
         // null fallback in ReadXml.
         LTXmlWriterHelper writerHelper = new LTXmlWriterHelper( writer );
         // The group attributes go out before the base class writes its content.
         writerHelper.WriteAttributeString( "GroupExclusive", _GroupExclusive, null );
         writerHelper.WriteAttributeString( "GroupUniform", _GroupUniform, null );
         // The base class output follows through the helper and fills in the element's content.
         writerHelper.WriteBaseClass( base.WriteXml );
      }
   }

   /// <summary>
   /// Record-based combined legend with the same group pair and the same helper-based hints and
   /// header; it declares no XML override, so reading and writing go through the inherited ReadXml
   /// and WriteXml.
   /// </summary>
   [LTHelp( "Kombilegende" )]
   [Editor( typeof( BriveVik.Easymap.Controls.WindowlessComponents.PropertyPageEditors.EMAnalysisLegendEditor ), typeof( WinformsPropertyPageEditor ) )]
   public class EMRecordbasedSymbolanalyseCombiLegend : Maps.Analysis.LegendComponents.Special.Recordbased.RecordbasedSymbolanalyseCombiLegend, Interfaces.IVisibilityGroup
   {
      /// <summary>
      /// Hides the inherited constant with null for access through this type, as in the size
      /// legend.
      /// </summary>
      public new const string DefaultVisibilityGroup = null;

      private string _GroupExclusive;

      private string _GroupUniform;

      protected override string GetObjectEditHints()
      {
         return PropertyPageEditors.AnalysisLegendPropertyPageHelper.TypeUseDescription( this );
      }

      protected override TextElement CreateHeaderElement()
      {
         return PropertyPageEditors.AnalysisLegendPropertyPageHelper.CreateEMHeaderElement();
      }

      public string GroupExclusive
      {
         get
         {
            return _GroupExclusive;
         }
         set
         {
            // The event is raised only when the content actually differs, which avoids redundant
            // Visual notifications when an editor writes back an unchanged value.
            string oldValue = _GroupExclusive;
            _GroupExclusive = value;
            if ( _GroupExclusive != oldValue )
            {
               RaisePropertyChanged( ChangeCategory.Visual, "GroupExclusive", oldValue, _GroupExclusive );
            }
         }
      }

      public string GroupUniform
      {
         get
         {
            return _GroupUniform;
         }
         set
         {
            string oldValue = _GroupUniform;
            _GroupUniform = value;
            if ( _GroupUniform != oldValue )
            {
               RaisePropertyChanged( ChangeCategory.Visual, "GroupUniform", oldValue, _GroupUniform );
            }
         }
      }
   }

   /// <summary>
   /// Map-based histogram legend built on EinfacheFlaechenfarbungHistogramm, extended with the same
   /// group pair and the same helper-driven hints and header.
   /// </summary>
   [LTHelp( "Histogramm" )]
   [Editor( typeof( BriveVik.Easymap.Controls.WindowlessComponents.PropertyPageEditors.EMAnalysisLegendEditor ), typeof( WinformsPropertyPageEditor ) )]
   public class EMEinfacheFlaechenfarbungHistogramm : Maps.Analysis.LegendComponents.Special.Mapbased.EinfacheFlaechenfarbungHistogramm, Interfaces.IVisibilityGroup
   {
      public new const string DefaultVisibilityGroup = null;

      private string _GroupExclusive;

      private string _GroupUniform;

      protected override string GetObjectEditHints()
      {
         return PropertyPageEditors.AnalysisLegendPropertyPageHelper.TypeUseDescription( this );
      }

      protected override TextElement CreateHeaderElement()
      {
         return PropertyPageEditors.AnalysisLegendPropertyPageHelper.CreateEMHeaderElement();
      }

      public string GroupExclusive
      {
         get
         {
            return _GroupExclusive;
         }
         set
         {
            // Old and new values are both passed to RaisePropertyChanged, so a listener can
            // compare them without keeping its own copy.
            string oldValue = _GroupExclusive;
            _GroupExclusive = value;
            if ( _GroupExclusive != oldValue )
            {
               RaisePropertyChanged( ChangeCategory.Visual, "GroupExclusive", oldValue, _GroupExclusive );
            }
         }
      }

      public string GroupUniform
      {
         get
         {
            return _GroupUniform;
         }
         set
         {
            string oldValue = _GroupUniform;
            _GroupUniform = value;
            if ( _GroupUniform != oldValue )
            {
               RaisePropertyChanged( ChangeCategory.Visual, "GroupUniform", oldValue, _GroupUniform );
            }
         }
      }
   }

   /// <summary>
   /// Uses the same LTHelp key as the other histogram classes in this file, over the
   /// MultiFlaechenfarbungHistogramm base.
   /// </summary>
   [LTHelp( "Histogramm" )]
   [Editor( typeof( BriveVik.Easymap.Controls.WindowlessComponents.PropertyPageEditors.EMAnalysisLegendEditor ), typeof( WinformsPropertyPageEditor ) )]
   public class EMMultiFlaechenfarbungHistogramm : Maps.Analysis.LegendComponents.Special.Mapbased.MultiFlaechenfarbungHistogramm, Interfaces.IVisibilityGroup
   {
      public new const string DefaultVisibilityGroup = null;

      private string _GroupExclusive;

      private string _GroupUniform;

      protected override string GetObjectEditHints()
      {
         return PropertyPageEditors.AnalysisLegendPropertyPageHelper.TypeUseDescription( this );
      }

      protected override TextElement CreateHeaderElement()
      {
         return PropertyPageEditors.AnalysisLegendPropertyPageHelper.CreateEMHeaderElement();
      }

      public string GroupExclusive
      {
         get
         {
            return _GroupExclusive;
         }
         set
         {
            // Assigning first and comparing afterwards gives the same outcome as comparing first,
            // because the old value was captured beforehand.
            string oldValue = _GroupExclusive;
            _GroupExclusive = value;
            if ( _GroupExclusive != oldValue )
            {
               RaisePropertyChanged( ChangeCategory.Visual, "GroupExclusive", oldValue, _GroupExclusive );
            }
         }
      }

      public string GroupUniform
      {
         get
         {
            return _GroupUniform;
         }
         set
         {
            string oldValue = _GroupUniform;
            _GroupUniform = value;
            if ( _GroupUniform != oldValue )
            {
               RaisePropertyChanged( ChangeCategory.Visual, "GroupUniform", oldValue, _GroupUniform );
            }
         }
      }
   }

   /// <summary>
   /// Histogram legend over EinfacheLinienfaerbungHistogramm with the shared group pair and the
   /// helper's hints and header.
   /// </summary>
   [LTHelp( "Histogramm" )]
   [Editor( typeof( BriveVik.Easymap.Controls.WindowlessComponents.PropertyPageEditors.EMAnalysisLegendEditor ), typeof( WinformsPropertyPageEditor ) )]
   public class EMEinfacheLinienfaerbungHistogramm : Maps.Analysis.LegendComponents.Special.Mapbased.EinfacheLinienfaerbungHistogramm, Interfaces.IVisibilityGroup
   {
      public new const string DefaultVisibilityGroup = null;

      private string _GroupExclusive;

      private string _GroupUniform;

      protected override string GetObjectEditHints()
      {
         return PropertyPageEditors.AnalysisLegendPropertyPageHelper.TypeUseDescription( this );
      }

      protected override TextElement CreateHeaderElement()
      {
         return PropertyPageEditors.AnalysisLegendPropertyPageHelper.CreateEMHeaderElement();
      }

      public string GroupExclusive
      {
         get
         {
            return _GroupExclusive;
         }
         set
         {
            string oldValue = _GroupExclusive;
            _GroupExclusive = value;
            if ( _GroupExclusive != oldValue )
            {
               RaisePropertyChanged( ChangeCategory.Visual, "GroupExclusive", oldValue, _GroupExclusive );
            }
         }
      }

      public string GroupUniform
      {
         get
         {
            return _GroupUniform;
         }
         set
         {
            string oldValue = _GroupUniform;
            _GroupUniform = value;
            if ( _GroupUniform != oldValue )
            {
               RaisePropertyChanged( ChangeCategory.Visual, "GroupUniform", oldValue, _GroupUniform );
            }
         }
      }
   }

   /// <summary>
   /// Map-based symbol histogram legend; apart from the base class it is identical to the other
   /// histogram wrappers here.
   /// </summary>
   [LTHelp( "Histogramm" )]
   [Editor( typeof( BriveVik.Easymap.Controls.WindowlessComponents.PropertyPageEditors.EMAnalysisLegendEditor ), typeof( WinformsPropertyPageEditor ) )]
   public class EMMapbasedSymbolanalyseHistogramm : Maps.Analysis.LegendComponents.Special.Mapbased.MapbasedSymbolanalyseHistogramm, Interfaces.IVisibilityGroup
   {
      public new const string DefaultVisibilityGroup = null;

      private string _GroupExclusive;

      private string _GroupUniform;

      protected override string GetObjectEditHints()
      {
         return PropertyPageEditors.AnalysisLegendPropertyPageHelper.TypeUseDescription( this );
      }

      protected override TextElement CreateHeaderElement()
      {
         return PropertyPageEditors.AnalysisLegendPropertyPageHelper.CreateEMHeaderElement();
      }

      public string GroupExclusive
      {
         get
         {
            return _GroupExclusive;
         }
         set
         {
            // Setting null after a non-null value counts as a change and raises the event with the
            // previous string as the old value.
            string oldValue = _GroupExclusive;
            _GroupExclusive = value;
            if ( _GroupExclusive != oldValue )
            {
               RaisePropertyChanged( ChangeCategory.Visual, "GroupExclusive", oldValue, _GroupExclusive );
            }
         }
      }

      public string GroupUniform
      {
         get
         {
            return _GroupUniform;
         }
         set
         {
            string oldValue = _GroupUniform;
            _GroupUniform = value;
            if ( _GroupUniform != oldValue )
            {
               RaisePropertyChanged( ChangeCategory.Visual, "GroupUniform", oldValue, _GroupUniform );
            }
         }
      }
   }

   /// <summary>
   /// Record-based symbol histogram legend, the record-based counterpart of the map-based symbol
   /// histogram above, with the same members.
   /// </summary>
   [LTHelp( "Histogramm" )]
   [Editor( typeof( BriveVik.Easymap.Controls.WindowlessComponents.PropertyPageEditors.EMAnalysisLegendEditor ), typeof( WinformsPropertyPageEditor ) )]
   public class EMRecordbasedSymbolanalyseHistogramm : Maps.Analysis.LegendComponents.Special.Recordbased.RecordbasedSymbolanalyseHistogramm, Interfaces.IVisibilityGroup
   {
      public new const string DefaultVisibilityGroup = null;

      private string _GroupExclusive;

      private string _GroupUniform;

      protected override string GetObjectEditHints()
      {
         return PropertyPageEditors.AnalysisLegendPropertyPageHelper.TypeUseDescription( this );
      }

      protected override TextElement CreateHeaderElement()
      {
         return PropertyPageEditors.AnalysisLegendPropertyPageHelper.CreateEMHeaderElement();
      }

      public string GroupExclusive
      {
         get
         {
            return _GroupExclusive;
         }
         set
         {
            // Only a real change in content raises the Visual change for GroupExclusive.
            string oldValue = _GroupExclusive;
            _GroupExclusive = value;
            if ( _GroupExclusive != oldValue )
            {
               RaisePropertyChanged( ChangeCategory.Visual, "GroupExclusive", oldValue, _GroupExclusive );
            }
         }
      }

      public string GroupUniform
      {
         get
         {
            return _GroupUniform;
         }
         set
         {
            // A new value equal to the stored one leaves the field effectively unchanged and
            // raises no event.
            string oldValue = _GroupUniform;
            _GroupUniform = value;
            if ( _GroupUniform != oldValue )
            {
               RaisePropertyChanged( ChangeCategory.Visual, "GroupUniform", oldValue, _GroupUniform );
            }
         }
      }
   }
}
