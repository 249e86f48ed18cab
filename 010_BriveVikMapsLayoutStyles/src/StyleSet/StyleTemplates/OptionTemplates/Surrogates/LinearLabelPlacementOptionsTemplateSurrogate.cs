/*
 * Property-grid view of a linear label placement template. Each string property reads the
 * expression text of one expression object on the template and writes through ModifyExpression
 * with the property name. The plain numeric and enum properties raise the changing event, assign,
 * and then raise the changed event. PerpendicularOffsetExpression and PerpendicularOffsetFriendly
 * edit the same value, one as a raw expression and one as an above/below choice, and the
 * conditions HideFriendly and ShowFriendly decide which of the two is shown.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;

using BriveVik.Common.PropertyGrid;
using BriveVik.Data.Common.Scripting;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;

using BriveVik.Maps.Layout.LabelPlacement;
using BriveVik.Maps.Layout.LabelPlacement.ComponentModel;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.TypeConverters;
using BriveVik.Maps.Layout.Styles.UI;
using BriveVik.Maps.Layout.Styles.UI.CommonProperties;

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.OptionTemplates.Surrogates
{
    [DebuggerDisplay("Type={GetType()}")]
    [DefaultResourceClass(typeof(StyleTemplatesResource))]
    internal class LinearLabelPlacementOptionsTemplateSurrogate : LabelPlacementOptionsBaseTemplateSurrogate
    {
        /// <summary>
        /// Runs once, before the first instance is created or a static member is used.
        /// </summary>
        static LinearLabelPlacementOptionsTemplateSurrogate()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(LinearLabelPlacementOptionsTemplateSurrogate));
        }

        public LinearLabelPlacementOptionsTemplateSurrogate(LinearLabelPlacementOptionsTemplate pointLabelAutoplacementOptionsTemplate) :
            base(pointLabelAutoplacementOptionsTemplate) 
        { }

        /// <summary>
        /// Typed view of the template passed to the constructor and held by the base class.
        /// </summary>
        public LinearLabelPlacementOptionsTemplate LinearLabelPlacementOptionsTemplate
        {
            get { return (LinearLabelPlacementOptionsTemplate)this.LabelPlacementOptionsBaseTemplate; }
        }

		#region DisplacementX
        /// <summary>
        /// The displacement, anchor point, gap and initial gap expressions carry no attributes in
        /// this class; they follow the same read and ModifyExpression pattern.
        /// </summary>
        public string DisplacementXExpression
        {
            get { return this.LinearLabelPlacementOptionsTemplate.DisplacementXExpressionObject.Expression; }
            set
            {
                // The name passed here matches the property name; if one is renamed without the
                // other, ModifyExpression receives a wrong name.
                ModifyExpression(this.LinearLabelPlacementOptionsTemplate.DisplacementXExpressionObject, value, "DisplacementXExpression");
            }
        }
		#endregion DisplacementX

		#region DisplacementY
        public string DisplacementYExpression
        {
            get { return this.LinearLabelPlacementOptionsTemplate.DisplacementYExpressionObject.Expression; }
            set
            {
                ModifyExpression(this.LinearLabelPlacementOptionsTemplate.DisplacementYExpressionObject, value, "DisplacementYExpression");
            }
        }
		#endregion DisplacementY

		#region AnchorPointX
        public string AnchorPointXExpression
        {
            get { return this.LinearLabelPlacementOptionsTemplate.AnchorPointXExpressionObject.Expression; }
            set
            {
                ModifyExpression(this.LinearLabelPlacementOptionsTemplate.AnchorPointXExpressionObject, value, "AnchorPointXExpression");
            }
        }
		#endregion AnchorPointX

		#region AnchorPointY
        public string AnchorPointYExpression
        {
            get { return this.LinearLabelPlacementOptionsTemplate.AnchorPointYExpressionObject.Expression; }
            set
            {
                ModifyExpression(this.LinearLabelPlacementOptionsTemplate.AnchorPointYExpressionObject, value, "AnchorPointYExpression");
            }
        }
		#endregion AnchorPointY

		#region PerpendicularOffset
		/// <summary>
		/// Shown as a raw expression only under HideFriendly; the converter and editor treat it as
		/// a double expression.
		/// </summary>
		[CategoryTextplatzierung]
        [PropertyAnchorStyle(Condition = "HideFriendly")]
        [TypeConverter(typeof(StyleTemplateExpressionConverter<double>))]
        [Editor(typeof(StyleTemplates.ComponentModel.TypeEditors.StyleTemplateExpressionEditor), typeof(LTTypeEditor))]
        public string PerpendicularOffsetExpression
        {
            get { return this.LinearLabelPlacementOptionsTemplate.PerpendicularOffsetExpressionObject.Expression; }
            set
            {
                ModifyExpression(this.LinearLabelPlacementOptionsTemplate.PerpendicularOffsetExpressionObject, value, "PerpendicularOffsetExpression");
            }
        }
		#endregion PerpendicularOffset
		#region PerpendicularOffsetFriendly

        /// <summary>
        /// Shown only under ShowFriendly and limited to vertical anchor styles, because the offset
        /// is a single signed distance from the line.
        /// </summary>
        [CategoryTextplatzierung]
        [PropertyAnchorStyle(Condition = "ShowFriendly")]
        [TypeConverter(typeof(StyleTemplates.ComponentModel.TypeConverters.AnchorStylesVerticalOnlyTypeConverter))]
        [Editor(typeof(StyleTemplates.ComponentModel.TypeEditors.AnchorStylesVerticalOnlyEditor), typeof(LTTypeEditor))]
        public AnchorStyles PerpendicularOffsetFriendly
        {
            get
            {
                double o;
                // A non-literal offset cannot be mapped to a direction; it reads as None and
                // leaves PerpendicularOffsetInitialAmount untouched.
                if (!StyleTemplateExpressionConverter<double>.TryExpressionToLiteral(this.PerpendicularOffsetExpression, out o))
                    return AnchorStyles.None;

                // Reading this property changes PerpendicularOffsetInitialAmount as a side effect.
                // The first read with a zero amount records the absolute offset, and a zero
                // offset falls back to 5.
                if (LinearLabelPlacementOptionsTemplate.PerpendicularOffsetInitialAmount == 0)
                    LinearLabelPlacementOptionsTemplate.PerpendicularOffsetInitialAmount = Math.Abs(o);
                if (LinearLabelPlacementOptionsTemplate.PerpendicularOffsetInitialAmount == 0)
                    LinearLabelPlacementOptionsTemplate.PerpendicularOffsetInitialAmount = 5;

                // The 0.01 band treats tiny offsets as none. With an expression of -3 and an
                // initial amount of 0, the amount becomes 3 and the result is Below; 0.005 gives
                // None, and 2 gives Above.
                if (o > 0.01)
                    return AnchorStyles.Above;
                else if (o < -0.01)
                    return AnchorStyles.Below;
				else
                    return AnchorStyles.None;
            }
            set
            {
                // o is the stored amount, positive above the line (Above or Top), negative below
                // it (Below or Bottom) and 0 for None; the expression is built from o.
                var sign = (value & (AnchorStyles.Above | AnchorStyles.Top)) != 0 ? 1 : (value & (AnchorStyles.Below | AnchorStyles.Bottom)) != 0 ? -1 : 0;
                // Above or Top is checked first, so a value that carries both an upper and a lower
                // flag becomes positive. For example, amount 3 with Below gives o = -3 and the
                // literal expression -3. If the getter never ran and the amount is still 0, every
                // choice writes 0.
                var o = sign * LinearLabelPlacementOptionsTemplate.PerpendicularOffsetInitialAmount;
                // Writing through PerpendicularOffsetExpression sends the change through
                // ModifyExpression, the same way as the raw property.
                this.PerpendicularOffsetExpression = ScriptingExpressionExtensions.LiteralToExpression<double>(o);
            }
		}
		#endregion PerpendicularOffsetFriendly

		#region Gap
		public string GapExpression
        {
            get { return this.LinearLabelPlacementOptionsTemplate.GapExpressionObject.Expression; }
            set
            {
                ModifyExpression(this.LinearLabelPlacementOptionsTemplate.GapExpressionObject, value, "GapExpression");
            }
        }
		#endregion Gap

		#region InitialGap
		public string InitialGapExpression
        {
            get { return this.LinearLabelPlacementOptionsTemplate.InitialGapExpressionObject.Expression; }
            set
            {
                ModifyExpression(this.LinearLabelPlacementOptionsTemplate.InitialGapExpressionObject, value, "InitialGapExpression");
            }
        }
		#endregion InitialGap

		#region AutoPlacementLocation
		[CategoryDarstellung]
        [LTPropertyRes("Achse", Order = 562)]
        [TypeConverter(typeof(AutoPlacementLocationsTypeConverter))]
        [Editor(typeof(AutoPlacementLocationsTypeEditor), typeof(LTTypeEditor))]
        public AutoPlacementLocations AutoPlacementLocation
        {
            get
            {
                return this.LinearLabelPlacementOptionsTemplate.AutoPlacementLocation;
            }
            set
            {
                // The changing event is raised before the assignment, so its handlers can still
                // read the old value; the changed event follows it.
                RaisePropertyChangingEvent(nameof(AutoPlacementLocation));
                this.LinearLabelPlacementOptionsTemplate.AutoPlacementLocation = value;
                RaisePropertyChangedEvent(nameof(AutoPlacementLocation));
            }
        }
		#endregion AutoPlacementLocation

		#region Repeat
		/// <summary>
		/// Shown as a distance through DistanceConverter but stored as a plain float, not as an
		/// expression.
		/// </summary>
		[CategoryTextplatzierung]
        [LTPropertyRes("Repeat", Order = 801)]
        [TypeConverter(typeof(DistanceConverter))]
        public float Repeat
        {
            get
            {
                return this.LinearLabelPlacementOptionsTemplate.Repeat;
            }
            set
            {
                RaisePropertyChangingEvent(nameof(Repeat));
                this.LinearLabelPlacementOptionsTemplate.Repeat = value;
                RaisePropertyChangedEvent(nameof(Repeat));
            }
        }
      
		#endregion Repeat

		#region MinimumFeatureLength
		/// <summary>
		/// Listed under visibility rather than placement; like Repeat, it is a plain float shown
		/// through DistanceConverter.
		/// </summary>
		[CategoryVisibility]
        [LTPropertyRes("MinimumFeatureLength", Order = 125)]
        [TypeConverter(typeof(DistanceConverter))]
        public float MinimumFeatureLength
        {
            get
            {
                return this.LinearLabelPlacementOptionsTemplate.MinimumFeatureLength;
            }
            set
            {
                RaisePropertyChangingEvent(nameof(MinimumFeatureLength));
                this.LinearLabelPlacementOptionsTemplate.MinimumFeatureLength = value;
                RaisePropertyChangedEvent(nameof(MinimumFeatureLength));
            }
        }
        #endregion MinimumFeatureLength
    }
}
