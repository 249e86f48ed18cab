/*
 * Wraps a System.Drawing.Font so COM clients can read its family name, size, style flags and
 * height, and converts implicitly between the two types in both directions. CreatecFont builds a
 * new Font and turns it into a new wrapper through the implicit operator.
 */
using System.Drawing;
using System.Runtime.InteropServices;
using ElleMex=Easymap.AddIn.Common.Geometry;
using Easymap.AddIn.COM;

namespace Easymap.AddIn.Common.Graphics
{
	/// <summary>
	/// Summary description for Font.
	/// </summary>
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(IcFont))]
	public class cFont:BaseObject, IcFont
	{
		#region Constructors...
		/// <summary>
		/// The Font is stored as given, so this wrapper shares it with the caller.
		/// </summary>
		internal cFont(Font font)
		{
			_Font=font;
		}
		#endregion

		#region Valdation...
		#endregion

		#region Methods
		public cFont CreatecFont(string familyName, float size, bool bold, bool italic, bool underline)
		{
			// Each flag that is set is OR-ed in; for example, bold and underline give Bold |
			// Underline, and no flags leave Regular.
			FontStyle fontStyle=FontStyle.Regular;
			if (bold)
				fontStyle|=FontStyle.Bold;
			if (italic)
				fontStyle|=FontStyle.Italic;
			if (underline)
				fontStyle|=FontStyle.Underline;

			// The cast runs the implicit operator below, so the result is a new cFont around a new
			// Font, and the instance this is called on is left as it is.
			return (cFont)new Font(familyName, size, fontStyle);
		}
		#endregion



		#region Properties...
		internal Font _Font;
		public string Name{get{return _Font.FontFamily.Name;}}
		public float Size{get{return _Font.Size;}}
		public bool Bold{get{return _Font.Bold;}}
		public bool Underline{get{return _Font.Underline;}}
		public bool Italic{get{return _Font.Italic;}}
		public int Height{get{return _Font.Height;}}
		#endregion

		#region Converting...
		static public implicit operator cFont(Font font)				
		{
			return new cFont(font);
		}

		static public implicit operator Font(cFont font)
		{
			// Returns the wrapped Font itself, so a null cFont throws NullReferenceException here.
			return font._Font;
		}
		#endregion
	}
}
