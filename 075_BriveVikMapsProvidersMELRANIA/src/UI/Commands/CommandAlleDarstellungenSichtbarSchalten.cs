/*
 * Command that switches every hidden border display in a logical layer's template back to visible,
 * leaving ID 0 as it is. It is offered whenever a layer was given, and at run time it does nothing
 * when the layer or its Ebene is null.
 */
using System.Collections.Generic;

using BriveVik.Common.CommandSupport;
using BriveVik.BrinoVik;

namespace BriveVik.Maps.Providers.MELRANIA.UI.Commands
{
  public class CommandAlleDarstellungenSichtbarSchalten : Command
  {
    private MelraniaLogicalLayer m_layer;

    public CommandAlleDarstellungenSichtbarSchalten(MelraniaLogicalLayer ll)
    {
      m_layer = ll;
    }

    protected override void OnUpdate(CommandUpdateArgs updateArgs)
    {
      Enabled = Visible = m_layer != null;
    }

    protected override void OnExecute(CommandExecuteArgs executeArgs)
    {
      if (m_layer?.Ebene == null)
        return;

      MGeoEnumerator numerator = new MGeoEnumerator();
      List<MGrenzdarstellung> darstellungen = new List<MGrenzdarstellung>();

      // The template is marked for modification before any display is read or written.
      m_layer.WantModTemplate();
      var gd = m_layer.Template.GetFirstGrenzdarstellung(numerator);
      while (gd != null)
      {
        darstellungen.Add(gd);
        gd = m_layer.Template.GetNextGrenzdarstellung(numerator);
      }

      // All displays are collected first, so the template is written only after the enumerator has
      // finished.
      foreach (MGrenzdarstellung darst in darstellungen)
      {
        if (darst.Invisible)
        {
          if (darst.ID != 0)  // ID 0 kann nicht visible geschaltet werden (wäre auch nicht sinnvoll: bildet im wesentlichen die Magenta-Farbe der anderen Layer)
          {
            darst.Invisible = false;
            m_layer.Template.SetGrenzdarstellung(darst);
          }
        }
      }
    }
  }
}
