/*
 * Ranks windowless components as candidate layers for a data source. Setting DataSource collects
 * the layer keys that the document's row-state register lists for that exact source. GetScore then
 * adds fixed bonuses, so a selected component on the active page whose key is registered scores
 * 1000 + 500 + 20 = 1520.
 */
using System;
using System.Collections.Generic;
using BriveVik.Common.Logging;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.DataManager;
using BriveVik.WindowlessComponents;

namespace BriveVik.Easymap.App.Analysen.Internal
{
    class LayerPreselection
    {
        private object m_dataSource;
        private List<string> preferredKeys = new List<string>();

        public LayerPreselection(EMDocument doc, object dataSource)
        {
            Document = doc;
            DataSource = dataSource;
        }

        public EMDocument Document { get; set; }

        public object DataSource
        {
            get { return m_dataSource; }
            // Document must be set before DataSource, as the constructor does. The key list
            // reflects the register only as it was at the moment of this assignment.
            set
            {
                if (Document == null)
                    throw new System.InvalidOperationException("Document muss zuerst gesetzt werden.");

                m_dataSource = value;
                preferredKeys.Clear();
                if (m_dataSource != null)
                {
                    foreach (RowStateManager.RegistrationEntry reg in Document.RowStateManager.Register)
                    {
                        // Compares references, so an equal but distinct data source object is not
                        // matched.
                        if ((object)reg.DataSource == m_dataSource)
                            preferredKeys.Add(reg.LayerKey);
                    }
                }
            }
        }

        public int GetScore(WindowlessComponent wc)
        {
            if (Document == null)
                return 0;
            // A null component gets int.MinValue, which is below any real score, since scores are
            // never negative.
            if (wc == null)
                return int.MinValue;
            int ret = 0;
            // wenn auf der aktuellen Seite vorhanden, dann besser wählbar...
            if (wc.Control == Document.Form.ActivePage.MapContainer)
                ret += 1000;
            //erhalten Layer die die entsprechende Datenkolonne enthalten den maximalen Bonus.
            if (preferredKeys.Contains(wc.Key()))
                ret += 500;
            // ganz unten im Stapel...
            if ((wc.Control != null) && (wc.Parent == wc.Control.SelectionTarget))
                ret += 10;
            if (wc.Selected)
                ret += 20;
            return ret;
        }
    }
}
