using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

#pragma warning disable 1591

namespace BriveVik.WindowlessComponents.Special.Predefined.Table.Internal
{
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), DebuggerNonUserCode]
	internal class Table_Internal_Resources
	{
		private static ResourceManager resourceMan;
		private static CultureInfo resourceCulture;

		internal Table_Internal_Resources()
		{
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(Table_Internal_Resources.resourceMan, null))
				{
					ResourceManager temp = new ResourceManager("BriveVik.WindowlessComponents.Special.Predefined.Table.Internal.Table_Internal_Resources", typeof(Table_Internal_Resources).Assembly);
					Table_Internal_Resources.resourceMan = temp;
				}
				return Table_Internal_Resources.resourceMan;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static CultureInfo Culture
		{
			get
			{
				return Table_Internal_Resources.resourceCulture;
			}
			set
			{
				Table_Internal_Resources.resourceCulture = value;
			}
		}

		internal static string CellColorSchemes_Alternate
		{
			get
			{
				return Table_Internal_Resources.ResourceManager.GetString("CellColorSchemes_Alternate", Table_Internal_Resources.resourceCulture);
			}
		}

		internal static string CellColorSchemes_Uniform
		{
			get
			{
				return Table_Internal_Resources.ResourceManager.GetString("CellColorSchemes_Uniform", Table_Internal_Resources.resourceCulture);
			}
		}

		internal static string CellFrameStyles_DrawAllFrames
		{
			get
			{
				return Table_Internal_Resources.ResourceManager.GetString("CellFrameStyles_DrawAllFrames", Table_Internal_Resources.resourceCulture);
			}
		}

		internal static string CellFrameStyles_DrawNoFrames
		{
			get
			{
				return Table_Internal_Resources.ResourceManager.GetString("CellFrameStyles_DrawNoFrames", Table_Internal_Resources.resourceCulture);
			}
		}

		internal static string CellFrameStyles_HorizontalLinesOnly
		{
			get
			{
				return Table_Internal_Resources.ResourceManager.GetString("CellFrameStyles_HorizontalLinesOnly", Table_Internal_Resources.resourceCulture);
			}
		}

		internal static string CellFrameStyles_HorizontalLinesOnlyWithBoundary
		{
			get
			{
				return Table_Internal_Resources.ResourceManager.GetString("CellFrameStyles_HorizontalLinesOnlyWithBoundary", Table_Internal_Resources.resourceCulture);
			}
		}

		internal static string CellFrameStyles_VerticalLinesOnly
		{
			get
			{
				return Table_Internal_Resources.ResourceManager.GetString("CellFrameStyles_VerticalLinesOnly", Table_Internal_Resources.resourceCulture);
			}
		}

		internal static string CellFrameStyles_VerticalLinesOnlyWithBoundary
		{
			get
			{
				return Table_Internal_Resources.ResourceManager.GetString("CellFrameStyles_VerticalLinesOnlyWithBoundary", Table_Internal_Resources.resourceCulture);
			}
		}

		internal static string ColumnSizeModeAllCells
		{
			get
			{
				return Table_Internal_Resources.ResourceManager.GetString("ColumnSizeModeAllCells", Table_Internal_Resources.resourceCulture);
			}
		}

		internal static string ColumnSizeModeAllCellsExceptHeader
		{
			get
			{
				return Table_Internal_Resources.ResourceManager.GetString("ColumnSizeModeAllCellsExceptHeader", Table_Internal_Resources.resourceCulture);
			}
		}

		internal static string ColumnSizeModeHeaders
		{
			get
			{
				return Table_Internal_Resources.ResourceManager.GetString("ColumnSizeModeHeaders", Table_Internal_Resources.resourceCulture);
			}
		}

		internal static string ColumnSizeModeUserDefined
		{
			get
			{
				return Table_Internal_Resources.ResourceManager.GetString("ColumnSizeModeUserDefined", Table_Internal_Resources.resourceCulture);
			}
		}
	}
}
