/*
 * Extends the map-based BostonGridLegend so that it carries the two strings GroupExclusive and
 * GroupUniform, takes its edit hints and header element from AnalysisLegendPropertyPageHelper, and
 * is edited through EMBostonGridLegendEditor. The setters raise a Visual property change only when
 * the string changes, and ReadXml and WriteXml keep both values as attributes of the element,
 * ahead of the inherited content.
 */
using System.ComponentModel;
using System.Xml;

using BriveVik.Common.ComponentModel;
using BriveVik.Common.Help;
using BriveVik.Common.Xml;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Maps.Analysis;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;


namespace BriveVik.Easymap.Controls.WindowlessComponents
{
   [LTHelp( "Farblegende" )]
   [Editor( typeof( BriveVik.Easymap.Controls.WindowlessComponents.PropertyPageEditors.EMBostonGridLegendEditor ), typeof( WinformsPropertyPageEditor ) )]
   public class EMBostonGridLegend : Maps.Analysis.LegendComponents.Special.Mapbased.BostonGridLegend, Interfaces.IVisibilityGroup
   {
      public new const string DefaultVisibilityGroup = null;

      private string _GroupExclusive;

      private string _GroupUniform;

      public EMBostonGridLegend()
      {
         // Runs after the base constructor, so whatever caption the base assigned gets " 1"
         // appended: a base caption of "Legend" becomes "Legend 1", and a null caption becomes "
         // 1".
         Caption = Caption + " 1";
      }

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

      public override void ReadXml( System.Xml.XmlReader reader )
      {
         LTXmlReaderHelper readerHelper = new LTXmlReaderHelper( reader );
         // The fields are set directly rather than through the setters, so loading raises no
         // change events; null is the fallback for a missing attribute.
         _GroupExclusive = readerHelper.GetAttribute( "GroupExclusive", null );
         _GroupUniform = readerHelper.GetAttribute( "GroupUniform", null );
         readerHelper.ReadElements( base.ReadXml );
      }

      public override void WriteXml( System.Xml.XmlWriter writer )
      {
         LTXmlWriterHelper writerHelper = new LTXmlWriterHelper( writer );
         // Written before WriteBaseClass because attributes must precede element content; unlike
         // the size legend, no third argument is passed here.
         writerHelper.WriteAttributeString( "GroupExclusive", _GroupExclusive );
         writerHelper.WriteAttributeString( "GroupUniform", _GroupUniform );

         writerHelper.WriteBaseClass( base.WriteXml );
      }
   }
}
