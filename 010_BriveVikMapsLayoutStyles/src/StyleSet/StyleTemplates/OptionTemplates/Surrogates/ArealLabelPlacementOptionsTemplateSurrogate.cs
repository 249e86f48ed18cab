/*
 * Presents an areal label-placement template in a property grid. The surrogate wraps the template
 * and forwards two of its properties, while attributes give category, resource key, display order,
 * converter and editor. The static constructor registers the surrogate type with
 * LtPropertySpecTypeDescriptionProvider when the type is first used.
 */
using System.ComponentModel;
using BriveVik.Common.PropertyGrid;
using BriveVik.Maps.Layout.LabelPlacement;
using BriveVik.Maps.Layout.LabelPlacement.ComponentModel;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.Internal;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.TypeConverters;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.TypeEditors;
using BriveVik.Maps.Layout.Styles.UI.CommonProperties;
using BriveVik.Drawing.Design;
using BriveVik.Common.TypeConverter;
using BriveVik.Data.Common.Scripting;

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.OptionTemplates.Surrogates
{
	[DefaultResourceClass(typeof(StyleTemplatesResource))]
	internal class ArealLabelPlacementOptionsTemplateSurrogate : LabelPlacementOptionsBaseTemplateSurrogate
	{
		static ArealLabelPlacementOptionsTemplateSurrogate()
		{
			LtPropertySpecTypeDescriptionProvider.Register(typeof(ArealLabelPlacementOptionsTemplateSurrogate));
		}

		public ArealLabelPlacementOptionsTemplateSurrogate(ArealLabelPlacementOptionsTemplate pointLabelAutoplacementOptionsTemplate)
			: base(pointLabelAutoplacementOptionsTemplate)
		{
		}

		/// <summary>
		/// The cast always holds. The base constructor stores the instance passed in, which the
		/// constructor here types as ArealLabelPlacementOptionsTemplate, and the base property has
		/// a private setter.
		/// </summary>
		public ArealLabelPlacementOptionsTemplate ArealLabelPlacementOptionsTemplate
		{
			get
			{
				return (ArealLabelPlacementOptionsTemplate)LabelPlacementOptionsBaseTemplate;
			}
		}

		[CategoryDarstellung]
		[LTPropertyRes("Achse", Order = 563)]
		[TypeConverterAttribute(typeof(ArealLabelRotationModesTypeConverter))]
		[EditorAttribute(typeof(ArealLabelRotationModesEditor), typeof(LTTypeEditor))]
		public ArealLabelRotationModes ArealLabelRotationMode
		{
			get
			{
				return ArealLabelPlacementOptionsTemplate.ArealLabelRotationMode;
			}
			// Writes straight through to the template, without the surrogate's own change events
			// or ModifyExpression.
			set
			{
				ArealLabelPlacementOptionsTemplate.ArealLabelRotationMode = value;
			}
		}

		/// <summary>
		/// Named by the Condition string on LabelPartialPolygons, so a rename must change both
		/// places. It hides that row whenever ShowFriendly is false.
		/// </summary>
		private bool ShowTeilpolygoneBeschriften
		{
			get
			{
				return ShowFriendly;
			}
		}

		[CategoryTextplatzierung]
		[LTPropertyRes("TeilpolygoneBeschriften", Order = 800, Condition = "ShowTeilpolygoneBeschriften")]
		[TypeConverterAttribute(typeof(BoolDefaultTypeConverter))]
		public bool LabelPartialPolygons
		{
			get
			{
				return ArealLabelPlacementOptionsTemplate.LabelPartialPolygons;
			}
			set
			{
				ArealLabelPlacementOptionsTemplate.LabelPartialPolygons = value;
			}
		}
	}
}
