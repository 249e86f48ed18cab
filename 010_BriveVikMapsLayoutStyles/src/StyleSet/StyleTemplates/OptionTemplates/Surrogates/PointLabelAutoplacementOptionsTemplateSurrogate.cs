/*
 * Property-grid view of a point label autoplacement template. Each expression property reads the
 * template's expression text and writes through ModifyExpression. The anchor is offered either as
 * two raw enum expressions or as one combined AnchorStyles value: ShowAnchorUnfriendly and
 * ShowAnchorFriendly choose between them, and AnchorPointCombined splits and merges the two
 * expressions. ShowAllowCenter hides AllowCenterExpression unless conflict resolution is the
 * literal true.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;

using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Data.Common.Scripting;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;

using BriveVik.Common.Graphics.TypeEditors;
using BriveVik.Common.TypeConverter;

using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.TypeConverters;
using BriveVik.Maps.Layout.Styles.UI.CommonProperties;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.TypeEditors;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel;

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.OptionTemplates.Surrogates
{
    [DebuggerDisplay("Type={GetType()}")]
    [DefaultResourceClass(typeof(StyleTemplatesResource))]
    internal class PointLabelAutoplacementOptionsTemplateSurrogate : LabelPlacementOptionsBaseTemplateSurrogate
    {
        #region static constructor
        /// <summary>
        /// Runs once before the first use of the type and registers it with the property spec
        /// descriptor provider.
        /// </summary>
        static PointLabelAutoplacementOptionsTemplateSurrogate()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(PointLabelAutoplacementOptionsTemplateSurrogate));
        }
        #endregion static constructor

        #region constructor
        public PointLabelAutoplacementOptionsTemplateSurrogate(PointLabelAutoplacementOptionsTemplate pointLabelAutoplacementOptionsTemplate) :
            base(pointLabelAutoplacementOptionsTemplate) { }
        #endregion constructor

        /// <summary>
        /// Typed view of the template handed to the constructor and held by the base class.
        /// </summary>
        public PointLabelAutoplacementOptionsTemplate PointLabelAutoplacementOptionsTemplate
        {
            get { return (PointLabelAutoplacementOptionsTemplate)this.LabelPlacementOptionsBaseTemplate; }
        }


        #region AnchorPointUnfriendly

        /// <summary>
        /// True, so that the raw expressions are shown, when the inherited ShowFriendly flag is off
        /// or when either anchor expression is not a literal; only two literal anchors allow the
        /// combined editor.
        /// </summary>
        private bool ShowAnchorUnfriendly
        {
            get
            {
                if (!this.ShowFriendly)
                    return true;

                string result;
                if (!StyleTemplateExpressionConverter<string>.TryExpressionToLiteral(this.AnchorPointXExpression, out result))
                    return true;

                if (!StyleTemplateExpressionConverter<string>.TryExpressionToLiteral(this.AnchorPointYExpression, out result))
                    return true;

                return false;
			}
		}
		#endregion AnchorPointUnfriendly

		#region AnchorPointFriendly

		/// <summary>
		/// Exact complement of ShowAnchorUnfriendly, so exactly one of the two anchor views is
		/// offered at any time.
		/// </summary>
		private bool ShowAnchorFriendly => !ShowAnchorUnfriendly;
		#endregion AnchorPointFriendly

		#region AnchorPointX
		/// <summary>
		/// Hidden while the combined editor is shown; the converter treats the text as an
		/// AnchorStyles enum expression.
		/// </summary>
		[CategoryTextplatzierung]
        [LTPropertyRes("AnkerX", Order = 562, Condition = nameof(ShowAnchorUnfriendly))]
        [TypeConverter(typeof(StyleTemplateEnumExpressionConverter<BriveVik.Drawing.AnchorStyles>))]
        public string AnchorPointXExpression
        {
            get { return this.PointLabelAutoplacementOptionsTemplate.AnchorPointXExpressionObject.Expression; }
            set
            {
                ModifyExpression(this.PointLabelAutoplacementOptionsTemplate.AnchorPointXExpressionObject, value, "AnchorPointXExpression");
            }
        }
        #endregion AnchorPointX

        #region AnchorPointY
        [CategoryTextplatzierung]
        [LTPropertyRes("AnkerY", Order = 563, Condition = nameof(ShowAnchorUnfriendly))]
        [TypeConverter(typeof(StyleTemplateEnumExpressionConverter<AnchorStyles>))]
        public string AnchorPointYExpression
        {
            get { return this.PointLabelAutoplacementOptionsTemplate.AnchorPointYExpressionObject.Expression; }
            set
            {
                ModifyExpression(this.PointLabelAutoplacementOptionsTemplate.AnchorPointYExpressionObject, value, "AnchorPointYExpression");
            }
        }
        #endregion AnchorPointY

        #region AnchorPointFriendly
        [CategoryTextplatzierung]
        [PropertyAnchorStyle(Order = 562, Condition = nameof(ShowAnchorFriendly))]
        [Editor(typeof(AnchorStylesEditor), typeof(LTTypeEditor))]
        [TypeConverter(typeof(AnchorStylesTypeConverter))]
        public AnchorStyles AnchorPointCombined
        {
            get
            {
                string paxres;
                // The results of both parsing calls are not checked here; the property is shown
                // only under ShowAnchorFriendly, which requires both expressions to be literals.
                StyleTemplateExpressionConverter<string>.TryExpressionToLiteral(this.AnchorPointXExpression, out paxres);
                string payres;
                StyleTemplateExpressionConverter<string>.TryExpressionToLiteral(this.AnchorPointYExpression, out payres);

                var a = ScriptingEnumExpression<AnchorStyles>.FromStringConstant(paxres);
                var c = ScriptingEnumExpression<AnchorStyles>.FromStringConstant(payres);

                // The two parts are merged by bitwise OR, so X holding Above and Y holding Left
                // read back as Above | Left.
                return a | c;
            }
            set
            {
                // Above and Below go into the X expression and Left and Right into the Y
                // expression; any other flag, such as Top or Bottom, is dropped.
                var ax = value & (AnchorStyles.Above | AnchorStyles.Below);
                var ay = value & (AnchorStyles.Left | AnchorStyles.Right);
                var tex = ScriptingEnumExpression<AnchorStyles>.ToConstantExpression(ax);
                var tey = ScriptingEnumExpression<AnchorStyles>.ToConstantExpression(ay);
                // X is written before Y, each through its own setter and ModifyExpression, so the
                // change arrives as two separate expression updates.
                this.AnchorPointXExpression = tex;
                this.AnchorPointYExpression = tey;
            }
        }
        #endregion AnchorPointFriendly

        #region LabelDistanceX
        /// <summary>
        /// Both distance expressions use the line width expression converter and, unlike the anchor
        /// expressions, have no display condition.
        /// </summary>
        [CategoryTextplatzierung]
        [LTPropertyRes("AbstandX", Order = 564)]
        [TypeConverter(typeof(StyleTemplateLineWidthExpressionConverter))]
        public string LabelDistanceXExpression
        {
            get { return this.PointLabelAutoplacementOptionsTemplate.LabelDistanceXExpressionObject.Expression; }
            set
            {
                ModifyExpression(this.PointLabelAutoplacementOptionsTemplate.LabelDistanceXExpressionObject, value, "LabelDistanceXExpression");
            }
        }
        #endregion LabelDistanceX

        #region LabelDistanceY
        [CategoryTextplatzierung]
        [LTPropertyRes("AbstandY", Order = 565)]
        [TypeConverter(typeof(StyleTemplateLineWidthExpressionConverter))]
        public string LabelDistanceYExpression
        {
            get { return this.PointLabelAutoplacementOptionsTemplate.LabelDistanceYExpressionObject.Expression; }
            set
            {
                ModifyExpression(this.PointLabelAutoplacementOptionsTemplate.LabelDistanceYExpressionObject, value, "LabelDistanceYExpression");
            }
        }
        #endregion LabelDistanceY

        #region DoConflictResolutionExpression
        /// <summary>
        /// RefreshProperties.All makes the grid re-read all properties after a change, so
        /// ShowAllowCenter, and with it the AllowCenter row, is updated right away.
        /// </summary>
        [CategoryTextplatzierung]
        [LTPropertyRes("LabelPlacementConflictResolution", Order = 800)]
        [TypeConverter(typeof(StyleTemplateBoolDefaultExpressionConverter))]
        [RefreshProperties(RefreshProperties.All)]
        public string DoConflictResolutionExpression
        {
            get
            {
                return this.PointLabelAutoplacementOptionsTemplate.DoConflictResolutionExpressionObject.Expression;
            }

            set
            {
                ModifyExpression(this.PointLabelAutoplacementOptionsTemplate.DoConflictResolutionExpressionObject, value, "DoConflictResolutionExpression");
            }
        }
        #endregion DoConflictResolutionExpression

        #region ShowAllowCenter

        public bool ShowAllowCenter
        {
            get
            {
                bool rslt;
                // A non-literal or false conflict resolution expression hides AllowCenter; only a
                // literal true shows it.
                if (!StyleTemplateExpressionConverter<bool>.TryExpressionToLiteral(DoConflictResolutionExpression, out rslt))
                    return false;

                return rslt;
            }
        }

        #endregion ShowAllowCenter

        #region AllowCenterExpression
        /// <summary>
        /// Shown only while ShowAllowCenter is true; its expression stays in the template even
        /// while it is hidden.
        /// </summary>
        [CategoryTextplatzierung]
        [LTPropertyRes("AllowCenter", Order = 801, Condition = nameof(ShowAllowCenter))]
        [TypeConverter(typeof(StyleTemplateBoolDefaultExpressionConverter))]
        public string AllowCenterExpression
        {
            get
            {
                return this.PointLabelAutoplacementOptionsTemplate.AllowCenterExpressionObject.Expression;
            }
            set
            {
                ModifyExpression(this.PointLabelAutoplacementOptionsTemplate.AllowCenterExpressionObject, value, "AllowCenterExpression");
            }
        }
        #endregion AllowCenterExpression
    }
}
