/*
 * Wraps any XmlWriter to write objects and typed attributes, passing each element and attribute
 * name through XmlConvert.EncodeName. The typed attribute overloads turn values into strings and
 * funnel into WriteAttributeString(String, String). Their default-value variants skip the write
 * when the value equals the default, unless serializeDefaultValue is set. Write(Name,
 * IXmlSerializable) opens an element, adds a Type attribute unless options omit it, and lets the
 * object write its own content. The stream, byte, file and enumerable overloads wrap their data in
 * serializer objects and go through the same path. Status entries, status text, EmbedFiles and the
 * OverwriteType hook take effect only when the wrapped writer is an LTXmlTextWriter; for other
 * writers they do nothing or return defaults.
 */
using BriveVik.Common.IO;
using BriveVik.Common.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using BriveVik.Common.Xml.Special;

namespace BriveVik.Common.Xml
{
    public class LTXmlWriterHelper : IServiceProvider
    {
        /// <summary>
        /// Helper for the element being written at the current root; Create is the plain
        /// constructor, like LTXmlReaderHelper.CurrentRoot.
        /// </summary>
        public sealed class CurrentRoot : LTXmlWriterHelper
        {
            private CurrentRoot(XmlWriter writer) : base(writer)
            {
            }

            public static CurrentRoot Create(XmlWriter writer)
            {
                return new CurrentRoot(writer);
            }
        }

        /// <summary>
        /// Set once by the constructor and used by every write.
        /// </summary>
        private XmlWriter writer;

        public XmlWriter Writer
        {
            get
            {
                return writer;
            }
        }

        public LTXmlWriterHelper(XmlWriter writer)
        {
            this.writer = writer;
        }

        /// <summary>
        /// Fields default to false and null. Write replaces null options with a new instance and
        /// then passes them through WriteOptionsAttribute.GetOptions together with the object.
        /// </summary>
        public class WriteOptions
        {
            public bool OmitTypeAttribute;
            public bool IgnoreTypeError;
            public Type TypeErrorFallbackType;

            public WriteOptions()
            {
            }

            public WriteOptions(bool omitTypeAttribute, bool ignoreTypeError = false, Type typeErrorFallbackType = null)
            {
                this.OmitTypeAttribute = omitTypeAttribute;
                this.IgnoreTypeError = ignoreTypeError;
                this.TypeErrorFallbackType = typeErrorFallbackType;
            }

            public static WriteOptions OmitType()
            {
                return new WriteOptions { OmitTypeAttribute = true };
            }

            public static WriteOptions IgnoreType()
            {
                return new WriteOptions { IgnoreTypeError = true };
            }

            public static WriteOptions IgnoreType(Type fallbackType)
            {
                return new WriteOptions { IgnoreTypeError = true, TypeErrorFallbackType = fallbackType };
            }
        }

        /// <summary>
        /// Opens the file with append set to false, so an existing file is overwritten, and writes
        /// UTF-8. The caller must dispose the returned writer.
        /// </summary>
        public static LTXmlTextWriter CreateFileWriter(String filename)
        {
            StreamWriter writer = new System.IO.StreamWriter(filename, false, Encoding.UTF8);
            return new LTXmlTextWriter(writer);
        }

        /// <summary>
        /// False unless the writer is an LTXmlTextWriter with EmbedFiles set.
        /// </summary>
        public bool EmbedFiles
        {
            get
            {
                return (writer is LTXmlTextWriter) && ((LTXmlTextWriter)writer).EmbedFiles;
            }
        }

        public bool IsArchive
        {
            get
            {
                return (Writer is IArchiveWriter) && ((IArchiveWriter)Writer).IsArchive;
            }
        }

        /// <summary>
        /// EncodeName escapes characters that are not allowed in names; for example "my name"
        /// becomes "my_x0020_name".
        /// </summary>
        public void WriteStartElement(String Name)
        {
            writer.WriteStartElement(XmlConvert.EncodeName(Name));
        }

        public void WriteElementString(String Name, String value)
        {
            writer.WriteElementString(XmlConvert.EncodeName(Name), value);
        }

        public void WriteEndElement()
        {
            writer.WriteEndElement();
        }

        public void WriteValue(string value)
        {
            writer.WriteValue(value);
        }

