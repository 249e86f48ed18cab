/*
 * Settings page for a Scale element that exposes which GeographicArea the scale is tied to. The
 * grid fills its choice list from MasterEnumerator, which the WindowlessComponentEnumerator
 * attribute names as a string, so the two names must keep matching. Reading and writing Master
 * pass directly to the Scale.
 */
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using BriveVik.Common.PropertyGrid;
using BriveVik.Drawing.Design;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.Generic;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using BriveVik.WindowlessComponents.TypeConverter;
using BriveVik.WindowlessComponents.TypeEditor;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages
{
	[DefaultResourceClass(typeof(PropertyPages_Resources))]
	public class ScaleSurrogateAllgemein : GenericSurrogate
    {
        static ScaleSurrogateAllgemein()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(ScaleSurrogateAllgemein));
        }

		public ScaleSurrogateAllgemein(Scale element)
			: base (element)
		{
		}
        /// <summary>
        /// The candidate areas come from the Scale itself; m_wc must be a Scale, or the cast
        /// throws.
        /// </summary>
        public IEnumerable MasterEnumerator
        {
            get
            {
                return ((Scale)m_wc).MasterEnumerator;
            }
        }

        [TypeConverter(typeof(WindowlessTypedComponentConverter<GeographicArea>))]
        [CategoryBezug]
        [LTPropertyRes ("Karte", Order=31)]
        [WindowlessComponentEnumerator ("MasterEnumerator")]
        [Editor (typeof (WindowlessComponentTypeEditor), typeof (LTTypeEditor))]
        public GeographicArea Master
        {
            get 
            {
                return ((Scale) m_wc).Master;
            }
            set 
            {
                ((Scale) m_wc).Master = value;
            }
        }
    }
}
