/*
 * Exposes to COM the scale factor of a windowless component. LayoutMetricHelper.GetCmPerCoord
 * recomputes it from the component's inner Component on every read, and nothing is cached.
 */
using System.Runtime.InteropServices;

using Easymap.AddIn.COM;
using BriveVik.WindowlessComponents;

namespace Easymap.AddIn.Common.Graphics
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IMeasurement))]
    public class Measurement : BaseObject, IMeasurement
    {
        WindowlessComponent m_Component;
        internal Measurement(WindowlessComponent component)
        {
            m_Component = component;
        }

        #region IMeasurement Members

        public float ScaleFactor { get { return LayoutMetricHelper.GetCmPerCoord( m_Component.Component); } }
        #endregion
    }
}