        /// <summary>
        /// An LTXmlTextWriter receives the base class's output directly inside the current element.
        /// Any other writer wraps that output in a "base" element, which is written even when
        /// baseWriter is null.
        /// </summary>
        public void WriteBaseClass(XmlWriterDelegate baseWriter)
        {
            if (!(writer is LTXmlTextWriter))
            {
                WriteStartElement("base");
            }

            if (baseWriter != null)
            {
                baseWriter(writer);
            }

            if (!(writer is LTXmlTextWriter))
            {
                WriteEndElement();
            }
        }

        /// <summary>
        /// Marks where the base class would write: the base class has nothing to write.
        /// </summary>
        public void WriteBaseClass()
        {
            WriteBaseClass(null);
        }

        /// <summary>
        /// Strings compare by content. With value "x" and defaultValue "x", nothing is written
        /// unless serializeDefaultValue is true.
        /// </summary>
        public void WriteAttributeString(String Name, String value, String defaultValue, bool serializeDefaultValue = false)
        {
            if (serializeDefaultValue || (value != defaultValue))
            {
                WriteAttributeString(Name, value);
            }
        }

        /// <summary>
        /// All string attributes pass through here.
        /// </summary>
        public void WriteAttributeString(String Name, String value)
        {
            try
            {
                // A null value is written as the marker "__null", so it remains distinguishable
                // from an empty string.
                if (value == null)
                {
                    writer.WriteAttributeString(XmlConvert.EncodeName(Name), "__null");
                }
                else
                {
                    writer.WriteAttributeString(XmlConvert.EncodeName(Name), value);
                }
            }
            catch (ArgumentException ex)
            {
                // If the writer throws ArgumentException, the attribute is skipped and a Warning
                // is recorded with the exception message as its title. For writers other than
                // LTXmlTextWriter the exception is swallowed without a record.
                AddStatusInfo(XmlStatusInfoType.Warning, ex.Message, "", ex);
            }
        }

        public void WriteAttributeString(String Name, String[] values)
        {
            // A null or empty array produces a single "__null" attribute under Name.
            if ((values == null) || (values.Length == 0))
            {
                WriteAttributeString(Name, (String)null);
                return;
            }
            for (int i = 0; i < values.Length; i++)
            {
                // The first value keeps Name and later values get a numeric suffix: "Col" with
                // ["a", "b", "c"] gives Col="a" Col_1="b" Col_2="c".
                String Nm = (i == 0) ? Name : String.Format("{0}_{1}", Name, i);
                WriteAttributeString(Nm, values[i]);
            }
        }

        /// <summary>
        /// XmlConvert formats independently of culture, for example 1.5f becomes "1.5", NaN becomes
        /// "NaN" and infinity becomes "INF".
        /// </summary>
        public void WriteAttributeString(String Name, float value)
        {
            WriteAttributeString(Name, XmlConvert.ToString(value));
        }

        public void WriteAttributeString(String Name, float value, float defaultValue, bool serializeDefaultValue = false)
        {
            // The comparison is exact. Because NaN != NaN is true, a NaN value is written even
            // when the default is NaN.
            if (serializeDefaultValue || (value != defaultValue))
            {
                WriteAttributeString(Name, value);
            }
        }

        public void WriteAttributeString(String Name, int value)
        {
            WriteAttributeString(Name, XmlConvert.ToString(value));
        }

        public void WriteAttributeString(String Name, int value, int defaultValue, bool serializeDefaultValue = false)
        {
            if (serializeDefaultValue || (value != defaultValue))
            {
                WriteAttributeString(Name, value);
            }
        }

        public void WriteAttributeString(String Name, uint value)
        {
            WriteAttributeString(Name, XmlConvert.ToString(value));
        }

        /// <summary>
        /// XmlConvert writes "true" or "false".
        /// </summary>
        public void WriteAttributeString(String Name, bool value)
        {
            WriteAttributeString(Name, XmlConvert.ToString(value));
        }

        public void WriteAttributeString(String Name, bool value, bool defaultValue, bool serializeDefaultValue = false)
        {
            if (serializeDefaultValue || (value != defaultValue))
            {
                WriteAttributeString(Name, value);
            }
        }

        public void WriteAttributeString(String Name, double value)
        {
            WriteAttributeString(Name, XmlConvert.ToString(value));
        }

        public void WriteAttributeString(String Name, double value, double defaultValue, bool serializeDefaultValue = false)
        {
            // As with float, the comparison is exact, so a NaN value is always written.
            if (serializeDefaultValue || (value != defaultValue))
            {
                WriteAttributeString(Name, value);
            }
        }

