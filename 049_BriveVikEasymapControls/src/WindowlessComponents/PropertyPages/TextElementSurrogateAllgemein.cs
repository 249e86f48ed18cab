/*
 * General settings page for a TextElement that exposes one yes/no choice, whether text may scale
 * anisotropically, mapped onto the element's TextScaleMode.
 */
using BriveVik.Common.Help;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using System.ComponentModel;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.Generic;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages
{
	[DefaultResourceClass (typeof (PropertyPages_Resources))]
    [LTHelp ("PageAllgemein")]
	public class TextElementSurrogateAllgemein : GenericSurrogate
    {
        static TextElementSurrogateAllgemein ()
        {
            LtPropertySpecTypeDescriptionProvider.Register (typeof (TextElementSurrogateAllgemein));
        }

        public TextElementSurrogateAllgemein(TextElement te)
			: base (te)
		{
		}

		private TextElement TextElement
		{
			get 
			{
				return (TextElement)m_wc;
			}
		}

		[Generic.CategoryGroesse()]
		[LTPropertyResAttribute ("VerzerrungenErlauben", Order=40)]
		[TypeConverter(typeof(BoolDefaultTypeConverter))]
		public bool AllowAnisotropicScaling
		{
			// Reads true only for Anisotropic, so any other mode shows as false. Setting false
			// always writes Normal, replacing whatever mode was set before.
			get 
			{
				return this.TextElement.TextScaleMode == TextScaleMode.Anisotropic; 
			}
			set 
			{
				this.TextElement.TextScaleMode = value ? TextScaleMode.Anisotropic : TextScaleMode.Normal;
			}
		}
    }
}
