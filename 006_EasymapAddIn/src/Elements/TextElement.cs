/*
 * Wraps a text component for COM clients, exposing its stored text, its font and the display text
 * the component computes. Fonts are converted between the add-in's cFont, System.Drawing.Font and
 * the Lt font through ToGDI and FromGDI.
 */
using Lt = BriveVik;

namespace Easymap.AddIn.Elements
{
	using Easymap.AddIn.COM;
	using System.Runtime.InteropServices;
	using Lt.Drawing.Winforms;

	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(ITextElement))]
	[ComSourceInterfaces(typeof(WindowlessComponentEvents), typeof(LTComponentEvents))]
	public class TextElement : Common.WindowlessComponent, ITextElement
	{
		internal TextElement() { }

		internal new Lt.WindowlessComponents.Special.Predefined.Decoration.TextElement Component { get { return (Lt.WindowlessComponents.Special.Predefined.Decoration.TextElement)base.Component; } }

		///<inheritdoc/>
		public string Text
		{
			get
			{
				return Component.Text;
			}
			set
			{
				Component.Text = value;
			}
		}

		///<inheritdoc/>
		public Common.Graphics.cFont Font
		{
			get
			{
				return (Common.Graphics.cFont)Component.Font.ToGDI();
			}
			set
			{
				// Null is refused before the cast and FromGDI conversion, and the exception names
				// the property.
				if(value == null)
					throw new System.ArgumentNullException("Font");
				Component.Font = ((System.Drawing.Font)value).FromGDI();
			}
		}

		///<inheritdoc/>
		public string GetDisplayText()
		{
			// Calls the component's own display-text method instead of returning the Text
			// property.
			return Component.GetDisplayText();
		}

		Common.WindowlessComponentArray ITextElement.GetChildsAt(Common.Graphics.PointF location, Common.HitTestAccuracy accuracy) => base.GetChildsAt(location, accuracy);
	}
}
