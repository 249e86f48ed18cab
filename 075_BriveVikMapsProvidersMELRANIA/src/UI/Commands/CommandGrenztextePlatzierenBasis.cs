/*
 * Base command for placing border texts on a border text layer. It shows and enables itself only
 * for a layer whose Ebene has Ebenentyp 2, and only when extended editing is allowed. Derived
 * commands get layer accessors plus helpers that estimate a border text's size and turn a line
 * direction into a whole-degree angle.
 */
using BriveVik.BrinoVik;
using BriveVik.Maps.Providers.MELRANIA.Layer;
using System;
using BriveVik.Common.Graphics;
using System.Windows.Forms;
using BriveVik.Geometry;
using BriveVik.Drawing;
using BriveVik.Common.CommandSupport;
using BriveVik.Maps.Providers.Properties;

namespace BriveVik.Maps.Providers.MELRANIA.UI.Commands
{
  class CommandGrenztextePlatzierenBasis : Command
  {
    public static string CommandName = "CommandGrenztextePlatzieren";
    public static string CommandCaption = MelraniaCommand_Resources.CommandGrenztextePlatzierenBasis_Caption;

    LayoutKopierenOptionen _ops = new LayoutKopierenOptionen();

    public CommandGrenztextePlatzierenBasis(MelraniaBordertextLayer ll)
      : base(CommandName, CommandCaption)
    {
      Layer = ll;
    }

    public MelraniaBordertextLayer Layer { get; set; }

    protected MGeoEbene Ebene
    {
      get { return Layer?.Ebene; }
    }
    protected MGeographie Geographie
    {
      get { return Ebene?.GetMyGeo(); }
    }
    /// <summary>
    /// Unlike Ebene and Geographie, TemplateEbene and Template dereference Layer directly and throw
    /// when it is null.
    /// </summary>
    protected MGeoTemplateEbene TemplateEbene
    {
      get { return Ebene.GetMyTemplateEbene(Layer.Template); }
    }
    protected MGeoTemplate Template
    {
      get { return Layer.Template; }
    }

    virtual protected bool IsLayerOk()
    {
      return Layer != null && Layer.Ebene != null && Layer.Ebene.GetEbenentyp() == 2;
    }

    protected override void OnUpdate(CommandUpdateArgs updateArgs)
    {
      base.OnUpdate(updateArgs);
      Visible = IsLayerOk() && AssemblyGlobalProperties.AllowExtendedEditing();
      Enabled = Visible;
    }


    /// <summary>
    /// Rough estimate: the height is the absolute font size and the width is half that height per
    /// character. E.g. size -12 and a five-letter name give 12 by 30. The result is empty when the
    /// text display is missing or has ID 0.
    /// </summary>
    protected SizeF GetGrenztextEstimatedSize(MGrenztext gt)
    {
      SizeF ret;
      ret = new SizeF();

      MTextdarstellung td = Template.GetTextdarstellung(gt.TextDarstIndex);
      if (td != null && td.ID != 0)
      {
        ret.Height = Math.Abs(td.m_lfSchriftart.Size);
        ret.Width = ret.Height * gt.m_strName.Length / 2;
      }
      return ret;
    }

    /// <summary>
    /// Folds the angle by half-turns into about -90° to 90°, so both directions of a line give one
    /// angle, then returns it as 0–359 degrees. E.g. 2.0 becomes -1.1415, which is -65.4°, stored
    /// as 294.
    /// </summary>
    protected static UInt16 ToMelraniaWinkel(LineF l)
    {
      double w = l.AntiAngle;

      if (w < 3.1415 / 2)
        w += 3.1415;
      if (w > 3.1415 / 2)
        w -= 3.1415;

      // Adding 360 keeps negative angles positive before the truncating cast; e.g. 0.5 gives 388,
      // which is reduced to 28.
      UInt16 e = (UInt16)(w * 180 / 3.1415 + 360);   // anti-clockwise
      if (e >= 360)
        e -= 360;

      return e;
    }
  }
}
