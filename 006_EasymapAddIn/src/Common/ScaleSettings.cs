/*
 * Exposes the scale-dependent visibility settings and the signature-size weight of one windowless
 * component to COM clients. Every member goes through Component, which first checks that the
 * parent wrapper exists, is not disposed and still has an inner component, and throws
 * ObjectDisposedException otherwise. Reads and writes are routed to the component's visibility or
 * signature-scaling controller. For a compound layer, reads use its main child's controller, but
 * the helpers return no controller for writes, so every setter except ScaleRangeEnabled then
 * throws NotSupportedException. Getters return fixed defaults when no matching controller exists.
 */
using System;
using Easymap.AddIn.COM;
using System.Runtime.InteropServices;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Special.Skalierung;
using BriveVik.Easymap.Controls.WindowlessComponents;

namespace Easymap.AddIn.Common
{
    [ComVisible(true), ClassInterface(ClassInterfaceType.None), ComDefaultInterface(typeof(IScaleSettings))]
    public sealed class ScaleSettings : BaseObject, IScaleSettings
    {
        internal ScaleSettings(WindowlessComponent wc)
        {
            Parent = wc;
        }

        private WindowlessComponent Parent
        {
            get;
            set;
        }

        private BriveVik.WindowlessComponents.WindowlessComponent Component
        {
            get
            {
                // Verify runs on every access, so a disposed or emptied parent is reported before
                // Parent.Component is used.
                Verify();
                return Parent.Component;
            }
        }

        private void Verify()
        {
            if (Parent == null || Parent.Disposed || Parent.Component == null)
                throw new ObjectDisposedException(Parent == null ? "" : Parent.Caption);
        }

        /// <summary>
        /// Finds the controller that decides c's visibility; a null c gives null. A compound layer
        /// is not read directly: reads go to its MainChild, while writes get null, so callers must
        /// either handle the layer's children themselves or reject the write.
        /// </summary>
        private BriveVik.WindowlessComponents.ICustomVisibilityController GetVisibilityController(BriveVik.WindowlessComponents.WindowlessComponent c,
            bool write)
        {
            if (c == null)
                return null;

            var compLayer = c as BriveVik.WindowlessComponents.Special.Predefined.CompoundLayer;

            if (compLayer != null)
            {
                if (write)
                    return null;

                c = compLayer.MainChild;
            }

            var ret = c.CustomVisibilityController;

            return ret;
        }

        /// <summary>
        /// Works the same way as GetVisibilityController, but for the signature-scaling controller:
        /// reads on a compound layer use its MainChild, and writes get null.
        /// </summary>
        private BriveVik.WindowlessComponents.ICustomSignatureScalingController GetCustomSignatureScalingController(BriveVik.WindowlessComponents.WindowlessComponent c,
            bool write)
        {
            if (c == null)
                return null;

            var compLayer = c as BriveVik.WindowlessComponents.Special.Predefined.CompoundLayer;

            if (compLayer != null)
            {
                if (write)
                    return null;

                c = compLayer.MainChild;
            }

            return c.CustomSignatureScalingController;
        }

        #region IScaleSettings Members

        public bool ScaleRangeEnabled
        {
            get
            {
                var c = this.Component;

                // The range only applies inside a GeographicArea. Outside one, the getter reports
                // false and the setter throws InvalidOperationException.
                var spc = c.FindTypedParent<GeographicArea>();

                if (spc == null)
                    return false;


                var visC = GetVisibilityController(c, false);

                if (visC == null)
                    return false;

                return visC.Enabled;

            }
            set
            {
                var c = Component;

                var spc = c.FindTypedParent<GeographicArea>();

                if (spc == null)
                    throw new InvalidOperationException();

                var compLayer = c as BriveVik.WindowlessComponents.Special.Predefined.CompoundLayer;

                if (compLayer != null)
                {
                    // Sets the flag on each child whose controller is a DisplayRangeSettings.
                    // Children without one are skipped silently, whereas the single-component
                    // branch below throws.
                    foreach (BriveVik.WindowlessComponents.WindowlessComponent child in compLayer.Childs)
                    {
                        var drs = GetVisibilityController(child, true) as DisplayRangeSettings;

                        if (drs != null)
                        {
                            drs.Enabled = value;
                        }
                    }
                }
                else
                {
                    var drs = GetVisibilityController(c, true) as DisplayRangeSettings;

                    if (drs == null)
                        throw new NotSupportedException();

                    drs.Enabled = value;
                }

            }
        }

        public int ScaleRangeMin
        {
            get
            {
                var drs = GetVisibilityController(Component, false) as DisplayRangeSettings;

                // Without a DisplayRangeSettings, the minimum reads as 0 and the maximum as
                // int.MaxValue.
                if (drs == null)
                    return 0;

                return drs.ScaleDenominatorMin;
            }
            set
            {
                // A compound layer always gets null here, because of write mode, and so throws
                // NotSupportedException.
                var drs = GetVisibilityController(Component, true) as DisplayRangeSettings;

                if (drs == null)
                    throw new NotSupportedException();

                drs.ScaleDenominatorMin = value;
            }
        }

        public int ScaleRangeMax
        {
            get
            {
                var drs = GetVisibilityController(Component, false) as DisplayRangeSettings;

                if (drs == null)
                    return int.MaxValue;

                return drs.ScaleDenominatorMax;
            }
            set
            {
                var drs = GetVisibilityController(Component, true) as DisplayRangeSettings;

                if (drs == null)
                    throw new NotSupportedException();

                drs.ScaleDenominatorMax = value;
            }
        }

        public float SizeScalingWeight
        {
            get
            {
                // Returns 0 when the controller is missing or is not a DefaultScaleController.
                var drs = GetCustomSignatureScalingController(Component, false) as DefaultScaleController;

                if (drs == null)
                    return 0.0F;

                return drs.SignatureScaleAdaptionWeight;
            }
            set
            {
                var drs = GetCustomSignatureScalingController(Component, true) as DefaultScaleController;

                if (drs == null)
                    throw new NotSupportedException();

                drs.SignatureScaleAdaptionWeight = value;
            }
        }

        public double CurrentScale
        {
            get
            {
                // Unlike ScaleRangeEnabled, these three getters pass the GeographicArea lookup on
                // without checking it for null.
                return DefaultScaleVisibilityController.GetCurrentScale(Component.FindTypedParent<GeographicArea>());
            }
        }

        public double CurrentDisplayScale
        {
            get
            {
                return DefaultScaleVisibilityController.GetCurrentDisplayScale(Component.FindTypedParent<GeographicArea>());
            }
        }

        public double CurrentPhysicalScale
        {
            get
            {
                return DefaultScaleVisibilityController.GetCurrentMapScale(Component.FindTypedParent<GeographicArea>());
            }
        }

        #endregion
    }
}
