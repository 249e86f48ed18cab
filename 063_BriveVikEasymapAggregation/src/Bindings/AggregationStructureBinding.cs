/*
 * Binds a data binder to one aggregation structure of the document by that structure's name. The
 * constructor stores the component's name in BindFrom, and the AggregationStructure property
 * resolves that name again on every read against the structures held by the document's aggregation
 * structure manager. A structure that has been removed or renamed therefore resolves to null
 * rather than to a stale object. WriteXml writes only what the base class persists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Aggregation;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.Physical.Data;
using BriveVik.Maps.Providers;
using BriveVik.Data.Common;
using BriveVik.Common.Controls;
using BriveVik.Geometry;

namespace BriveVik.Easymap.Aggregation.Bindings
{
	using Components = BriveVik.Maps.Aggregation.Components;

	public abstract class AggregationStructureBinding : BaseDataBinder
	{
		public IEnumerable<AggregationStructure> AggregationStructures
		{
			get
			{
				// Without a document there are no structures, so FindNamedStructure returns null
				// instead of failing.
				if (Document == null) return Enumerable.Empty<AggregationStructure>();
				return Document.GetAggregationStructureManager().Strukturen;
			}
		}

		public AggregationStructureBinding()
		{
		}

        public AggregationStructureBinding(EMDocument doc,Components.AggregationStructureComponent ast)
            :base(doc)
        {
        	// A null component leaves BindFrom at whatever the base constructor set.
        	if (ast!=null)
        	{
				BindFrom = ast.Name;
			}
        }

        public bool ResetPropertiesWhileUnbinding { get; set; }

        protected override void OnDocumentChanged()
        {
            base.OnDocumentChanged();
        }

        /// <summary>
        /// Linear scan that returns the first structure whose Name equals the given name exactly
        /// (string.Equals is ordinal and case-sensitive), or null when none matches. The typed
        /// foreach casts each structure to the component type.
        /// </summary>
        protected Components.AggregationStructureComponent FindNamedStructure(string name)
        {
            foreach (Components.AggregationStructureComponent el in AggregationStructures)
            {
                if (el.Name.Equals(name))
                {
                    return el;
                }
            }
            return null;
        }

        public virtual Components.AggregationStructureComponent AggregationStructure
        {
            get
            {
                // Looked up afresh from BindFrom on each read, so it always reflects the
                // document's current list.
                return FindNamedStructure(BindFrom);
            }
        }

        #region IXmlPersistable Members

        public override void WriteXml(XmlWriter writer)
        {
            var helper = new LTXmlWriterHelper(writer);

            // The helper writes only the base class content; this class adds no XML elements of
            // its own.
            helper.WriteBaseClass(base.WriteXml);
        }

        #endregion
	}
}