        /// <summary>
        /// Schreibt einen Enum-Wert
        /// </summary>
        /// <param name="Name">Name des Attributes</param>
        /// <param name="value">Wert, der gespeichert werden soll</param>
        public void WriteEnumValue<TEnum>(String Name, Object value) where TEnum : struct
        {
            // The enum name is written, then checked by parsing it back as TEnum; the check only
            // asserts and does not stop the write.
            // An enum with several names for one value writes the first declared one.
            string s = value is Enum e ? e.ToDeclaredName() : value.ToString();
            WriteAttributeString(Name, s);
            // Enum.Parse is case-sensitive, accepts numeric strings and throws for text that
            // matches no name, after the attribute has already been written.
            TraceHelper.Assert(Enum.Parse(typeof(TEnum), s) != null);
        }

        /// <summary>
        /// Schreibt einen Enum-Wert (Typ aus dem Wert)
        /// </summary>
        public void WriteEnumValue<TEnum>(String Name, TEnum value) where TEnum : struct
        {
            WriteEnumValue<TEnum>(Name, (Object)value);
        }

        /// <summary>
        /// Schreibt einen Enumwert falls value ungleich defaultValue
        /// </summary>
        /// <param name="Name">Name des Attributes</param>
        /// <param name="value">Wert, der gespeichert werden soll</param>
        public void WriteEnumValue<TEnum>(String Name, Object value, Object defaultValue, bool serializeDefaultValue = false) where TEnum : struct
        {
            // Object.Equals on boxed values also compares types. A boxed int 0 is not equal to a
            // boxed enum whose value is 0, so it is written.
            if (serializeDefaultValue || (!Object.Equals(value, defaultValue)))
            {
                WriteEnumValue<TEnum>(Name, value);
            }
        }

        /// <summary>
        /// Schreibt einen Enumwert falls value ungleich defaultValue (Typ aus dem Wert)
        /// </summary>
        public void WriteEnumValue<TEnum>(String Name, TEnum value, TEnum defaultValue, bool serializeDefaultValue = false) where TEnum : struct
        {
            WriteEnumValue<TEnum>(Name, (Object)value, (Object)defaultValue, serializeDefaultValue);
        }

        public void WriteAttributeString(String Name, Type t)
        {
            // Unlike a null string, a null type writes no attribute at all.
            if (t == null)
            {
                return;
            }

            WriteAttributeString(Name, XmlConvertDataType.ToString(t));
        }

        public void WriteAttributeString(String Name, DateTime t)
        {
            // The value is converted to UTC first, and a DateTime of Unspecified kind is treated
            // as local time. The "R" format keeps whole seconds only, so fractions of a second are
            // lost.
            WriteAttributeString(Name, t.ToUniversalTime().ToString("R"));
        }

        public void WriteAttributeString(String Name, Guid guid)
        {
            // The default Guid format: 36 lowercase hex digits and hyphens.
            WriteAttributeString(Name, guid.ToString());
        }

        /// <summary>
        /// Writes the same text as WriteEnumValue, but without the parse check.
        /// </summary>
        public void WriteAttributeString(String Name, Enum val)
        {
            WriteAttributeString(Name, val.ToDeclaredName());
        }

        public void WriteAttributeString(String Name, Char ch)
        {
            // '\0' is written as an empty attribute value, not as "__null".
            if (ch == '\0')
            {
                WriteAttributeString(Name, "");
                return;
            }
            WriteAttributeString(Name, ch.ToString());
        }

        /// <summary>
        /// Gives an LTXmlTextWriter the chance to replace the type that is recorded. A null object
        /// throws InvalidOperationException.
        /// </summary>
        private Type OverwriteType(object obj)
        {
            if (obj == null)
            {
                throw new InvalidOperationException("101220121642");
            }

            if (writer is LTXmlTextWriter)
            {
                return ((LTXmlTextWriter)writer).OverwriteType(obj);
            }
            return obj.GetType();
        }


