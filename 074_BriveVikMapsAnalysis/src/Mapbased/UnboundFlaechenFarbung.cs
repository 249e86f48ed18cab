/*
 * Colors map areas with brushes stored per area in a list sorted by area key, without any data
 * binding. When attached to a layer it subscribes to the layer's area paint event and gives the
 * list one transparent entry per logical element; painting then finds each area's brush by binary
 * search. Saving writes a deduplicated brush pool plus runs of consecutive keys that share a
 * brush. Loading keeps those runs as raw strings and converts and applies them only after a layer
 * is assigned, because the key type comes from the layer's logical layer.
 */
namespace BriveVik.Maps.Analysis.Mapbased 
{
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Windows.Forms;
	using System.Xml;

	using BriveVik.Common.Xml;
	using BriveVik.Common.Serialization;
	using BriveVik.Common.Graphics;
	using BriveVik.Common.PropertyGrid;
	using BriveVik.Maps.Analysis.Mapbased.Editors;
	using BriveVik.Maps.Analysis.Common;
    using BriveVik.Maps.Providers;
	using BriveVik.Maps.Analysis.Common.Editors;
	using BriveVik.Common.ComponentModel;
	using BriveVik.Maps.Analysis.Properties;
	using System.Collections.Generic;
    using BriveVik.Common;
    using BriveVik.WindowlessComponents.Special.Predefined;
    using BriveVik.Maps.Analysis.Bindings;

	public class UnboundFlaechenfarbung : Flaechenfaerbung, IIconProvider
	{
		/// <summary>
		/// Logical layer cached in OnLayerChanged; while it is null, GetAreaName returns "" and
		/// GetAreaSelection returns false.
		/// </summary>
		ILogicalAreaLayer m_logLayer;

		public override string TypeDescription
		{
			get { throw new Exception("The method or operation is not implemented."); }
		}

        static UnboundFlaechenfarbung()
        {
            // Registers the type with the property-spec description provider once, before the
            // first instance is built.
            LtPropertySpecTypeDescriptionProvider.Register(typeof(UnboundFlaechenfarbung));
        }

        /// <summary>
        /// Kept sorted by area key; Fill, SetAreaBrush, GetAreaBrush and the interval sweep in
        /// ApplyRawReadBrushIntervalData all depend on that order.
        /// </summary>
        SerializableList<AreaBrush> m_areaBrushes = new SerializableList<AreaBrush>();

		public UnboundFlaechenfarbung()
		{
            Caption = MapbasedAnalysis_Resources.BasisfaerbungDerGebiete;
		}

        /// <summary>
        /// In editing mode or without a list, returns false and leaves args untouched; otherwise
        /// the pen is always transparent, and a key missing from the list gets a transparent brush
        /// and false.
        /// </summary>
        protected override bool Fill(AreaPaintEventArgs args)
        {
			if (EditingMode 
				|| m_areaBrushes == null
				)
				return false;

            // The probe carries only the key, so the null brush does not affect the search.
            var ab = m_areaBrushes.BinarySearch(new AreaBrush((IComparable)args.areaId, null));
            args.pen = Pens.Transparent;
            if (ab < 0) 
            {
                args.brush = Brushes.Transparent;
                return false;
            }

            args.brush = m_areaBrushes[ab].brush;
            return true;
        }

        /// <summary>
        /// Set by ReadBrushesOptimized and cleared once the read intervals have been applied to a
        /// layer.
        /// </summary>
        bool m_bRawBrushDataRead = false;
        public override GeographicLayer Layer
        {
            get
            {
                return base.Layer;
            }
            set
            {
                base.Layer = value;
                // Applied after base.Layer is assigned, because converting the raw interval bounds
                // needs Layer.LogicalLayer.KeyType.
                ApplyRawReadBrushIntervalData();
            }
        }
        /// <summary>
        /// Single merge sweep: intervals arrive in ascending key order as written, and the list is
        /// sorted, so one index only moves forward. Example: keys 1,2,3,5,7 and interval Von 2 Bis
        /// 5 with brush B skip key 1, assign B to 2, 3 and 5, and stop at 7. Keys outside every
        /// interval keep their current brush.
        /// </summary>
        private void ApplyRawReadBrushIntervalData()
        {
            if (Layer == null || !m_bRawBrushDataRead)
                return;

            if (m_bRawBrushDataRead)
            {
                int arrayIndex = 0;

                var keyType = Layer.LogicalLayer.KeyType;

                foreach (var rawBrushInterval in m_brushIntervals)
                {
                    // Bounds are converted to the key type so that CompareTo compares like types,
                    // for example integers rather than strings.
                    var von = (IComparable)System.Convert.ChangeType(rawBrushInterval.von, keyType);
                    var bis = (IComparable)System.Convert.ChangeType(rawBrushInterval.bis, keyType);

                    while (arrayIndex < m_areaBrushes.Count && m_areaBrushes[arrayIndex].objKey.CompareTo(von) < 0)
                        arrayIndex++;

                    while (arrayIndex < m_areaBrushes.Count && m_areaBrushes[arrayIndex].objKey.CompareTo(bis) <= 0)
                        m_areaBrushes[arrayIndex++].brush = rawBrushInterval.brush; // Anwenden des Pinsels.
                }
            }

            // Cleared so that a later layer assignment does not apply the same intervals again.
            m_bRawBrushDataRead = false; 
            m_brushIntervals.Clear();
        }
       
