/*
 * Sets up a symbol analysis whose symbols are text: each class tag is a SizelessFont, defaulting
 * to a shared regular Arial, and the height and font-list features are captioned as font size and
 * font. The static constructor creates the shared defaults and registers the type with the
 * property-spec description provider.
 */
namespace BriveVik.Maps.Analysis.Common
{
	using System;
	using BriveVik.Classify;
	using BriveVik.Common.Graphics.Text;
	using BriveVik.Common.PropertyGrid;
	using BriveVik.Drawing;
	using BriveVik.Drawing.Text;
	using BriveVik.Maps.Analysis.Mapbased;
	using BriveVik.Maps.Analysis.Layers;
	using BriveVik.Common;
	using BriveVik.Common.ComponentModel;
	using BriveVik.Drawing.Winforms;

	[DefaultResourceClass(typeof(SymbolanalyseImplementation_Resources))]
	public partial class TextuelleSymbolanalyseImplementation : SymbolanalyseImplementation
	{
		private static SizelessFont s_defFont;
		/// <summary>
		/// Shared by all instances; DrawTextualSymbol overwrites its color with ShadowColor on
		/// every drawing call.
		/// </summary>
		private static SolidBrush s_stcSolidBrush;
		static TextuelleSymbolanalyseImplementation()
		{
			s_defFont = new SizelessFont("Arial", FontStyle.Regular);
			s_stcSolidBrush = new SolidBrush(Color.Gray);
			LtPropertySpecTypeDescriptionProvider.Register(typeof(TextuelleSymbolanalyseImplementation));
		}

		#region Drawing
		protected override System.Type InternalGetTagType()
		{
			return typeof(SizelessFont);
		}
		protected override object InternalGetDefaultTag()
		{
			return s_defFont;
		}
		protected override string InternalGetCaption(EditedFeature ef)
		{
			switch (ef)
			{
				case EditedFeature.SymbolHeight:
					return MapbasedAnalysis_Resources.Schriftgroesse;
				case EditedFeature.FontList:
					return MapbasedAnalysis_Resources.Schriftart;
				default:
					return base.InternalGetCaption(ef);
			}
		}
		public bool IsSomethingTextualToDraw(DrawObjectAspects aspects)
		{
			// Only an exact shadow-only aspect value reports nothing textual; any other
			// combination returns true.
			if (aspects == DrawObjectAspects.DrawShadow)
			{
				return false;
			}
			return true;
		}
		#endregion
	}
}