        public void Write(String Name, IXmlSerializable obj, WriteOptions options = null)
        {
            // A null object writes nothing, not even the element.
            if (obj == null)
            {
                return;
            }

            if (options == null)
            {
                options = new WriteOptions();
            }

            options = WriteOptionsAttribute.GetOptions(obj, options);

            WriteStartElement(Name);
            // The IgnoreTypeError and fallback attributes are written only together with Type.
            // Options that omit Type therefore drop them as well. The attribute names come from
            // LTXmlReaderHelper.
            if (!options.OmitTypeAttribute)
            {
                Type objType = OverwriteType(obj);
                WriteAttributeString("Type", XmlConvertDataType.ToString(objType));
                if (options.IgnoreTypeError)
                {
                    WriteAttributeString(LTXmlReaderHelper._IgnoreTypeErrorAttributeName, true);
                }
                if (options.TypeErrorFallbackType != null)
                {
                    WriteAttributeString(LTXmlReaderHelper._TypeErrorFallbackAttributeName, options.TypeErrorFallbackType);
                }
            }

            // The object receives the raw writer, not this helper. Every attribute above is
            // written before WriteXml, because attributes cannot follow child content.
            obj.WriteXml(writer);

            WriteEndElement();
        }

        /// <summary>
        /// Writes the object without Type attribute; the reader knows the type.
        /// </summary>
        public void WriteWithoutType(String Name, IXmlSerializable obj)
        {
            Write(Name, obj, WriteOptions.OmitType());
        }

        /// <summary>
        /// The wrapper goes through Write with default options.
        /// </summary>
        public void WriteStringEnumerable(String name, IEnumerable<String> values)
        {
            var wrapper = new StringEnumerableSerializer();
            wrapper.Values = values;
            Write(name, wrapper);
        }

        public void WriteDoubleEnumerable(String name, IEnumerable<Double> values)
        {
            var wrapper = new DoubleEnumerableSerializer();
            wrapper.Values = values;
            Write(name, wrapper);
        }

        /// <summary>
        /// The Type attribute is always omitted for convertible values.
        /// </summary>
        public void WriteConvertible(String name, IConvertible o)
        {
            Write(name, new ConvertibleSerializer { Convertible = o }, new WriteOptions { OmitTypeAttribute = true });
        }

        /// <summary>
        /// Writes an element whose only content is the rId attribute.
        /// </summary>
        public void WriteRelID(String name, String relID)
        {
            WriteStartElement(name);
            WriteRelIDAttribute(relID);
            WriteEndElement();
        }

        public void WriteRelIDAttribute(String relID)
        {
            WriteAttributeString("rId", relID);
        }

        public void WriteWithXmlSerializer(String Name, Object o)
        {
            if (o == null)
            {
                return;
            }
            // A new XmlSerializer is built for the runtime type on every call. The serializer
            // writes its own root element inside the element named by Name. A null object writes
            // nothing.
            var serializer = new System.Xml.Serialization.XmlSerializer(o.GetType());
            WriteStartElement(Name);
            serializer.Serialize(this.Writer, o);
            WriteEndElement();
        }

        /// <summary>
        /// The stream, file name hint, folder type and compression flag are packed into a
        /// ByteArraySerializer and written like any IXmlSerializable.
        /// </summary>
        public void Write(String Name, String refFilename, System.IO.Stream st, FolderType folderType, bool bCompress = false, WriteOptions options = null)
        {
            var wrapper = new ByteArraySerializer();
            wrapper.Compress = bCompress;
            wrapper.Stream = st;
            wrapper.FilenameHint = refFilename;
            wrapper.FolderType = folderType;
            Write(Name, wrapper, options);
        }

        public void Write(String Name, byte[] bytes, bool bCompress, String filenameHint, FolderType folderType, WriteOptions options = null)
        {
            var wrapper = new ByteArraySerializer();
            wrapper.Compress = bCompress;
            // A null bytes array throws ArgumentNullException from the MemoryStream constructor.
            wrapper.Stream = new MemoryStream(bytes);
            wrapper.FilenameHint = filenameHint;
            wrapper.FolderType = folderType;
            Write(Name, wrapper, options);
        }

        public void WriteFile(String name, String filename, FolderType folderType, bool bCompress = false, string uniqueFilename = null)
        {
            // The unique name is computed before the file is opened, so a missing file fails in
            // GetUniqueFilename with FileNotFoundException.
            String ufName = String.IsNullOrEmpty(uniqueFilename) ? GetUniqueFilename(filename) : uniqueFilename;
            // FileShare.ReadWrite allows the file to be read while other processes have it open
            // for writing. The stream is closed when Write returns.
            using (FileStream st = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                Write(name, ufName, st, folderType, bCompress);
            }
        }

