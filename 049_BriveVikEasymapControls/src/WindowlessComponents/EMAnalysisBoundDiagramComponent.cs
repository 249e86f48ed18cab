/*
 * A diagram legend element bound to an analysis, extended with two group names: one for showing it
 * exclusively with other elements and one for drawing it uniformly with them. A change to either
 * name raises a Display change notification, but only when the value really differs. Both names
 * are saved as XML attributes ahead of the base class content. When read back, they are assigned
 * straight to the fields, so loading raises no notification.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Maps;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.LegendComponents;
using BriveVik.Maps.Analysis.LegendComponents.Special.DiagramComponent;
using BriveVik.Maps.Layout;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using System.Xml;
using BriveVik.Easymap.Controls.WindowlessComponents.Interfaces;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPageEditors;
using BriveVik.Common.Help;
using BriveVik.Common.Xml;

namespace BriveVik.Easymap.Controls.WindowlessComponents
{
    /// <summary>
    /// Abgeleitete Klasse um ein Diagramm-Legendenelement an eine Analyse zu binden
    /// </summary>
    [LTHelpAttribute("Einzeldiagramm_Analysegebunden")]
    [System.ComponentModel.Editor(typeof(EMAnalysisBoundDiagramComponentEditor), typeof(BriveVik.Common.Winforms.ComponentModel.WinformsPropertyPageEditor))]
    public class EMAnalysisBoundDiagramComponent : AnalysisBoundDiagramComponent, IVisibilityGroup
    {
      /// <summary>
      /// Null, the same default that ReadXml and WriteXml use for both group attributes.
      /// </summary>
      public const string DefaultVisibilityGroup = null;

      public EMAnalysisBoundDiagramComponent()
      {
         // Appends to whatever caption the base constructor left behind.
         Caption += " 1";
      }

      protected override string GetObjectEditHints()
      {
         // With no analysis bound, the null-conditional yields null and the hint is just the
         // resource text followed by a space.
         return WindowlessComponents_Resources.Zu + " " + Analyse?.Caption;
      }

      protected override BriveVik.WindowlessComponents.Special.Predefined.Decoration.TextElement CreateHeaderElement()
      {
         // The header comes from the shared helper rather than from the base class default.
         BriveVik.WindowlessComponents.Special.Predefined.Decoration.TextElement headerElement = AnalysisLegendPropertyPageHelper.CreateEMHeaderElement();

         return headerElement;
      }

      #region IVisibilityGroup Members
      private string _GroupExclusive;
      /// <summary>
      ///     der Name der Gruppe mit der zusammen dieses Element exklusiv angezeigt wird
      /// </summary>
      public string GroupExclusive
      {
         get { return _GroupExclusive; }
         set
         {
            // The old value is kept so it can be compared after the assignment and passed with the
            // notification; setting the same string, or null over null, raises nothing.
            string oldValue = _GroupExclusive;
            _GroupExclusive = value;

            if (_GroupExclusive != oldValue)
               RaisePropertyChanged(ChangeCategory.Display, "GroupExclusive", oldValue, _GroupExclusive);
         }
      }


      private string _GroupUniform;
      /// <summary>
      /// der Name der GRuppe mit der zusammen dieses Element einheitlich dargestellt wird
      /// </summary>
      public string GroupUniform
      {
         get { return _GroupUniform; }
         set
         {
            string oldValue = _GroupUniform;
            _GroupUniform = value;

            if (_GroupUniform != oldValue)
               RaisePropertyChanged(ChangeCategory.Display, "GroupUniform", oldValue, _GroupUniform);
         }
      }

      #endregion

      #region IXmlSerializable Members

      /// <summary>
      ///     Laden des ElementsBase
      /// </summary>
      public override void ReadXml(XmlReader reader)
      {
         LTXmlReaderHelper rh = new LTXmlReaderHelper(reader);
         // The fields are set directly, bypassing the setters, so loading raises no change
         // notification; a missing attribute gives null.
         _GroupExclusive = rh.GetAttribute("GroupExclusive",null);
         _GroupUniform = rh.GetAttribute("GroupUniform",null);


         // Attributes are read first, while the reader still sits on the element start, and only
         // then is the child content handed to the base class.
         rh.ReadElements(base.ReadXml);
      }

      /// <summary>
      ///     Speichern des Element-Base
      /// </summary>
      public override void WriteXml(XmlWriter writer)
      {
         LTXmlWriterHelper wh = new LTXmlWriterHelper(writer);
         wh.WriteAttributeString("GroupExclusive", _GroupExclusive, null,false);
         wh.WriteAttributeString("GroupUniform", _GroupUniform, null,false);

         // Base content is written after this class's attributes, because an XmlWriter accepts
         // attributes only before any child content; this mirrors the order in ReadXml.
         wh.WriteBaseClass(base.WriteXml);
      }
      #endregion
    }
}
