/*
 * Presents a document's map views as Sheet wrappers in node order. MapViews filters the node
 * manager's items again on every access, so Count, the indexer and the finders see the current
 * nodes and each lookup walks from the start, and Wrap hands each view with the document to the
 * shared Creator.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using BriveVik.Common.ComponentModel;
using Easymap.AddIn.Common;

namespace Easymap.AddIn
{
    /// <summary>
    /// The sheets (map views) of a document, in the order of the document's nodes.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(COM.ISheetCollection))]
    public sealed class SheetCollection : BaseObject, COM.ISheetCollection, IEnumerable<Sheet>
    {
        private Document m_Document;

        internal SheetCollection(Document document)
        {
            m_Document = document;
        }

        private IEnumerable<BriveVik.Easymap.Controls.MapView> MapViews
        {
            get { return ((LTContainer)m_Document.EMDocument.NodeManager).Items.OfType<BriveVik.Easymap.Controls.MapView>(); }
        }

        private Sheet Wrap(BriveVik.Easymap.Controls.MapView mapView)
        {
            return (Sheet)Creator.Current.CreateWrapper(mapView, m_Document, true);
        }

        /// <summary>
        /// ElementAt throws ArgumentOutOfRangeException for an index outside 0 to Count - 1.
        /// </summary>
        public Sheet this[int index]
        {
            get { return Wrap(MapViews.ElementAt(index)); }
        }

        public int Count
        {
            get { return MapViews.Count(); }
        }

        /// <summary>
        /// Caption match uses string ==, so it is ordinal and case-sensitive; the first map view in
        /// node order wins.
        /// </summary>
        public Sheet FindByCaption(string caption)
        {
            return Wrap(MapViews.FirstOrDefault(m => m.Caption == caption));
        }

        public Sheet FindByName(string name)
        {
            return Wrap(MapViews.FirstOrDefault(m => m.Name == name));
        }

        public IEnumerator<Sheet> GetEnumerator()
        {
            // ToList takes a snapshot first, so sheets added or removed while iterating do not
            // disturb the loop.
            foreach (var mapView in MapViews.ToList())
                yield return Wrap(mapView);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public override void Dispose()
        {
            m_Document = null;
            base.Dispose();
        }
    }
}
