using System;
using System.Collections.Generic;
using System.Text;
using BriveVik.Common.Logging;
using BriveVik.Common.Xml;
using System.Xml;
using System.Linq;

namespace BriveVik.Classify
{
    /// <summary>
    /// Allgemeiner Verlauf (bei Größe und Farben)mit beliebig vielen Stützpunkten
    /// </summary>
    public class Verlauf<T> : List<Stuetzpunkt<T>>, System.ICloneable where T : struct 
    {
        #region Konstruktion
        public Verlauf()
        {
        }

        /// <summary>
        /// Erzugt einen Verlauf mit den Stützpunkten '0' und '1' anfanfs,
        /// die beide Farben unterschiedlich besitzen
        /// </summary>
        public Verlauf(T von, T bis)
        {
            this.Add(new Stuetzpunkt<T>(0f, von));
            this.Add(new Stuetzpunkt<T>(1f, bis));
        }

        /// <summary>
        /// Erstellt einen Verlauf mit drei Stützpunkten bei 0, 0.5 und 1
        /// </summary>
        /// <param name="von"></param>
        /// <param name="mitte"></param>
        /// <param name="bis"></param>
        public Verlauf(T von, T mitte, T bis)
        {
            this.Add(new Stuetzpunkt<T>(0f, von));
            this.Add(new Stuetzpunkt<T>(0.5f, mitte));
            this.Add(new Stuetzpunkt<T>(1f, bis));
        }

        public Verlauf(IEnumerable<Stuetzpunkt<T>> en)
        {
            // Fewer than two points are rejected. The points are added by reference, not cloned,
            // and then sorted by Anteil.
            if (en.Count() < 2)
                throw new System.ArgumentException("99437857625");

            foreach (var value in en)
                this.Add(value);

            this.Sort();
        }

        /// <summary>
        /// Evenly spaced, e.g. three values land at 0, 0.5 and 1. A single value is duplicated at 0
        /// and 1.
        /// </summary>
        public Verlauf(IEnumerable<T> en)
        {
            int c = en.Count();
            if (c == 0)
                throw new System.ArgumentException("en muss mindestens 1 Element enthalten");

            if (c == 1)
            {
                var v = en.First();
                this.Add(new Stuetzpunkt<T>(0, v));
                this.Add(new Stuetzpunkt<T>(1, v));
            }
            else
            {
                int i = 0;
                foreach (var w in en)
                {
                    this.Add(new Stuetzpunkt<T>((float)i / (float)(c - 1), w));
                    i++;
                }
            }
        }

        #endregion

        #region Eigenschaften
        public int AnzahlStuetzpunkte
        {
            get { return this.Count; }
        }

        /// <summary>
        /// Liefert die Farbe am exakten Anteil "f" oder 'false', wenn kein Stützpunkt genau an dieser Stelle auftritt
        /// </summary>
        /// <param name="f">Der Anteil (0..1), der gesucht wird</param>
        public bool TryGetStuetzpunkt(float f, out Stuetzpunkt<T> s)
        {
            s = null;
            for (int i = 0; i < this.Count; i++)
            {
                // Exact float comparison: a position computed in a different way, such as 1/3, may
                // not match.
                if (this[i].Anteil == f)
                {
                    s = this[i];
                    return true;
                }
            }
            return false;
        }