        List<_RawBrushIntervalData> m_brushIntervals = new List<_RawBrushIntervalData>();
        /// <summary>
        /// One interval exactly as read; the bounds stay strings because the key type is unknown
        /// until a layer is assigned.
        /// </summary>
        class _RawBrushIntervalData
        {
            public string von;
            public string bis;
            public Brush brush; // hier schon als Brush angelegt, weil wir viel Serialisierarbeit sparen wollen.

            public _RawBrushIntervalData(string von, string bis, Brush brush)
            {
                this.von = von;
                this.bis = bis;
                this.brush = brush;
            }
        }
        
        /// <summary>
        /// Expects a container holding a brush pool element of brushes, then an Areas element whose
        /// children carry Von, Bis and Brush index attributes. ReadOuterXml moves the outer reader
        /// past the whole container.
        /// </summary>
        public void ReadBrushesOptimized(XmlReader reader)
        {
            m_areaBrushes.Clear();
            m_brushIntervals.Clear(); // falls die Layer-Eigenschaft verspätet gesetzt wird eigentlich überflüssig.

            // Einlesen des Containerknoten als String, im StringReader
            // abgelegt, um wiederum einen quasi lokalen XmlReader darauf anzuwenden.
            var str=reader.ReadOuterXml();
            var strReader = new System.IO.StringReader(str);
            // A local reader that skips whitespace, so the NodeType checks see only elements and
            // end elements.
            reader = new XmlTextReader(strReader);

            ((XmlTextReader)reader).WhitespaceHandling = WhitespaceHandling.None;
            // Startelement tunnel
            reader.Read();
            // Read lands on the container start tag; ReadStartElement consumes it, leaving the
            // reader on the pool element.
            reader.ReadStartElement();

            LTXmlReaderHelper ltreader = new LTXmlReaderHelper(reader);

            // Pinsel-Pool einlesen.
            bool bPoolEmpty = reader.IsEmptyElement;
            // IsEmptyElement is taken before this call because an empty element has no end tag to
            // read later.
            reader.ReadStartElement();
            List<Brush> brushPool = new List<Brush>();
            while (!bPoolEmpty && reader.NodeType != XmlNodeType.EndElement)
            {
                // The loop ends only at the pool's end tag, so each brush read has to leave the
                // reader past that brush.
                Brush br=CommonBrush.ReadXml(ltreader);
                brushPool.Add(br);
            }
            if (!bPoolEmpty)
                reader.ReadEndElement();

            // Pinselintervalle lesen.
            m_brushIntervals.Clear();
            bool bAreasEmpty = reader.IsEmptyElement;
            reader.ReadStartElement();
            while (!bAreasEmpty && reader.NodeType != XmlNodeType.EndElement)
            {
                var von=reader.GetAttribute("Von"); 
                var bis=reader.GetAttribute("Bis"); 
                var brName=reader.GetAttribute("Brush");
                reader.ReadStartElement();
                // The attribute is an index into the pool in written order; "2" selects the third
                // brush.
                var br = brushPool[int.Parse(brName)];

                m_brushIntervals.Add(new _RawBrushIntervalData(von, bis, br));
            }
            if (!bAreasEmpty)
                reader.ReadEndElement();

            // Consumes the container's end tag.
            reader.ReadEndElement();

            // Damit die gelesenen Brush-Intervalle bei der späteren Layer-Zuweisung angewendet werden.
            m_bRawBrushDataRead = true;
        }

