using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using BriveVik.Maps.Providers.Browsing;

namespace BriveVik.Maps.Providers.MELRANIA.Browsing
{
    /// <summary>
    /// One entry of the browse result cache (MelraniaHeaderInfos.xml): the browse results of a
    /// map file together with the file's size and change time they were read at, and when the
    /// entry was last used.
    /// </summary>
    internal class MELRANIAInfo
    {
        public string Name = "";
        public string ChangeTime = "";
        public long FileSize;
        public long LastUsed;
        public readonly List<BrowseResult> BrowseResults = new List<BrowseResult>();

        /// <summary>
        /// Marks the entry as used now; the cache keeps the most recently used entries.
        /// </summary>
        public void SetUsed()
        {
            LastUsed = DateTime.UtcNow.Ticks;
        }

        /// <summary>
        /// Reads one MELRANIAInfo element with its BrowseResult children and moves past it.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            Name = reader.GetAttribute("Name") ?? "";
            ChangeTime = reader.GetAttribute("ChangeTime") ?? "";
            long l;
            FileSize = long.TryParse(reader.GetAttribute("FileSize"), NumberStyles.Integer, CultureInfo.InvariantCulture, out l) ? l : 0;
            LastUsed = long.TryParse(reader.GetAttribute("LastUsed"), NumberStyles.Integer, CultureInfo.InvariantCulture, out l) ? l : 0;
            BrowseResults.Clear();

            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }
            reader.ReadStartElement();
            while (reader.IsStartElement("BrowseResult"))
            {
                BrowseResult br = new BrowseResult();
                br.ReadXml(reader);
                reader.Skip();
                BrowseResults.Add(br);
            }
            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("MELRANIAInfo");
            writer.WriteAttributeString("Name", Name);
            writer.WriteAttributeString("ChangeTime", ChangeTime);
            writer.WriteAttributeString("FileSize", FileSize.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("LastUsed", LastUsed.ToString(CultureInfo.InvariantCulture));
            foreach (BrowseResult br in BrowseResults)
                br.WriteXml(writer);
            writer.WriteEndElement();
        }
    }
}