        public static String GetUniqueFilename(string filename)
        {
            if (!File.Exists(filename))
            {
                throw new FileNotFoundException(filename);
            }

            DateTime dt = File.GetLastWriteTimeUtc(filename);

            // The last-write time in ticks is formatted as hex and prefixed to the file name: a
            // tick count of 255 for "report.txt" gives "FF_report.txt". The result changes
            // whenever the file is rewritten.
            String s = String.Format("{0:X}_{1}", dt.Ticks, Path.GetFileName(filename));
            return s;
        }

        public void WriteDocProperties(DocProperties props)
        {
            // Properties are written only by archive writers; for any other writer the call does
            // nothing.
            if (IsArchive)
            {
                ((IArchiveWriter)writer).WriteDocProperties(props);
            }
        }

        public static String SerializeSerializableObject(IXmlSerializable obj, IServiceProvider serviceProvider = null)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }
            // The element name is the short type name after EncodeName, so "Ns.Foo, Asm" becomes
            // "Ns.Foo_x002C__x0020_Asm".
            return SerializeSerializableObject(obj, ShortTypeNames.GetShortTypeName(obj.GetType()), serviceProvider);
        }

        public static String SerializeSerializableObject(IXmlSerializable obj, String elementName, IServiceProvider serviceProvider = null)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }
            // No WriteStartDocument is issued, so the string has no XML declaration.
            using (StringWriter sw = new StringWriter())
            {
                using (LTXmlTextWriter writer = new LTXmlTextWriter(sw))
                {
                    SerializeSerializableObject(writer, obj, elementName, serviceProvider);
                    // Both writers are flushed before ToString so that any buffered output is
                    // included.
                    writer.Flush();
                    sw.Flush();
                    String s = sw.ToString();
                    return s;
                }
            }
        }

        public static void SerializeSerializableObject(LTXmlTextWriter writer, IXmlSerializable obj, String elementName, IServiceProvider serviceProvider = null)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }
            // Replaces the writer's service provider, even with null, before writing.
            writer.ServiceProvider = serviceProvider;
            LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
            helper.Write(elementName, obj);
        }

        public static void SerializeSerializableObject(LTXmlTextWriter writer, IXmlSerializable obj, IServiceProvider serviceProvider = null)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }
            SerializeSerializableObject(writer, obj, ShortTypeNames.GetShortTypeName(obj.GetType()), serviceProvider);
        }

        public static void SerializeToRegistry(String key, String valueName, IXmlSerializable value)
        {
            // A null value stores null under valueName. Otherwise the value is stored as XML with
            // the root element "object".
            String storeValue = null;
            if (value != null)
            {
                storeValue = SerializeSerializableObject(value, "object", null);
            }
            BriveVik.Common.Registry.Registry.Default.WriteValue(key, valueName, storeValue);
        }

        public static IXmlSerializable CloneSerializableObject(IXmlSerializable obj)
        {
            return LTXmlReaderHelper.CloneSerializableObject(obj);
        }

        /// <summary>
        /// This and the next two members act only on an LTXmlTextWriter; for any other writer they
        /// do nothing.
        /// </summary>
        public void AddStatusInfo(XmlStatusInfoType type, String title, String message)
        {
            if (writer is LTXmlTextWriter)
            {
                ((LTXmlTextWriter)writer).AddXmlStatusInfo(type, title, message);
            }
        }

        public void AddStatusInfo(XmlStatusInfoType type, String title, String message, Exception exception)
        {
            if (writer is LTXmlTextWriter)
            {
                ((LTXmlTextWriter)writer).AddXmlStatusInfo(type, title, message, exception);
            }
        }

        public void SetStatusText(String text)
        {
            if (writer is LTXmlTextWriter)
            {
                ((LTXmlTextWriter)writer).SetStatusText(text);
            }
        }

        /// <summary>
        /// Returns null when the writer does not implement IServiceProvider. For an LTXmlTextWriter
        /// the request goes on to that writer's ServiceProvider.
        /// </summary>
        public object GetService(Type serviceType)
        {
            if (writer is IServiceProvider)
            {
                return ((IServiceProvider)writer).GetService(serviceType);
            }
            return null;
        }
    }

    public static class LTXmlWriterHelperExtensions
    {
        /// <summary>
        /// Write with the serializable type named explicitly.
        /// </summary>
        public static void Write<T>(this LTXmlWriterHelper helper, String Name, T obj, LTXmlWriterHelper.WriteOptions options = null) where T : IXmlSerializable
        {
            // For a struct T the cast boxes the value before Write is called.
            helper.Write(Name, (IXmlSerializable)obj, options);
        }
    }
}
