using System;
using System.Xml.Serialization;
using BriveVik.Common.ComponentModel;
using BriveVik.Drawing;

namespace BriveVik.Maps.Layout.Styles
{
	/// <summary>
	/// Abstract base class for mutual (<see cref="Brush"/> based) textual styles.
	/// </summary>
	public interface IMutualTextualStyle :
		ITextualStyle, IStyle, ICloneable, IXmlSerializable, IServiceProviderSite
	{
		/// <summary>
		/// Hides the read-only members of ITextualStyle and makes them writable.
		/// </summary>
		new BriveVik.Drawing.Brush Brush { get; set; }
        new BriveVik.Drawing.Font Font { get; set; }
    }
}
