using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using BriveVik.Common.Conversion;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Scripting;
using BriveVik.Maps.Layout.Styles.Scaling;
using BriveVik.Maps.Providers.SpecialSupports;

namespace BriveVik.Maps.Layout.Styles.StyleSet.Scripting
{
    /// <summary>
    /// Base of the scripting contexts that style expressions are evaluated in while rendering: it
    /// offers layer, scale, zoom level and the attributes of the current feature, and the field
    /// getters (GetValue, GetStringValue, GetIntValue, GetDoubleValue) that field tags compile to.
    /// </summary>
    public abstract class BaseRenderScriptingContext : BaseScriptingContext, IStyleGeneratorScriptingContext, IScriptingContextExpressionExecutor, IDynamicDataSource
    {
        /// <summary>
        /// Name of the layer being rendered.
        /// </summary>
        public abstract string Layer { get; }

        /// <summary>
        /// Current map scale (1:x given as 1/x).
        /// </summary>
        public abstract double Scale { get; }

        /// <summary>
        /// Zoom level of the Mercator tile pyramid that matches the scale; 0 when the scale is not
        /// positive.
        /// </summary>
        public virtual float ZoomLevel
        {
            get
            {
                var scale = Scale;
                if (scale <= 0)
                    return 0;
                return (float)MapScale.ScaleToMercatorTileZoomLevel(scale, 0d);
            }
        }

        /// <summary>
        /// Melrania-compatible width scaling of a size given in metres on the map (the legacy MELRANIA
        /// line widths): the width is taken in mm as drawn at the current scale, capped like
        /// <see cref="MelraniaCompatiblePenScaling.ScaleMelraniaLikeCore"/> (square root above 1 mm)
        /// and returned in metres again. Without a scale the value stays as it is.
        /// </summary>
        public double MelraniaScaledSize(double meter)
        {
            var scale = Scale;
            if (scale <= 0 || meter <= 0)
                return meter;
            double mm = meter * 1000d * scale;
            double mmScaled = MelraniaCompatiblePenScaling.ScaleMelraniaLikeCore((float)mm);
            return mmScaled / (1000d * scale);
        }

        /// <summary>
        /// Attributes of the current feature, keyed by field name.
        /// </summary>
        public abstract IReadOnlyDictionary<string, object> FeatureProperties { get; }

        /// <summary>
        /// Runs the compiled expression; the delegate takes the concrete context type.
        /// </summary>
        protected abstract T OnExecuteExpression<T>(Delegate lambdaExpressionDelegate);

        T IScriptingContextExpressionExecutor.ExecuteExpression<T>(Delegate lambdaExpressionDelegate)
        {
            return OnExecuteExpression<T>(lambdaExpressionDelegate);
        }

        #region Field access

        /// <summary>
        /// Looks the field up in the feature properties; null when there is no feature or no such field.
        /// </summary>
        protected virtual object InternalGetValue(string fieldName)
        {
            var props = FeatureProperties;
            if (props == null || fieldName == null)
                return null;
            if (props.TryGetValue(fieldName, out object value))
                return value;
            return null;
        }

        public object GetValue(string fieldName)
        {
            var value = InternalGetValue(fieldName);
            if (value == DBNull.Value)
                return null;
            return value;
        }

        public string GetStringValue(string fieldName)
        {
            var value = GetValue(fieldName);
            if (value == null)
                return null;
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public int GetIntValue(string fieldName)
        {
            var value = GetValue(fieldName);
            if (value == null)
                return 0;
            if (value is int i)
                return i;
            if (LTConvert.TryToDouble(value, CultureInfo.InvariantCulture, out double d))
                return (int)Math.Round(d);
            return 0;
        }

        public double GetDoubleValue(string fieldName)
        {
            var value = GetValue(fieldName);
            if (value == null)
                return 0d;
            if (value is double dbl)
                return dbl;
            if (LTConvert.TryToDouble(value, CultureInfo.InvariantCulture, out double d))
                return d;
            return 0d;
        }

        /// <summary>
        /// The column of the given name in the list the context works on; null when the context has none.
        /// </summary>
        public Column GetColumn(string columnName)
        {
            return InternalGetColumn(columnName);
        }

        protected virtual ITypedList InternalGetTypedList()
        {
            return null;
        }

        protected virtual Column InternalGetColumn(string columnName)
        {
            return null;
        }

        ITypedList IDynamicDataSource.TypedList
        {
            get { return InternalGetTypedList(); }
        }

        string IDynamicDataSource.GetFunctionNameForColumnValueType(Type dt)
        {
            return RenderScriptingContextExpressionHelper.GetFunctionName(RenderScriptingContextExpressionHelper.ToFieldType(dt));
        }

        #endregion

        #region IScriptingContext

        public event EventHandler<EventArgs> Invalidated;

        public void Invalidate()
        {
            Invalidated?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The context serves itself (and what it implements); anything else is not available.
        /// </summary>
        public virtual object GetService(Type serviceType)
        {
            if (serviceType != null && serviceType.IsInstanceOfType(this))
                return this;
            return null;
        }

        #endregion
    }
}
