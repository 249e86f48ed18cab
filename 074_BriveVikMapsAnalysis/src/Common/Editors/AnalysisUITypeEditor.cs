/*
 * Component type editor whose instances all start with the analysis default descriptor, plus a
 * settable static table descriptor shared by all callers.
 */
using BriveVik.Common.Controls.TypeEditors;
using BriveVik.Common.UIElements;
using BriveVik.Maps.Analysis.Common.UIDescriptors;

namespace BriveVik.Maps.Analysis.Common.Editors
{
	public class AnalysisUITypeEditor : LTComponentTypeEditor
	{
		public AnalysisUITypeEditor()
		{
			Descriptor = AnalysisUIDescriptor.Default;
		}

		#region static stuff
		public static UITypeDescriptor DefaultTableUIDescriptor { get; set; }

		#endregion
	}
}