        /// <summary>
        /// Resets AreaBrush.LastBrushRead to transparent, routes the AreaBrushes element to
        /// ReadBrushesOptimized, and lets the base class read the remaining elements.
        /// </summary>
        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
            AreaBrush.LastBrushRead = Brushes.Transparent;

            helper.AddCustomHandler("AreaBrushes", new XmlReaderDelegate(ReadBrushesOptimized));
            helper.ReadElements(new XmlReaderDelegate(base.ReadXml));
        }

        /// <summary>
        /// Builds the pool with a linear search under CommonBrushComparer, so cost grows with the
        /// number of areas times the number of distinct brushes.
        /// </summary>
        public void WriteBrushesOptimized(XmlWriter writer)
        {
            // Array mit allen im Kartenfile existierenden Pinseln erstellen,
            // Duplikate werden übersprungen.
            List<Brush> brushPool = new List<Brush>();
            var comparer = new CommonBrushComparer();
            writer.WriteStartElement("AreaBrushes");

            for (int i = 0; i < m_areaBrushes.Count; i++)
            {
                var brush = m_areaBrushes[i].brush;
                bool brushExistsInPool = false;
                for (int j = 0; j < brushPool.Count; j++)
                {
                    if (comparer.Compare(brush, brushPool[j]) == 0)
                    {
                        brushExistsInPool = true;
                        break;
                    }
                }

                if (!brushExistsInPool)
                    brushPool.Add(brush);
            }

            LTXmlWriterHelper helper=new LTXmlWriterHelper(writer);

            writer.WriteStartElement("BrushePool");
            for (int i = 0; i < brushPool.Count; i++)
            {
                helper.Write("Brush_" + i, brushPool[i]);
            }
            writer.WriteEndElement();

            // PinselLevel mit von-bis Intervallen erstellen
            int von = 0;
            writer.WriteStartElement("Areas");
            // Run-length pass: von marks the start of a run, and a run closes when bis reaches the
            // end or the brush changes. Example: keys 1,2,3 with brushes A,A,B give Von 1 Bis 2
            // brush A at bis 2, then Von 3 Bis 3 brush B at bis 3. An empty list writes an empty
            // Areas element. The reader ignores element names.
            for (int bis = 1; bis <= m_areaBrushes.Count; bis++)
            {
                if (bis >= m_areaBrushes.Count || comparer.Compare(m_areaBrushes[bis].brush, m_areaBrushes[von].brush) != 0)
                {
                    writer.WriteStartElement("BrushCategoryInterval_" + bis);
                    // Keys are written with ToString and read back with Convert.ChangeType, so
                    // their text must convert back to the layer's key type.
                    writer.WriteAttributeString("Von", m_areaBrushes[von].objKey.ToString());
                    writer.WriteAttributeString("Bis", m_areaBrushes[bis - 1].objKey.ToString());
                    
                    // Pool nach passendem Pinsel durchsuchen.
                    for (int i = 0; i < brushPool.Count; i++)
                    {
                        if (comparer.Compare(m_areaBrushes[von].brush, brushPool[i]) == 0)
                        {
                            // The pool was built from this list with the same comparer, so every
                            // run finds its brush here.
                            writer.WriteAttributeString("Brush",  i.ToString());
                            break;
                        }
                    }

                    writer.WriteEndElement();
                    von = bis;
                }
            }
            
            writer.WriteEndElement();
            // Closes the AreaBrushes element opened at the start.
            writer.WriteEndElement();
        }

        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
            // Reset before base serialization so that the brush context starts out transparent.
            AreaBrush.LastBrushWritten = Brushes.Transparent;

            // base.WriteXml might change the last brush written. (LTComponent.WriteCommonProperties);

