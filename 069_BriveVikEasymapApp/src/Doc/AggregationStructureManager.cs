/*
 * Holds a document's geographic structures in its Items container and passes on their change
 * notifications. The constructor hooks ItemAdded and ItemRemoved, which attach or detach
 * cmpAst_Changed on a structure and give it the owning document. As a result, a listener on
 * SomeItemChanged hears about changes to any held structure. Strukturen and Punktstrukturen filter
 * Items by type each time they are enumerated. ReadXml loads through the base container and then
 * assigns the document to the loaded items again. Dispose also disposes objects that aggregation
 * structures reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Hierarchy;
using BriveVik.Common.Logging;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Easymap.App.Document;
using BriveVik.Easymap.App.Factories;
using BriveVik.Easymap.Controls;
using BriveVik.Maps.Aggregation;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.Physical.PointStructures;
using BriveVik.Maps.Providers;
using System.Collections.Concurrent;

namespace BriveVik.Easymap.App.Doc
{
    [HideNode()]
    public class AggregationStructureManager : BriveVik.Common.ComponentModel.LTContainer
    {
        /// <summary>
        /// The owning document, given to each structure that implements IEMDocumentProperty when it
        /// is added and after ReadXml.
        /// </summary>
        EMDocument doc;

        public AggregationStructureManager(EMDocument Doc)
        {
            doc = Doc;
            // These handlers keep the Changed subscriptions in step with what Items holds, so
            // SomeItemChanged relays changes only from held structures.
            Items.ItemAdded += new ItemAddedEventHandler(Items_ItemAdded);
            Items.ItemRemoved += new ItemRemovedEventHandler(Items_ItemRemoved);
        }

        public override void Dispose()
        {
            // Remove all handlers
            this.SomeItemChanged = null;
            // SomeItemChanged is cleared first, so no listener is called during teardown. The
            // extra disposables are copied into an array before base.Dispose runs, so Items is
            // enumerated first. Distinct drops an object reached twice, such as one store shared
            // by two structures, so it is disposed only once.
            var addDisp = AdditionalDisposableObjects.Distinct().ToArray();
            
            base.Dispose();

            // dispose additional objects that will not be disposed through Items
            foreach (IDisposable disp in addDisp)
            {
                disp.Dispose();
            }
        }
        
        /// <summary>
        /// Lazily yields the AggregationStructure entries of Items in container order and skips
        /// other item types; each enumeration reads Items again.
        /// </summary>
        public IEnumerable<AggregationStructure> Strukturen
        {
            get
            {
                foreach (ILTComponent structure in Items)
                {
                    if (structure is AggregationStructure)
                    {
                        yield return (AggregationStructure)structure;
                    }
                }
            }
        }

        /// <summary>
        /// Same filter as Strukturen, but for point structures.
        /// </summary>
        public IEnumerable<PointStructureBase> Punktstrukturen
        {
            get
            {
                foreach (ILTComponent structure in Items)
                {
                    if (structure is PointStructureBase)
                    {
                        yield return (PointStructureBase)structure;
                    }
                }
            }
        }

        private void Items_ItemAdded(object sender, ItemAddedEventArgs e)
        {
            // Nothing happens unless sender is a geographic structure. A component gets the
            // Changed relay, and a document-aware one is bound to doc.
            IGeographicStructure ast = sender as IGeographicStructure;
            if (ast == null)
            {
                return;
            }
            if (ast is ILTComponent)
            {
                ((ILTComponent)ast).Changed += cmpAst_Changed;
            }
            if (ast is IEMDocumentProperty)
            {
                ((IEMDocumentProperty)ast).Document = doc;
            }
        }

        private void Items_ItemRemoved(object sender, ItemRemovedEventArgs e)
        {
            // Mirrors Items_ItemAdded by detaching the relay; the document reference set earlier
            // is left in place.
            IGeographicStructure ast = sender as IGeographicStructure;
            if (ast == null)
            {
                return;
            }
            if (ast is ILTComponent)
            {
                ((ILTComponent)ast).Changed -= cmpAst_Changed;
            }
        }

        /// <summary>
        /// Raised with the original sender and arguments whenever a held structure raises Changed.
        /// </summary>
        public event LTComponentChangedEventHandler SomeItemChanged;
        private void cmpAst_Changed(object sender, LTComponentChangedEventArgs e)
        {
            if (SomeItemChanged != null)
            {
                SomeItemChanged(sender, e);
            }
        }

        /// <summary>
        /// For each AggregationStructure in Items, yields its Reference and its
        /// DistrictPropertyStore when they implement IDisposable; Dispose disposes these separately
        /// from the items.
        /// </summary>
        IEnumerable<IDisposable> AdditionalDisposableObjects
        {
            get
            {
                foreach (var item in this.Items)
                {
                    if (item is AggregationStructure asmPoly)
                    {
                        if (asmPoly.Reference is IDisposable disp)
                            yield return disp;

                        if (asmPoly.DistrictPropertyStore is IDisposable disp2)
                            yield return disp2;
                    }
                }
            }
        }


        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper xmlW = new LTXmlWriterHelper(writer);
            // Writes only the base container's content through the helper's base-class wrapper;
            // the manager adds no XML of its own.
            xmlW.WriteBaseClass(new XmlWriterDelegate(base.WriteXml));
        }

        public override XmlSchema GetSchema()
        {
            // No schema is supplied.
            return null;
        }

        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper xmlR = new LTXmlReaderHelper(reader);

            // Reports the load step through XmlStatus before the structures are read.
            XmlStatus.SetStatus(reader, Easymap.App.Document.Document_Resources.LeseAnalysen);

            xmlR.ReadElements(new XmlReaderDelegate(base.ReadXml));
            // After loading, every item that takes a document is bound to doc, whatever the base
            // read did.
            foreach (object astObj in Items)
            {
                if (astObj is IEMDocumentProperty)
                {
                    ((IEMDocumentProperty)astObj).Document = doc;
                }
            }
        }
    }
}
