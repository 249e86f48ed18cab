using System;
using System.Runtime.InteropServices;

namespace BriveVik.OGRWrapper
{

    internal partial class FeatureInfosNativeStateHandle : SafeHandle
    {
        /// <summary>
        /// Returns the raw state pointer and throws once the handle is zero. The pointer is only
        /// usable while this handle has not been released.
        /// </summary>
        public unsafe FeatureInfosNativeState* ToNativeStatePointer()
        {
            if (IsInvalid)
            {
                throw new ObjectDisposedException("Native State");
            }

            void* pState = handle.ToPointer();
            GC.KeepAlive(this);
            return (FeatureInfosNativeState*)pState;
        }

        /// <summary>
        /// Only IntPtr.Zero counts as invalid; any other value, including -1, is treated as a live
        /// state.
        /// </summary>
        public override bool IsInvalid
        {
            get
            {
                bool bInvalid = handle == IntPtr.Zero;
                GC.KeepAlive(this);
                return bInvalid;
            }
        }
    }


    /// <summary>
    /// A Feature class is instantiated by the associated shapefile. 
    /// It is disposable and may contain both one or several geometry objects and attributes.
    /// The single geometry objects within the feature differ in type such as line or polygone.
    /// The feature class used to extend ogr, by adding or reading binary information like
    /// supplementary polygons (offset) or TIN-entries that belong to this feature.
    /// This class is no longer cloneable, but fully operational. To ensure that, create the class
    /// using the GetFeature-Method of the shapefile-class.
    /// </summary>
	public partial class FeatureInfos : IDisposable
	{

		#region private fields

		private FeatureID m_featureID;

		private Layer m_shapeFile;

		#endregion

		#region IDisposable Member
        FeatureInfosNativeStateHandle m_pNativeState;

        /// <summary>
        /// The native handle is disposed first, and then all three references are cleared. A second
        /// call therefore finds null and does nothing.
        /// </summary>
        private void ReleaseNativeState()
        {
            FeatureInfosNativeStateHandle pNativeState = m_pNativeState;
            if (pNativeState != null)
            {
                ((IDisposable)pNativeState).Dispose();
            }

            m_pNativeState = null;
            m_shapeFile = null;
            m_featureID = null;
        }
        /// <summary>
        /// Native state is freed only on the explicit path. With disposing false, nothing is
        /// released here, and the SafeHandle's own finalization releases the state.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                ReleaseNativeState();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
		#endregion
	}

    /// <summary>
    /// Plain public fields with no validation. Featurecount is an Int32, so larger counts cannot be
    /// held here.
    /// </summary>
    public class LayerMetaInfos
    {
        public String Layername;
        public String LayernameAsci;
        public FeatureType Layertype;
        public Int32 Featurecount;
    }

}