        public bool RemoveStuetzpunkt(float f)
        {
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].Anteil == f)
                {
                    this.RemoveAt(i);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Replaces a point at exactly the same position, then restores the ascending order.
        /// </summary>
        public void AddStuetzpunkt(float f, T wert)
        {
            RemoveStuetzpunkt(f);
            this.Add(new Stuetzpunkt<T>(f, wert));
            Sort();
        }

        /// <summary>
        /// An empty list is not normalized. A single point is never normalized either, because it
        /// cannot lie at both 0 and 1.
        /// </summary>
        public bool IsNormalized
        {
            get
            {
                if (this.Count < 1)
                    return false;

                if (this[0].Anteil != 0f)
                    return false;

                if (this[this.Count - 1].Anteil != 1f)
                    return false;

                for (int i = 1; i < this.Count; i++)
                {
                    if (this[i - 1].Anteil >= this[i].Anteil)
                        return false;
                }
                return true;
            }
        }
        /// <summary>
        /// Nach dem Aufruf von ist 'IsNormalized' gesichert!
        /// - wenn Count ==0, wird 'false' zurückgegeben, da die Methode dies nicht leisten kann, denn es gibt dann keinen Stützpunkt
        /// der einfach an die Enden gesetzt werden kann.
        /// - wenn Count ==1, dann ist dieser einfach dupliziert an 0 und 1, insofern IsNormalized == true
        /// - wenn Count > 1 und der Verlauf nicht normalisiert ist, wird 'false' zurückgegeben
        /// </summary>
        public bool CheckAndFix()
        {
            if (IsNormalized)
                return true;

            if (this.Count == 1)
            {
                // A lone point is duplicated at 0 and 1, whatever its position was.
                T w = this[0].Wert;
                this.RemoveAt(0);
                AddStuetzpunkt(0f, w);
                AddStuetzpunkt(1f, w);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Ermittelt aus dem Verlauf den zwischen zwei Stützpunkten interpolierten Wert
        /// </summary>
        /// <param name="fAnteil">Wert zwischen 0 und 1</param>
        /// <param name="stp1">Stützpunkt unterhalb von Wert</param>
        /// <param name="stp2">Stützpuntk über Wert</param>
        /// <param name="fAnteilInterval">Wenn Ergebnis gleich 'stp1' ist, dann 0, wenn es identisch mit 'stp2', dann 1, je nach Rückweg dazwischen</param>
        /// <returns></returns>
        public bool GetInterpolated(float fAnteil, out T stp1, out T stp2, out float fAnteilInterval)
        {
            stp1 = default;
            stp2 = default;
            fAnteilInterval = float.NaN;

            if (fAnteil < 0f || fAnteil > 1f) return false;

            int i = 1;
            for (; i < Count; i++)
            {
                if (fAnteil <= this[i].Anteil)
                    break;
            }

            TraceHelper.Assert((i >= 0) && (i < Count));
            if (i < 0 || i >= Count)
            {

                string kette = string.Empty;
                for (int n = 0; n < Count; n++)
                {
                    kette = kette + ";" + this[n].Anteil;
                }

                throw new System.Exception(
                    string.Format("GetInterpolated: Anteil {0} fällt in keine der {1} Stützpunktintervalle. Anteile: {2}"
                        , fAnteil, Count
                        , kette
                        ));
            }
            stp1 = this[i - 1].Wert;
            stp2 = this[i].Wert;
            float fDelta = this[i].Anteil - this[i - 1].Anteil;
            float fdAnteil = fAnteil - this[i - 1].Anteil;

            // Two points at the same position would divide by zero; the lower value is used
            // instead.
            fAnteilInterval = (fDelta == 0f) ? 0f : (fdAnteil / fDelta);

            return true;
        }

        #endregion

        /// <summary>
        /// Mirrors the positions, e.g. 0.2 becomes 0.8. The order is reversed first so the list
        /// stays ascending. The point objects are changed in place, which also affects other
        /// holders of them.
        /// </summary>
        public void Reverse()
        {
            base.Reverse();
            for (int i = 0; i < Count; i++)
            {
                Stuetzpunkt<T> stp = this[i];
                stp.Anteil = 1f - stp.Anteil;
                this[i] = stp;
            }
        }

        #region ICloneable Members

        /// <summary>
        /// Deep copy of the points, in the same order and without re-sorting.
        /// </summary>
        public object Clone()
        {
            Verlauf<T> vnew = new Verlauf<T>();
            Stuetzpunkt<T>[] stp = new Stuetzpunkt<T>[this.Count];

            for (int i = 0; i < this.Count; i++)
                stp[i] = this[i].CloneTyped();

            vnew.AddRange(stp);
            return vnew;
        }
        #endregion

        public override string ToString()
        {
            StringBuilder si = new StringBuilder();
            si.Append("{");

            for (int i = 0; i < Count; i++)
            {
                if (i > 0)
                    si.Append(",");

                Stuetzpunkt<T> stp = this[i];
                si.Append(stp.ToString());
            }
            si.Append("}");
            return si.ToString();
        }

        /// <summary>
        /// Returns this same instance. It succeeds only when S is T; otherwise the cast throws
        /// InvalidCastException.
        /// </summary>
        public Verlauf<S> Cast<S>() where S:struct
        {
            object o = this;
            return ((Verlauf<S>)o);
        }

        #region XML Serialization

        /// <summary>
        /// Schreibt den gesamten Verlauf im XML-Format in das XML-Stream
        /// Es wird die Anzahl der Stützpunkte geschrieben, dann folgen
        /// die einzelnen Verlaufspunkte mit->WriteToXml
        /// </summary>
        /// <param name="writer">Stream</param>
        /// <param name="nodeName">Name des Nodes</param>
        public void WriteToXml(XmlWriter writer, string nodeName)
        {
            // Writes a Count attribute plus one element per point, named Stuetzpunkt_0 to
            // Stuetzpunkt_{Count-1}. ReadFromXml depends on these names.
            var w = new LTXmlWriterHelper(writer);
            w.WriteStartElement(nodeName);
            w.WriteAttributeString("Count", this.Count);
            for (int i = 0; i < this.Count; i++)
            {
                string stuetzpunktTaggname = string.Format("Stuetzpunkt_{0}", i);
                w.WriteStartElement(stuetzpunktTaggname);
                this[i].WriteXml(writer);
                w.WriteEndElement();

            }
            w.WriteEndElement();
        }
        /// <summary>
        /// Liest einen ganzen Verlauf aus einem XML-Stream, wobei zuvor die NodeName bereits gelesen wurde.
        /// </summary>
        /// <param name="reader">XmlReadedder</param>
        public void ReadFromXml(XmlReader reader)
        {
            // Appends to the existing points without clearing or sorting them. Each point is added
            // before ReadElements fills it, and a point missing from the XML keeps Anteil 0 and a
            // default value.
            var r = new LTXmlReaderHelper(reader);
            int count = r.GetAttribute("Count", 0);
            for (int i = 0; i < count; i++)
            {
                string nodeName = string.Format("Stuetzpunkt_{0}", i);
                Stuetzpunkt<T> stp = new Stuetzpunkt<T>();
                r.AddCustomHandler(nodeName, stp.ReadXml);
                this.Add(stp);
            }
            r.ReadElements(null);
        }
        #endregion

    }
}
