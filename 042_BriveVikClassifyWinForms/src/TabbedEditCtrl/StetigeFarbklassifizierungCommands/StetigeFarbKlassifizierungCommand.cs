/*
 * Base for the commands that act on a StetigeFarbKlassifizierung control, bound to it through
 * EditCtrl, or through UserControl, which outside design mode accepts only that type. Most derived
 * commands reuse general classification commands: they hand them a temporary EditCtrl from
 * GetWrappingControl and copy results back with ApplyFromEditCtrl. A command is enabled only while
 * the control, its classification and its data are all present. Dispose clears EditCtrl, which
 * also fires OnEditCtrlChanged.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Classify.WinForms.UI;
using BriveVik.Common.UIElements;

namespace BriveVik.Classify.WinForms.TabbedEditCtrl.StetigeFarbklassifizierungCommands
{
  internal class StetigeFarbKlassifizierungCommand : ClassifyUICommand
  {
    private StetigeFarbKlassifizierung m_editCtrl;
    /// <summary>
    /// Used only in design mode, where UserControl stores any control here instead of in EditCtrl.
    /// </summary>
    private UserControl m_designerUserControl;


    protected override void Dispose( bool disposing )
    {
      EditCtrl = null;
      base.Dispose( disposing );
    }

    public StetigeFarbKlassifizierungCommand( StetigeFarbKlassifizierung editCtrl )
    {
      EditCtrl = editCtrl;
    }


    public StetigeFarbKlassifizierungCommand( IContainer c )
      : base( c )
    {
    }


    /// <summary>
    /// Reads EditCtrl without a null check, so it is only usable while a control is attached.
    /// </summary>
    protected Klassifizierung Klassifizierung
    {
      get
      {
        return EditCtrl.Klassifizierung;
      }
    }


    protected virtual void OnEditCtrlChanged()
    {
    }


    [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
    [Browsable( false )]
    public StetigeFarbKlassifizierung EditCtrl
    {
      get
      {
        return m_editCtrl;
      }
      set
      {
        m_editCtrl = value;
        // Fires on every assignment, including null during Dispose and setting the same control
        // again.
        OnEditCtrlChanged();
      }
    }


    protected IWindow GetParentWindow()
    {
      return EditCtrl.ToIWindow();
    }


    public UserControl UserControl
    {
      get
      {
        if (DesignMode)
          return m_designerUserControl;
        return EditCtrl;
      }
      set
      {
        if (DesignMode)
        {
          m_designerUserControl = value;
          return;
        }

        // Null is accepted and clears EditCtrl; a control of any other type throws.
        if ((value != null) &&
          (!(value is StetigeFarbKlassifizierung)) &&
          (!DesignMode))
          throw new ArgumentException(
              "UserControl muss eine EditCtrl sein. Vorgefundener Typ:"
              + value.GetType().ToString() );
        EditCtrl = value as StetigeFarbKlassifizierung;
      }
    }


    protected override bool CalcEnabled()
    {
      if (!base.CalcEnabled())
        return false;
      if (EditCtrl == null)
        return false;
      if (EditCtrl.Klassifizierung == null)
        return false;
      if (EditCtrl.Daten == null)
        return false;
      return true;
    }


    protected virtual void ApplyChangesToEditCtrl()
    {
      var eereg_muster = EditCtrl;
    } // ApplyChangesToEditCtrl


    protected EditCtrl GetWrappingControl()
    {
      var ctrl = new EditCtrl();
      var wrapped = new Klassifizierung();
      Klassifizierung.CopyInto( Klassifizierung, wrapped );
      wrapped.GenAequidistant( 50, EditCtrl.Daten );
      wrapped.ApplyColors( Klassifizierung.Farbverlauf );
      ctrl.Klassifizierung = wrapped;
      ctrl.Description = EditCtrl.Description;
      ctrl.Daten = EditCtrl.Daten;
      return ctrl;
    }


    /// <summary>
    /// Starts from a copy of the current classification and takes the forced minimum and maximum
    /// from editCtrl. Where the source's class-free limits differ from the copy's, those limits
    /// become the forced ones instead; for example, a current maximum of 100 against a source
    /// maximum of 120 forces the maximum to 120. Explicit colors are removed and the source
    /// gradient is applied, then the control is updated and its midpoint reset to 50.
    /// </summary>
    protected void ApplyFromEditCtrl( EditCtrl editCtrl )
    {
      var result = new Klassifizierung();
      Klassifizierung.CopyInto( EditCtrl.Klassifizierung, result );
      var source = editCtrl.Klassifizierung;
      result.ForceMin = source.ForceMin;
      result.ForcedMax = source.ForcedMax;
      if (result.KlassenlosMin != source.KlassenlosMin)
        result.ForceMin = source.KlassenlosMin;
      if (result.KlassenlosMax != source.KlassenlosMax)
        result.ForcedMax = source.KlassenlosMax;
      result.RemoveExplicitColors();
      result.ApplyColors( source.Farbverlauf );
      EditCtrl.UpdateKlassifizierung( result );
      EditCtrl.TrackBarMittelpunktStuetzpunkt = 50;
    }
  }
}
