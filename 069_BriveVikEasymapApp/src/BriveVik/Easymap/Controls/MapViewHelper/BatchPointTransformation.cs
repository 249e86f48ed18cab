/*
 * Converts points into a windowless component's parent space while caching the last parent, its
 * inverse composite transform, and the last input and result point. This lets repeated calls with
 * the same parent and point skip recomputation. Each cache holds a single entry.
 */
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.WindowlessComponents;

namespace BriveVik.Easymap.Controls.MapViewHelper {
    internal class BatchPointTransformation {
        private WindowlessComponent m_wcParentLast;
        private Matrix              m_wcParentTransformLast;
        private Matrix              m_matPointToWcParentLast;
        private PointF m_PointToWcParentPointLast;
        private PointF m_ResultPointToWcParentPointLast;

        public Matrix GetOuterInverseCompositeTransform(WindowlessComponent wc) {
            // On a first call with no parent, both cached fields are null, so this branch returns
            // null. A cached matrix is reused as long as the same parent object is passed.
            if(wc.Parent == m_wcParentLast) {
                return m_wcParentTransformLast;
            }
            // A null parent after a non-null one returns null and leaves the cache unchanged.
            if(wc.Parent == null) {
                return null;
            }
            m_wcParentTransformLast = ((WindowlessComponent) wc.Parent).InverseCompositeTransform;
            m_wcParentLast          = wc.Parent;
            return m_wcParentTransformLast;
        }

        public PointF PointToWcParent(PointF fpt, WindowlessComponent wc) {
            Matrix matTransform;

            matTransform=GetOuterInverseCompositeTransform(wc);
            // The cached result is used only when both the matrix and the point match the previous
            // call.
            if((matTransform==m_matPointToWcParentLast)&&(fpt==m_PointToWcParentPointLast)) {
                return m_ResultPointToWcParentPointLast;
            }
            m_matPointToWcParentLast       = matTransform;
            m_PointToWcParentPointLast     = fpt;
            m_ResultPointToWcParentPointLast=fpt.TransformPoint(matTransform);
            return m_ResultPointToWcParentPointLast;
        }
    }
}
