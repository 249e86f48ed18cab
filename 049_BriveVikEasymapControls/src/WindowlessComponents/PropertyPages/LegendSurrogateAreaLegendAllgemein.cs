/*
 * Builds the general property page for the EM area legend on top of the generic surrogate and adds
 * the legend root as an editable component reference. The choices offered for that reference come
 * from MasterEnumerator, which the enumerator attribute names by string, and reads and writes go
 * straight to the wrapped legend.
 */
using System.Collections;
using System.ComponentModel;

using BriveVik.Common.PropertyGrid;
using BriveVik.Common.ComponentModel;
using BriveVik.Drawing.Design;
using BriveVik.WindowlessComponents;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.Generic;
using BriveVik.Maps.Analysis.LegendComponents.Special.Recordbased;
using BriveVik.Maps.Analysis.LegendComponents.Special.DiagramComponent;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages
{
	[DefaultResourceClass (typeof (PropertyPages_Resources))]
	public class LegendSurrogateAreaLegendAllgemein : GenericSurrogate
	{
		/// <summary>
		/// Typed reference to the same legend passed to the base, so members of the area legend can
		/// be reached without a cast.
		/// </summary>
		EMAreaLegend m_legende;

		public LegendSurrogateAreaLegendAllgemein(EMAreaLegend legende) : 
			base (legende)
		{
			m_legende = legende;
		}
		static LegendSurrogateAreaLegendAllgemein()
		{
			LtPropertySpecTypeDescriptionProvider.Register(typeof(LegendSurrogateAreaLegendAllgemein));
		}

		/// <summary>
		/// Public because WindowlessComponentEnumeratorAttribute names it by the string
		/// "MasterEnumerator"; renaming it breaks the choice list for LegendRoot.
		/// </summary>
		public IEnumerable MasterEnumerator { get { return this.m_legende.MasterEnumerator; } }

		[CategoryBezug]
		[LTPropertyRes("Ebene", Order=32)]
		[TypeConverter(typeof(BriveVik.WindowlessComponents.TypeConverter.WindowlessComponentConverter))]
		[BriveVik.WindowlessComponents.TypeConverter.WindowlessComponentEnumeratorAttribute("MasterEnumerator")]
		[System.ComponentModel.Editor(typeof(BriveVik.WindowlessComponents.TypeEditor.WindowlessComponentTypeEditor), typeof(LTTypeEditor))]
		public WindowlessComponent LegendRoot
		{
			get
			{
				// Reads the wrapped legend's current root, with no copy or cache, so the grid
				// always shows the live value.
				return m_legende.LegendRoot;
			}
			set
			{
				m_legende.LegendRoot = value;
			}
		}

        /// <summary>
        /// Turns on the comment property for this page.
        /// </summary>
        protected override bool ShowComment => true;
    }
}
