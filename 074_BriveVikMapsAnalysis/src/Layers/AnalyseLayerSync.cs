/*
 * Keeps the caption, deleted flag and visibility of an analysis and its map layer equal in both
 * directions. Each property setter moves the Changed subscription from the old object to the new
 * one and then runs an immediate full sync. A change on either side is copied to the other through
 * Sync. A shared m_bIgnoreEvents flag stops the Changed event raised by that copy from being
 * synced back again. Setting one side alone does nothing until the other side is also set.
 */
using System;
using BriveVik.Common.ComponentModel;
using BriveVik.WindowlessComponents;

namespace BriveVik.Maps.Analysis.Layers
{
    /// <summary>
    /// Synchronisiert Beschriftung, Löschstatus und Sichtbarkeit zwischen einer Analyse und ihrem Layer
    /// </summary>
    public class AnalyseLayerSync : IDisposable
    {
        #region Fields
        #endregion

        #region Properties
        /// <summary>
        /// Setting both properties to null goes through their setters, so both Changed
        /// subscriptions are removed and no sync runs afterwards.
        /// </summary>
        public void Dispose()
        {
            Analyse = null;
            AnalyseLayer = null;
        }

        /// <summary>
        /// The setter below must be used instead of writing this field directly, because it keeps
        /// the Changed subscription in step with the stored value.
        /// </summary>
        internal Analysis m_analyse;
        public Analysis Analyse
        {
            get
            {
                return m_analyse;
            }
            set
            {
                // Unsubscribing from the previous analysis first keeps a replaced analysis from
                // still writing into the layer.
                if (m_analyse != null) m_analyse.Changed-=new LTComponentChangedEventHandler(m_analyse_Changed);

                m_analyse = value;

                if (m_analyse != null)
                {
                    m_analyse.Changed += new LTComponentChangedEventHandler(m_analyse_Changed);
                    // The immediate sync with AllChanged makes the layer take over the new
                    // analysis's current values. If no layer is set yet, Sync returns without
                    // doing anything.
                    m_analyse_Changed(m_analyse, LTComponentChangedEventArgs.AllChanged);
                }
            }
        }

        void m_analyse_Changed(object sender, LTComponentChangedEventArgs args)
        {
            // While one direction is syncing, the Changed events that the destination raises for
            // the copied values arrive here and are dropped, so they do not bounce back.
            if(m_bIgnoreEvents)return;
            m_bIgnoreEvents=true;
            SyncToLayer(args.Category);
            m_bIgnoreEvents=false;
        }


        /// <summary>
        /// The setter below must be used instead of writing this field directly, because it keeps
        /// the Changed subscription in step with the stored value.
        /// </summary>
        internal WindowlessComponent m_analyseLayer;
        public WindowlessComponent AnalyseLayer
        {
            get
            {
                return m_analyseLayer;
            }
            set
            {
                if (m_analyseLayer != null) m_analyseLayer.Changed-=new LTComponentChangedEventHandler(m_analyseLayer_Changed);

                m_analyseLayer = value;

                if (m_analyseLayer != null)
                {
                    m_analyseLayer.Changed += new LTComponentChangedEventHandler(m_analyseLayer_Changed);
                    // The initial sync copies layer values to the analysis. When the layer is
                    // attached before any analysis, as AnalysisGeographicLayer does, this returns
                    // early because the analysis is still null.
                    m_analyseLayer_Changed(m_analyseLayer, LTComponentChangedEventArgs.AllChanged);
                }
            }
        }

        void m_analyseLayer_Changed(object sender, LTComponentChangedEventArgs args)
        {
            if(m_bIgnoreEvents)return;
            m_bIgnoreEvents=true;
            SyncToAnalyse(args.Category);
            m_bIgnoreEvents=false;
        }

        /// <summary>
        /// This flag is shared by both handlers. It is true only while one sync is running.
        /// </summary>
        bool m_bIgnoreEvents=false;
        #endregion

        #region Methods
        private void SyncToLayer(ChangeCategory cc)
        {
            Sync(cc, Analyse, AnalyseLayer);
        }

        private void SyncToAnalyse(ChangeCategory cc)
        {
            Sync(cc, AnalyseLayer, Analyse);
        }

        /// <summary>
        /// Copies src values onto dst and then forwards the external part of the change category.
        /// Each property is written only when it differs, so unchanged values raise no extra
        /// Changed events on dst.
        /// </summary>
        private void Sync(ChangeCategory cc, ILTComponent src, ILTComponent dst)
        {
            if(src == null || dst == null)return;
            
            if (dst.Caption != src.Caption)
            {
                dst.Caption = src.Caption;
            }
            if (dst.Deleted != src.Deleted)
            {
                dst.Deleted = src.Deleted;
            }
            // Visibility is copied only when both sides implement ILTHideable. Otherwise it is
            // left alone.
            if(src is ILTHideable && dst is ILTHideable && ((ILTHideable)dst).Visible != ((ILTHideable)src).Visible)
            {
                ((ILTHideable)dst).Visible = ((ILTHideable)src).Visible;
            }

            // Only the External bits of the incoming category are passed on. The rest of cc only
            // decides that a sync runs, not what is copied.
            ChangeCategory ccExternal= cc&ChangeCategory.External;
            if (ccExternal != 0)
            {
                LTComponent l=dst as LTComponent;
                // When dst is not an LTComponent, the external notification is not raised.
                if (l != null) l.RaiseChangedExternal(ccExternal);
            }

        }

		#endregion
    }
}
