/*
 * Presents an RTFTextElement's rich text as one editable property that passes straight through to
 * the element, on a settings page built on GenericSurrogateDarstellung. The static constructor
 * registers the type with LtPropertySpecTypeDescriptionProvider once, before any instance is used.
 * The text editor gets its scripting context through a private property that an attribute names as
 * a string.
 */
using System.ComponentModel;
using System.Drawing.Design;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.Winforms.TypeConverters;
using BriveVik.Data.Common.Scripting.UI;
using BriveVik.Data.Common.Winforms.TypeEditors;
using BriveVik.Data.Common.Scripting;
using BriveVik.Drawing.Design;
using BriveVik.Drawing.Winforms;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.GenericDarstellung;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration.Scriptable;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages
{
	using RTFTextReadOnlyConverter = BriveVik.Common.TypeConverter.RTFTextReadOnlyConverter;
	[DefaultResourceClass (typeof (PropertyPages_Resources))]
	internal class RTFTextElementSurrogateEinstellungen : GenericSurrogateDarstellung
    {
        /// <summary>
        /// Same element that was passed to the base constructor, kept with its own type so RTFText
        /// can reach it without a cast.
        /// </summary>
        protected RTFTextElement m_te;

		static RTFTextElementSurrogateEinstellungen ()
		{
            LtPropertySpecTypeDescriptionProvider.Register(typeof(RTFTextElementSurrogateEinstellungen));
		}

        public RTFTextElementSurrogateEinstellungen(RTFTextElement te)
            : base(te)
        {
            m_te = te;
        }

		[CategoryText]
		[LTPropertyRes ("Inhalt")]
		[Editor (typeof (ScriptingRTFTextEditor), typeof (LTTypeEditor))]
		[TypeConverter (typeof (RTFTextReadOnlyConverter))]
		[ScriptingContextProviderProperty ("ScriptingContextProvider")]
		public string RTFText
		{
			get 
			{
				return m_te.RTFText;
			}
			set 
			{
				m_te.RTFText = value;
			}
		}

        /// <summary>
        /// The ScriptingContextProviderProperty string on RTFText names this property, so renaming
        /// it breaks that link. It yields null when the element is not a ScriptableRTFTextElement.
        /// </summary>
        IScriptingContextProvider ScriptingContextProvider => (m_te as ScriptableRTFTextElement)?.ScriptingContextProvider;
	}
}
