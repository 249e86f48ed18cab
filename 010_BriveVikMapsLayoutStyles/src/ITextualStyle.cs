using System;
using System.Xml.Serialization;
using BriveVik.Common.ComponentModel;
using BriveVik.Drawing;

namespace BriveVik.Maps.Layout.Styles
{
	/// <summary>
	/// Minimal abstract base class for textual styles.
	/// </summary>
	public interface ITextualStyle :
		IStyle, ICloneable, IXmlSerializable, IServiceProviderSite
	{
		BriveVik.Drawing.Brush Brush { get; }
		/// <summary>
		/// The brush and font used to draw the text.
		/// </summary>
		BriveVik.Drawing.Font Font { get; }
	}
}
