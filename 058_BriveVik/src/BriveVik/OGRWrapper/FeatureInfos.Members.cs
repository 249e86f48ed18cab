using System;
using BriveVik.Drawing;
using BriveVik.OGRWrapper.Geometries;

namespace BriveVik.OGRWrapper
{
    using Geometry = BriveVik.OGRWrapper.Geometries.Geometry;

    partial class FeatureInfos
    {
        private RectangleF m_extent;
        private bool m_bExtentValid;
        private FeatureType? m_featureType;

        /// <summary>
        /// Übernimmt das von OGR gelieferte Feature (es gehört danach diesem Objekt).
        /// </summary>
        internal unsafe FeatureInfos(Layer shapeFile, OGRFeature* pFeature, RequiredFeatureInfos requiredFeatureInfos)
        {
            m_shapeFile = shapeFile;
            var pState = (FeatureInfosNativeState*)NativeMethods.New((ulong)sizeof(FeatureInfosNativeState));
            pState->pFeature = pFeature;
            m_pNativeState = new FeatureInfosNativeStateHandle((IntPtr)pState);
            m_featureID = shapeFile.GetFeatureID(pFeature);
        }

        /// <summary>
        /// Feature aus dem Zwischenspeicher der Ebene: FID und Ausdehnung sind bekannt, der Rest wird bei Bedarf gelesen.
        /// </summary>
        internal FeatureInfos(Layer shapeFile, FeatureID fid, RectangleF extent)
        {
            m_shapeFile = shapeFile;
            m_featureID = fid;
            m_extent = extent;
            m_bExtentValid = true;
        }

        /// <summary>
        /// Das native Feature; wird bei einem Eintrag aus dem Zwischenspeicher erst hier gelesen.
        /// </summary>
        private unsafe OGRFeature* GetFeature()
        {
            if (m_pNativeState == null)
            {
                if (m_shapeFile == null)
                    throw new ObjectDisposedException("FeatureInfos");
                FeatureInfos loaded = m_shapeFile.GetFeatureInfos(m_featureID, RequiredFeatureInfos.All);
                if (loaded == null)
                    return null;
                m_pNativeState = loaded.m_pNativeState;
                loaded.m_pNativeState = null;
            }
            return m_pNativeState.ToNativeStatePointer()->pFeature;
        }

        public FeatureID FID
        {
            get { return m_featureID; }
        }

        public Layer Layer
        {
            get { return m_shapeFile; }
        }

        /// <summary>
        /// Ausdehnung der Geometrie im Koordinatensystem der Ebene (nach Umprojektion).
        /// </summary>
        public RectangleF Extent
        {
            get
            {
                if (!m_bExtentValid)
                {
                    using (Geometry geometry = CreateGeometry())
                    {
                        m_extent = geometry != null ? geometry.GetBoundingBox() : RectangleF.Empty;
                    }
                    m_bExtentValid = true;
                }
                return m_extent;
            }
        }

        /// <summary>
        /// Geometrieart dieses Features.
        /// </summary>
        public unsafe FeatureType FeatureType
        {
            get
            {
                if (m_featureType == null)
                {
                    OGRFeature* pFeature = GetFeature();
                    IntPtr hGeom = pFeature == null ? IntPtr.Zero : NativeMethods.OGR_F_GetGeometryRef((IntPtr)pFeature);
                    m_featureType = hGeom == IntPtr.Zero ? FeatureType.Nongeometric : Layer.ToFeatureType(NativeMethods.OGR_G_GetGeometryType(hGeom));
                }
                return m_featureType.Value;
            }
        }

        /// <summary>
        /// Feldwert der Spalte <paramref name="column"/> (wie in Layer.GetColumnDefinition).
        /// </summary>
        public unsafe object GetData(uint column)
        {
            return m_shapeFile.GetFieldValue(GetFeature(), column);
        }

        public object GetData(int column)
        {
            if (column < 0)
                throw new ArgumentOutOfRangeException("column");
            return GetData((uint)column);
        }

        /// <summary>
        /// OGR-Stilzeichenkette des Features (oder null).
        /// </summary>
        public unsafe string Style
        {
            get
            {
                OGRFeature* pFeature = GetFeature();
                return pFeature == null ? null : NativeMethods.PtrToUtf8(NativeMethods.OGR_F_GetStyleString((IntPtr)pFeature));
            }
        }

        /// <summary>
        /// Der Stil des Features, zerlegt in seine Teile.
        /// </summary>
        public FeatureStyleProperties StyleProperties
        {
            get { return FeatureStyleProperties.FromStyleString(Style); }
        }

        /// <summary>
        /// Geometrie des Features im Koordinatensystem der Ebene (eine eigene Kopie), oder null.
        /// </summary>
        public unsafe Geometry CreateGeometry()
        {
            OGRFeature* pFeature = GetFeature();
            if (pFeature == null)
                return null;
            IntPtr hGeom = NativeMethods.OGR_F_GetGeometryRef((IntPtr)pFeature);
            if (hGeom == IntPtr.Zero)
                return null;
            IntPtr hClone = NativeMethods.OGR_G_Clone(hGeom);
            IntPtr hTransform = m_shapeFile.Transformation;
            if (hTransform != IntPtr.Zero)
                NativeMethods.OGR_G_Transform(hClone, hTransform);
            return Geometry.CreateOwned((OGRGeometry*)hClone);
        }
    }
}
