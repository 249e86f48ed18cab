/*
 * Property-grid surrogate for a Lupe that lets the user choose the zoomable container it is bound
 * to. Master reads and writes the Lupe directly. The editor and converter take their choices from
 * MasterEnumerator, which the WindowlessComponentEnumerator attribute names.
 */
using System.Collections;
using System.ComponentModel;
using BriveVik.Common.PropertyGrid;
using BriveVik.Drawing.Design;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.Generic;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.TypeConverter;
using BriveVik.WindowlessComponents.TypeEditor;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages
{
	[DefaultResourceClass(typeof(PropertyPages_Resources))]
    public class LupeSurrogateAllgemein : GenericSurrogate
	{
		static LupeSurrogateAllgemein()
		{
			LtPropertySpecTypeDescriptionProvider.Register(typeof(LupeSurrogateAllgemein));
		}

		
		/// <summary>
		/// The Lupe is passed up as a WindowlessComponent, and the properties below cast m_wc back
		/// to Lupe.
		/// </summary>
		public LupeSurrogateAllgemein(Lupe lupeElement) : base((WindowlessComponent) lupeElement)
		{
		}
		
		public IEnumerable MasterEnumerator
		{
			get
			{
				return ((Lupe) m_wc).MasterEnumerator;
			}
		}

		[TypeConverter(typeof(WindowlessComponentConverter))]
		[CategoryBezug]
        [LTPropertyRes("Karte",Order=31)]
        [WindowlessComponentEnumerator("MasterEnumerator")]
		[Editor(typeof(WindowlessComponentTypeEditor),
					typeof(LTTypeEditor))]
		public WindowlessZoomableContainer Master {
			get {
				return ((Lupe) m_wc).Master;
			}
			set {
				((Lupe) m_wc).Master = value;
			}
		}
	}
}
