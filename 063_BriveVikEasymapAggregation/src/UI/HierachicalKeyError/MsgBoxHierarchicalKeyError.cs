/*
 * A dialog that reports a hierarchical key binding whose synchronization failed. The property
 * setters fill placeholder tokens in the description label and put the failure reason in
 * labelGrund. Each token is replaced in place, so once filled it is gone, and setting the property
 * a second time does not update the text. The two setters work on different tokens, so they can be
 * called in either order.
 */
using System;
using System.Windows.Forms;
using BriveVik.Easymap.Aggregation.Bindings;
using BriveVik.Maps.Providers;
using BriveVik.Common.ComponentModel;
using BriveVik.Maps.Aggregation.Physical;

namespace BriveVik.Easymap.Aggregation.UI.HierachicalKeyError
{
   /// <summary>
   /// Meldung, dass Zielebnene nicht exakt durch Schlüssel angeglichen werden konnte.
   /// </summary>
   public partial class MsgBoxHierarchicalKeyError : Form
   {
      HierarchicalKeyBinding m_bindungMitError;
      string m_errorAction;

      public MsgBoxHierarchicalKeyError()
      {
         InitializeComponent();
      }

      /// <summary>
      /// Bindung mit Synchronisierungsfehler
      /// </summary>
      public HierarchicalKeyBinding HierarchicalKeyBinding
      {
         get { return m_bindungMitError; }
         set 
         {
            m_bindungMitError = value;
            if (value != null)
            {
               // The binding's AggregationStructure must be an AggregationStructure for this cast;
               // _BASISEBENE_ gets its base layer's caption and _ZIELEBENE_ the structure's own
               // caption.
               this.labelFixedDescription.Text = this.labelFixedDescription.Text.Replace("_BASISEBENE_", this.GetCaption(((AggregationStructure)value.AggregationStructure).BaseLayer));
               this.labelFixedDescription.Text = this.labelFixedDescription.Text.Replace("_ZIELEBENE_", this.GetCaption(value.AggregationStructure));
               this.labelGrund.Text = ((HierarchicalKeyBinding)value).LastSynchronizationErrorReason;
            }
         }
      }

      /// <summary>
      /// Aktion, die den Fehler ausgelöst hat.
      /// </summary>
      public string ErrorAction
      {
         get { return m_errorAction; }
         set 
         { 
            m_errorAction = value;
            // A null value leaves the _AKTION_ token visible in the text.
            if(value!=null)
            {
               this.labelFixedDescription.Text = this.labelFixedDescription.Text.Replace("_AKTION_", value);
            }
         }
      }

      /// <summary>
      /// Prefers the Caption of an ILTComponent and otherwise falls back to the structure's
      /// singular entity name.
      /// </summary>
      string GetCaption(IGeographicStructure gs)
      {
         ILTComponent ltc = gs as ILTComponent;
         if (ltc != null)
         {
            return ltc.Caption;
         }
         return gs.GetEntityName(EntityNameArgs.Singular);
      }
   }
}
