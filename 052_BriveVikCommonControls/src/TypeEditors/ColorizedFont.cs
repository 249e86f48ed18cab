/*
 * Pairs a GDI font and a colour with value equality. Fonts compare through object.Equals, so two
 * null fonts match, and a null font hashes as 0.
 */
using System.Drawing;
using System.Xml.Serialization;

namespace BriveVik.Common.Controls.TypeEditors
{

  public class ColorizedFont
  {
    public Font Font;
    public Color Color;

    public override bool Equals(object obj)
    {
      if (!(obj is ColorizedFont))
        return false;
      var h = (ColorizedFont)obj;

      return object.Equals(this.Font, h.Font) && this.Color.Equals(h.Color);
    }

    public override int GetHashCode()
    {
      return (this.Font == null ? 0 : this.Font.GetHashCode())
        ^ this.Color.GetHashCode();
    }
  }
}
