/*
 * Root of a workbook description, holding its views, culture names, session and cache modes,
 * plugin data and document version, saved and loaded as XML with XmlSerializer. Writing stamps the
 * current document version; reading first peeks at the root's InfoDocVersion attribute, rewinds
 * the stream, then either deserializes directly or sends versions below 5 through
 * WorkbookInfoUpgradeToV5. The stream must be seekable because it is read twice.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Globalization;
using System.Runtime.Serialization;
using EasyView.WorkbookInfo.Layers;
using EasyView.WorkbookInfo.Reports;

namespace EasyView.WorkbookInfo;

[DataContract]
public class WorkbookInfo {
    /// <summary>
    /// Culture names and creation time come from the machine that creates the object; the version
    /// starts at the current value.
    /// </summary>
    public WorkbookInfo() {
        Views = new List<View>();
        CacheMode = CacheMode.ClearCacheOnClose;
        SessionMode = SessionMode.OneWorkbookForAllUsers;
        Culture = CultureInfo.CurrentCulture.Name;
        UICulture = CultureInfo.CurrentUICulture.Name;
        CreationDate = DateTime.Now;

        InfoDocVersion = CurrentInfoDocVersion;
        Excluded = new List<string>();
    }

    [DataMember]
    [XmlAttribute]
    public string? Culture { get; set; }
    [DataMember]
    [XmlAttribute]
    public string? UICulture { get; set; }
    [DataMember]
    [XmlAttribute]
    public DateTime CreationDate { get; set; }
    [DataMember]
    [XmlAttribute]
    public int InfoDocVersion { get; set; }
    [DataMember]
    [XmlAttribute]
    public string? EMAppVersion { get; set; }
    [DataMember]
    [XmlAttribute]
    public string? EMDocVersion { get; set; }
    [DataMember]
    public SessionMode SessionMode { get; set; }
    [DataMember]
    public CacheMode CacheMode { get; set; }
    [DataMember]
    public List<View> Views { get; set; }
    [DataMember]
    public List<string> Excluded { get; set; }
    [DataMember]
    public string? ActivatedPlugins { get; set; }
    [DataMember]
    public string? Plugins { get; set; }
    [DataMember]
    public string? PluginSettings { get; set; }
    [DataMember]
    public string? CurrentSheetName { get; set; }

    [DataMember]
    [XmlAttribute]
    public bool Demo { get; set; }

    public void WriteToXml(string filename) {
        using (var fs = File.Create(filename)) {
            WriteToXml(fs);
        }
    }

    public void WriteToXml(Stream stream) {
        // Stamp the current version so the file reads back without an upgrade, even if this object
        // came from an older document.
        InfoDocVersion = CurrentInfoDocVersion;
        var serializer = new XmlSerializer(typeof(WorkbookInfo));
        using (var writer = new XmlTextWriter(stream, Encoding.UTF8)) {
            writer.Formatting = Formatting.Indented;
            serializer.Serialize(writer, this, null);
        }
    }

    /// <summary>
    /// Delegates to the static stream overload; the instance it is called on is neither read nor
    /// changed.
    /// </summary>
    public WorkbookInfo ReadFromXml(string filename) {
        using (var fs = File.OpenRead(filename)) {
            return ReadFromXml(fs);
        }
    }

    public static WorkbookInfo ReadFromXml(Stream stream) {
        var version = ReadVersion(stream);
        // Example: version 3 goes through UpgradeToV5; versions 5 to 8 are deserialized as they
        // stand.
        if (version < CurrentInfoDocVersion) {
            if (version < 5)
                return UpgradeToV5(stream);
        }
        using (var reader = new XmlTextReader(stream)) {
            // With no resolver, DTDs and external entities are not fetched.
            reader.XmlResolver = null;
            return WorkbookInfo.ReadFromXml(reader);
        }
    }

    public static WorkbookInfo ReadFromXml(XmlReader reader) {
        var serializer = new XmlSerializer(typeof(WorkbookInfo));
        return (WorkbookInfo?)serializer.Deserialize(reader)!;
    }

    /// <summary>
    /// Returns -1 when the first element is not WorkbookInfo, which sends the caller into the
    /// upgrade branch; the finally rewinds even when parsing throws.
    /// </summary>
    private static int ReadVersion(Stream stream) {
        try {
            int version = -1;
            var reader = new XmlTextReader(stream);
            reader.XmlResolver = null;
            reader.Read();
            // IsStartElement skips a leading declaration, whitespace or comments before testing
            // the name.
            if (reader.IsStartElement("WorkbookInfo")) {
                version = XmlConvert.ToInt32(reader.GetAttribute("InfoDocVersion")!);
            }

            return version;
        }
        finally {
            // reset position
            stream.Position = 0;
        }
    }

    private static WorkbookInfo UpgradeToV5(Stream stream) {
        var upgrader = new WorkbookInfoUpgradeToV5();
        return upgrader.UpgradeToV5(stream);
    }

    /// <summary>
    /// Version stamped by WriteToXml; private static, so it is not serialized.
    /// </summary>
    private static readonly int CurrentInfoDocVersion = 8;
}
