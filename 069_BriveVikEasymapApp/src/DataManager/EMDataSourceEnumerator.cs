/*
 * Lazily lists the components of a document that can serve as data sources, in a fixed order:
 * standalone data sources, then sources obtained from views, then aggregation-structural data
 * sources, then IListSource items from the node and aggregation-structure managers, and finally
 * standalone analyses. Every candidate after the first group passes through
 * DocumentHelper.GetValidDataSource and is skipped when that returns null. The first group is
 * filtered with IsValidDataSource and yielded unchanged. Dispose drops the document reference,
 * after which enumeration yields nothing.
 */
using System.Collections;
using System.ComponentModel;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.Doc;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Indexing;
using BriveVik.Data.Common.Views;
using BriveVik.Maps.Analysis;
using System.Collections.Generic;
using System;
using LM = BriveVik.Maps.Aggregation.AggregateData;


namespace BriveVik.Easymap.App.DataManager {
    class EMDataSourceEnumerator : IEnumerable<ILTComponent>, IDisposable {

        private EMDocument Document { get; set; }

        internal EMDataSourceEnumerator(EMDocument doc) {
            Document = doc;
        }

        /// <summary>
        /// As an iterator, this body does not run until the first MoveNext. The checks therefore
        /// see the document's state at enumeration time, and each GetEnumerator call reads the
        /// managers again.
        /// </summary>
        protected virtual IEnumerator<ILTComponent> InternalEnumerator() {

            #region parameter check

            // Missing data sources or views end the sequence before anything is yielded. This
            // check is also what makes enumeration empty after Dispose.
            if (Document?.DataManager?.DataSources == null) {
                yield break;
            }

            if (Document?.ViewManager?.Views == null) {
                yield break;
            }

            #endregion parameter check

            // Aggregierte Datenquellen nicht ummittelbar vor den Views, damit bei der Auswahl der Quelle die eigenständigen Quellen vor den Views angezeigt
            //  werden.

            // Datenquellen
            foreach (DataSourceBase source in Document.DataManager.DataSources) {
                // Aggregation-structural sources are held back here and are yielded by the third
                // loop, after the view-derived sources.
                if (!(source is LM.IAggregationStructuralDataSource) && DocumentHelper.IsValidDataSource(source))
                    yield return source;
            }

            // Views
            foreach (IView view in Document.ViewManager.Views) {
                ILTComponent ltc = DocumentHelper.GetValidDataSource(view);
                if (ltc != null) {
                    yield return ltc;
                }
            }


            foreach (DataSourceBase source in Document.DataManager.DataSources) {
                if (source is LM.IAggregationStructuralDataSource) {
                    ILTComponent ltc = DocumentHelper.GetValidDataSource(source);
                    if (ltc != null) {
                        yield return ltc;
                    }
                }
            }


            // Node manager items that FindByType matches as IListSource come after all document
            // data sources and views.
            var m_FeatureLayerIListSource = Document.NodeManager.Items.FindByType(typeof(IListSource));
            if (m_FeatureLayerIListSource != null) {
                foreach (var v in m_FeatureLayerIListSource) {
                    ILTComponent ltc = DocumentHelper.GetValidDataSource(v);
                    if (ltc != null) {
                        yield return ltc;
                    }
                }
            }

            var aggregationStructures = Document.AggregationStructureManager.Items.FindByType(typeof(IListSource));
            if (aggregationStructures != null) {
                foreach (var v in aggregationStructures) {
                    ILTComponent ltc = DocumentHelper.GetValidDataSource(v);
                    if (ltc != null) {
                        yield return ltc;
                    }
                }
            }

            // Analyses are the last group, and only those without an AnalyseLayer are passed on.
            var analysisLayers = Document.AnalysisManager.Items.FindByType(typeof(BriveVik.Maps.Analysis.Analysis));
            if (analysisLayers != null) {
                foreach (BriveVik.Maps.Analysis.Analysis v in analysisLayers) {
                    if (v.AnalyseLayer == null) {//nur eigenständige Analysen adden
                        ILTComponent ltc = DocumentHelper.GetValidDataSource(v);
                        if (ltc != null) {
                            yield return ltc;
                        }
                    }
                }
            }
        }

        #region IEnumerable

        public IEnumerator<ILTComponent> GetEnumerator() {
            return InternalEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }

        #endregion IEnumerable



        #region IDisposable

        public virtual void Dispose() {
            Document = null;
        }

        #endregion
    }
}
