/*
 * Holds an ordered list of sample values, each with an optional label, for legend builders. It
 * attaches a type converter for the property-grid text and a dropdown editor. XML persistence
 * writes the items under "Items" and then the ValuesConverter, but only if that converter can
 * serialize itself. SetValues replaces the values but keeps the old labels by position.
 * SetDefaultLabels fills resource labels when there are two or three entries.
 */
using BriveVik.Common.Serialization;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace BriveVik.Maps.Analysis.LegendComponents.LegendBuilders.SampleValues
    {
    [TypeConverter(typeof(SampleValueCollectionTypeConverter))]
    [Editor(typeof(SampleValueCollectionEditor), typeof(LTTypeEditor))]
    public class SampleValueCollection : List<SampleValueDefinition>, IXmlSerializable
        {
        /// <summary>
        /// Picks whether SetDefaultLabels overwrites every label or only labels that are null or
        /// empty.
        /// </summary>
        public enum SetDefaultLabelsModes
            {
            ChangeAlways,
            ChangeOnlyIfInvalid
            }

        public SampleValueCollection()
            {
            }

        public IEnumerable<IConvertible> GetValues()
            {
            return this.Select(_e => _e.Value);
            }

        public IEnumerable<string> GetLabels()
            {
            return this.Select(_e => _e.Label);
            }

        #region IXmlSerializable Member

        public System.Xml.Schema.XmlSchema GetSchema()
            {
            return null;
            }

        /// <summary>
        /// SampleValueCollectionTypeConverter uses this to show values as text and to parse them
        /// back. The editor copies it onto its working collection.
        /// </summary>
        public TypeConverter ValuesConverter { get; set; }

        /// <summary>
        /// Items are gathered into a separate list while the elements are read and only swapped in
        /// at the end, so if reading throws, the current items stay. If no converter is found in
        /// the XML, the current ValuesConverter is left as it is.
        /// </summary>
        public void ReadXml(System.Xml.XmlReader reader)
            {
            var helper = new LTXmlReaderHelper(reader);

            var __list = new BriveVik.Common.Serialization.SerializableList<SampleValueDefinition>();
            helper.AddCustomHandler("Items", _el => __list.ReadXml(_el));
            helper.ReadElements();
            // ValuesConverter lesen
            TypeConverter _cnv = helper.Read("ValuesConverter") as TypeConverter;
            if (_cnv != null)
                ValuesConverter = _cnv;
            Clear();
            AddRange(__list);
            }

        public void WriteXml(System.Xml.XmlWriter writer)
            {
            var helper = new LTXmlWriterHelper(writer);

            var __list = new BriveVik.Common.Serialization.SerializableList<SampleValueDefinition>(this);
            helper.Write("Items", __list, new LTXmlWriterHelper.WriteOptions()
                {
                OmitTypeAttribute = true
                });
            // ValuesConverter speichern
            IXmlSerializable _xmlSer = ValuesConverter as IXmlSerializable;
            // Only converters that implement IXmlSerializable are written. Any other converter is
            // lost on a round trip, and ReadXml then keeps whatever converter was set before.
            if (_xmlSer != null)
                helper.Write("ValuesConverter", _xmlSer);

            }

        #endregion

        /// <summary>
        /// Labels are cached before Clear and reapplied by index. Example: labels a, b, c with new
        /// values 1, 2 give 1 "a" and 2 "b", and c is dropped; four new values would leave the
        /// fourth label null. Elements that are not IConvertible are skipped by OfType. A null
        /// argument just empties the list, and the labels are lost.
        /// </summary>
        public void SetValues(System.Collections.IEnumerable values)
            {
            // Alte Werte der Labels zwischenspeichern
            string[] __labels = this.GetLabels().ToArray();
            // Loeschen
            Clear();
            // Wenn einfach nur geloescht wird..
            if (values == null)
                return;
            // Sonst neu zuweisen
            var __l2 = from _cnv in values.OfType<IConvertible>()
                       select new SampleValueDefinition()
                            {
                            Value = _cnv,
                            };
            // Einfuegen
            AddRange(__l2);
            // Loetzte Labels wieder einfuegen
            SetLabelsCore(__labels);
            }

        /// <summary>
        /// Overwrites labels from index 0 upward. Surplus labels are ignored, and items beyond the
        /// last label keep theirs. Each element must be a string or null, or the cast in the
        /// foreach throws.
        /// </summary>
        void SetLabelsCore(System.Collections.IEnumerable labels)
            {
            // ganz einfach: ersetze die Titel einfach damit
            if (labels == null)
                return;
            int _lab = 0;
            foreach (string _l in labels)
                {
                // aber mache Elemente entfernen wird nicht unterstuetzt
                if (_lab < this.Count)
                    this[_lab++].Label = _l;
                }
            }

        /// <summary>
        /// SetValues already restores the old labels, so the given labels then override them by
        /// position. A null labels argument keeps the old ones.
        /// </summary>
        public void SetValuesAndLabels(System.Collections.IEnumerable values, System.Collections.IEnumerable labels)
            {
            // fuege ganz normal die Elemente hinzu
            SetValues(values);
            // stelle die Titel hinein
            SetLabelsCore(labels);
            }

        /// <summary>
        /// Walks backwards so RemoveAt does not shift entries that have not been visited yet. Only
        /// null values and values equal to the empty string are removed; whitespace strings stay.
        /// </summary>
        public void ClearEmptyValues()
            {
            for (int i = this.Count - 1; i >= 0; i--)
                {
                // null oder leer wird entfernt
                if (this[i].Value == null || object.Equals(this[i].Value, string.Empty))
                    {
                    this.RemoveAt(i);
                    }
                }
            }

        /// <summary>
        /// True in ChangeAlways mode; otherwise true only when the current label is null or empty.
        /// </summary>
        bool ChangeSampleLabel(SetDefaultLabelsModes setDefaultLabelsMode, string currentValue)
            {
            return setDefaultLabelsMode == SetDefaultLabelsModes.ChangeAlways
                || string.IsNullOrEmpty(currentValue);
            }


        /// <summary>
        /// Three entries get the first, second and third default labels. Two entries get the first
        /// and the third default labels. Any other count changes nothing and returns false.
        /// </summary>
        public bool SetDefaultLabels(SetDefaultLabelsModes setDefaultLabelsMode)
            {
            if (Count == 3)
                {
                if (ChangeSampleLabel(setDefaultLabelsMode, this[0].Label))
                    this[0].Label = LegendBuilders_Resources.Wert1_Beschriftung;
                if (ChangeSampleLabel(setDefaultLabelsMode, this[1].Label))
                    this[1].Label = LegendBuilders_Resources.Wert2_Beschriftung;
                if (ChangeSampleLabel(setDefaultLabelsMode, this[2].Label))
                    this[2].Label = LegendBuilders_Resources.Wert3_Beschriftung;
                return true;
                }
            else if (Count == 2)
                {
                if (ChangeSampleLabel(setDefaultLabelsMode, this[0].Label))
                    this[0].Label = LegendBuilders_Resources.Wert1_Beschriftung;
                if (ChangeSampleLabel(setDefaultLabelsMode, this[1].Label))
                    this[1].Label = LegendBuilders_Resources.Wert3_Beschriftung;
                return true;
                }
            return false;
            }


        /// <summary>
        /// Overwrites all labels, including ones the user set.
        /// </summary>
        public bool SetDefaultLabels()
            {
            return SetDefaultLabels(SetDefaultLabelsModes.ChangeAlways);
            }
        }
    }
