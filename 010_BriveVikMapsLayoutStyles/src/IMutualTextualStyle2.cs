using System.Xml.Serialization;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics.Text;
using BriveVik.Drawing;

namespace BriveVik.Maps.Layout.Styles
{
	/// <summary>
	/// Abstract base class for mutual textual styles with effects.
	/// </summary>
    public interface IMutualTextualStyle2 : ITextualStyle2, IMutualTextualStyle
	{
		/// <summary>
		/// Writable versions that replace the read-only members of ITextualStyle2.
		/// </summary>
		new TextEffect TextEffect { get; set; }
		new Pen BoxBorder { get; set; }
		new Brush BoxFill { get; set; }
		new Brush EffectBrush { get; set; }
		new float EffectWidth { get; set; }
	}
}
