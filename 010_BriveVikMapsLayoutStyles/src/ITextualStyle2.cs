/*
 * Extends the basic textual style with a read-only text effect, a box border pen and a box fill
 * brush. It also adds horizontal and vertical string alignment.
 */
using System;
using System.Xml.Serialization;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics.Text;
using BriveVik.Drawing;

namespace BriveVik.Maps.Layout.Styles
{
	/// <summary>
	/// Abstract base class for textual styles with effects.
	/// </summary>
	public interface ITextualStyle2 :
		ITextualStyle, IStyle, ICloneable, IXmlSerializable, IServiceProviderSite
	{
		TextEffect	TextEffect { get; }
		Pen			BoxBorder { get; }
		Brush		BoxFill { get; }
		StringAlignment	HorizontalAlignment { get; }
		StringAlignment	VerticalAlignment { get; }
	}
}
