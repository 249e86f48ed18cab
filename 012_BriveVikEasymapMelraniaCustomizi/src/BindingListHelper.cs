/*
 * Swaps in a customized areatext data source for binding lists that come from a geographic layer
 * whose logical layer is a Melrania areatext layer, and passes every other list through unchanged.
 * AdaptingListSource wraps an IListSource, delegates to it, and runs its binding list through this
 * adaptation once, caching the result.
 */
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.Melrania.Customizing
{
    public static class BindingListHelper
    {
        public static IBindingList AdaptBindingList(IBindingList src) {
            // Replacement needs both checks to hold: the list is a GeographicLayerDataSource and
            // its logical layer is a MelraniaAreatextLayer.
            if (src is GeographicLayerDataSource) {
                GeographicLayerDataSource srcDataSource = (GeographicLayerDataSource)src;
                if (srcDataSource.LogicalLayer is BriveVik.Maps.Providers.MELRANIA.Layer.MelraniaAreatextLayer)
                    return new EMMelraniaAreatextDataSource(srcDataSource.GeographicLayer);
            }
            return src;
        }

        public static IListSource AdaptListSource(IListSource src) {
            return new AdaptingListSource(src);
        }
    }

    public class AdaptingListSource : IListSource
    {
        private IListSource m_src;
        private IBindingList m_CurrentList;

        public AdaptingListSource(IListSource src)
        {
            m_src = src;
        }

        #region IListSource Members

        public bool ContainsListCollection
        {
            get { return m_src.ContainsListCollection; }
        }

        public IList GetList()
        {
            // After the first adapted binding list is cached, later calls return that same
            // instance without querying the wrapped source again.
            if (m_CurrentList != null)
                return m_CurrentList;

            IList listResult = m_src.GetList();
            IBindingList blist = listResult as IBindingList;
            // Lists that are not binding lists are returned as is and not cached, so each call
            // fetches them anew.
            if (blist == null)
                return listResult;

            m_CurrentList = BindingListHelper.AdaptBindingList(blist);
            return m_CurrentList;
        }

        #endregion
    }
}