            helper.WriteBaseClass(new XmlWriterDelegate(base.WriteXml));
            // Brushes are written after the base class content, inside the same element.
            WriteBrushesOptimized(writer);
        }


		#region IIconProvider Members
		
        protected override bool CreateOwnAnalyseLayer { get { return false; } }

        /// <summary>
        /// Scales the resource image into a new bitmap of the requested size; the caller owns the
        /// returned bitmap.
        /// </summary>
        public Image GetIcon(Size s)
		{
            Bitmap bmp = new Bitmap(s.Width, s.Height);
            Graphics g = Graphics.FromImage(bmp);
            g.DrawImage(AnalysisResources.UnboundFlaechenfaerbung, new Rectangle(0, 0, s.Width,s.Height));
            g.Dispose();
            g = null;

            return bmp;
		}

		#endregion

        public override AnalysisEditor GetEditor()
        {
            return new UnboundFlaechenfarbungEditor(this);
        }

        #region -- Area information

        public string GetAreaName(object key)
		{
			if (m_logLayer==null)
				return "";

			// Returns "" when the logical layer has no element for the key.
			var element = m_logLayer.Elements[key];

			if (element != null) 
				return (element as IElementArea).Name;

			return "";
		}

		public bool GetAreaSelection(object key)
		{
			if (m_logLayer == null)
				return false;

			ILayerElement element = m_logLayer.Elements[key];
			ISelectable selectableElement = element as ISelectable;

			if (selectableElement != null)
				return selectableElement.Selected;
				
			else throw new NotImplementedException("Für diesen IElement-Typ ist der Code noch nicht geschrieben...");
		}


		#endregion

        #region Bound Properties
        // ANF: Bound Properties
        public SerializableList<AreaBrush> AreaBrushes
        {
            get { return m_areaBrushes; }
            // Lookups binary-search this list, so a replacement has to be sorted by key.
            set
            {
                m_areaBrushes = value;
                this.RaiseChanged(AnalysisChangeType.DefaultChange, ChangeCategory.Datum);
            }
        }
        // ENDE: Bound Properties
        #endregion

        #region -- overloaded GeographicLayer methods

        protected override void OnLayerChanged(GeographicLayer previousLayer)
        {
            // Unsubscribes so that the previous layer stops calling this painter.
            if (previousLayer != null)
                previousLayer.AreaPaint -= OnAreaPaint;

            if (m_layer == null || m_layer == null)
                return;

            m_layer.AreaPaint += this.OnAreaPaint;
            // A list is kept when reattached to the same logical layer, but cleared for a
            // different one, so keys from another layer do not survive.
            if (m_logLayer != null && m_logLayer != m_layer.LogicalLayer)
                m_areaBrushes.Clear();
            m_logLayer = m_layer.LogicalLayer as ILogicalAreaLayer;

            // Brush-Pool initialisieren und dabei die Sortierung der neuen Einträge prüfen.
            m_areaBrushes.Capacity = (int)m_logLayer.Elements.Count;
            bool bSortedCorrectly = true;
            // Adds a transparent entry only for elements past the current count. A list already
            // filled for the same logical layer keeps its entries and brushes.
            for (uint i = (uint)m_areaBrushes.Count; i < m_logLayer.Elements.Count; i++)
            {
                m_areaBrushes.Add(new AreaBrush((IComparable)m_logLayer.Elements[i].Key, Brushes.Transparent));
                if (i > 0)
                    bSortedCorrectly = bSortedCorrectly && m_areaBrushes[(int)i].CompareTo(m_areaBrushes[(int)(i-1)]) >= 0;
            }

            if (!bSortedCorrectly)
                m_areaBrushes.Sort();
            
            // Repaints the layer so that the new entries show.
            m_layer.Invalidate();
        }

        #endregion

        #region -- IBindingSource Members for Components
        /// <summary>
        /// A single descriptor marking this analysis as owner of its layer.
        /// </summary>
        public override List<BindingDescriptor> GetBindingDesriptors()
        {
            List<BindingDescriptor> bdlist = new List<BindingDescriptor>() {
				new BindingDescriptor(this, "Layer", this.m_layer, 
                    BindingDescriptorType.Owns)
            };
            return bdlist;
        }
        #endregion

        #region -- Pinsel-Pool Manager Schnitstelle

        /// <summary>
        /// Replaces the entry only when the key already exists, so unknown keys are ignored; only
        /// the element's placement is repainted.
        /// </summary>
        public void SetAreaBrush(object id, Brush br)
        {
            AreaBrush aBr = new AreaBrush((IComparable)id, br);
            int i = m_areaBrushes.BinarySearch(aBr);
            if (i >= 0) m_areaBrushes[i] = aBr;
            
            ILayerElement element = m_logLayer.Elements[id];
            
            if(element!=null)
                m_layer.Invalidate(element.ParentPlacement);
        }
        /// <summary>
        /// Returns null for an unknown key, which sets it apart from the transparent default of a
        /// known one.
        /// </summary>
        public Brush GetAreaBrush(object id)
        {
            AreaBrush aBr = new AreaBrush((IComparable)id, null);
            int i = m_areaBrushes.BinarySearch(aBr);
            if (i >= 0) return m_areaBrushes[i].brush;
            return null;
        }

        #endregion

    }
} 
