/*
 * Reads one XML element for an IXmlSerializable object: the attributes are copied when the helper
 * is built, and the children are collected into a per-element Scope. Helpers find that Scope
 * through a table kept per reader, keyed by depth and matched by line and position.
 * ReadChildElements sends each child, in a fixed order, to a custom handler, a queued delayed
 * read, a wildcard handler, typed creation, or keeps it as raw XML text. The Read and ReadDelayed
 * members later take results out of Scope.Objects, turning raw text into objects on a fresh reader
 * through ReadRaw. The static part resolves stored type names with a cache and also offers
 * whole-object deserialize and clone entry points.
 */
using BriveVik.Common.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using BriveVik.Common.Xml.Special;

namespace BriveVik.Common.Xml
{
    /// <summary>
    /// Counterpart of LTXmlWriterHelper: reads the attributes of the current element and its child
    /// elements. Helpers created on the same element (a class and its base classes, each in its own
    /// ReadXml) share one set of handlers and read objects; the first ReadElements that reaches the
    /// element content reads all children, the others find them already read.
    /// Children with a custom handler go to that handler, children with a Type attribute are created
    /// and read, all others are kept as XML until Read/ReadDelayed asks for them.
    /// </summary>
    public sealed class LTXmlReaderHelper : IServiceProvider, IDisposable
    {
        /// <summary>
        /// When this child attribute is true, an unresolvable type is logged as a warning rather
        /// than an error by GetElementType; the child is skipped either way.
        /// </summary>
        public const string _IgnoreTypeErrorAttributeName = "IgnoreTypeError";
        /// <summary>
        /// Names a second type that GetElementType and DeserializeSerializableObject try when the
        /// Type attribute can not be resolved.
        /// </summary>
        public const string _TypeErrorFallbackAttributeName = "TypeErrorFallbackType";
        private const string _TypeAttributeName = "Type";
        /// <summary>
        /// An attribute holding this marker reads as null in GetAttribute, including the overload
        /// that takes a string default, which returns null instead of that default.
        /// </summary>
        private const string _NullValue = "__null";

        #region element scope shared by the helpers of one element

        /// <summary>
        /// An element kept as XML text, because nobody asked for it while it was read.
        /// </summary>
        private sealed class RawElement
        {
            /// <summary>
            /// Outer XML of the whole element taken with ReadOuterXml, so that OpenRaw can later
            /// start a reader positioned on the element itself.
            /// </summary>
            public string Xml;
        }

        /// <summary>
        /// One pending request from ReadDelayedObject or ReadDelayed, kept in Scope.Delayed until
        /// ReadChildElement meets an element of that name; all requests for one name receive the
        /// same value.
        /// </summary>
        private sealed class DelayedRead
        {
            /// <summary>
            /// Null when the requested type is abstract or an interface, so that any read instance
            /// matches; the first entry's Type is also the fallback type for an element without a
            /// Type attribute.
            /// </summary>
            public Type Type;
            /// <summary>
            /// Reads the element itself instead of creating Type (element text).
            /// </summary>
            public Func<XmlReader, object> ReadFunc;
            /// <summary>
            /// Receives the value once it has been read.
            /// </summary>
            public Action<object> Setter;
        }

        /// <summary>
        /// State of one element, shared by every helper built on it. The element is identified by
        /// depth plus line and position, so the next sibling at the same depth gets a new scope.
        /// </summary>
        private sealed class Scope
        {
            public int Depth;
            public int Line;
            public int Position;
            /// <summary>
            /// Set once the children have been read or there is nothing to read; after that,
            /// ReadElements returns at once and ReadDelayed no longer queues requests.
            /// </summary>
            public bool Done;
            /// <summary>
            /// Keyed by the decoded element name; the key "*" takes any child that no named handler
            /// or delayed text read claimed.
            /// </summary>
            public readonly Dictionary<string, XmlReaderDelegate> Handlers = new Dictionary<string, XmlReaderDelegate>();
            /// <summary>
            /// The entry for each child name is an instance, a string or a RawElement that has not
            /// been read yet; a later element with the same name replaces the entry.
            /// </summary>
            public readonly Dictionary<string, object> Objects = new Dictionary<string, object>();
            /// <summary>
            /// Delayed requests by element name; ReadChildElement removes a name's list once it
            /// hands out the value.
            /// </summary>
            public readonly Dictionary<string, List<DelayedRead>> Delayed = new Dictionary<string, List<DelayedRead>>();
        }

        /// <summary>
        /// The scopes of one reader by depth; at most one per depth, the one for the element
        /// currently open there.
        /// </summary>
        private sealed class ReaderContext
        {
            public readonly Dictionary<int, Scope> Scopes = new Dictionary<int, Scope>();

            /// <summary>
            /// Drops the scope at this depth and every deeper one. The keys are collected first
            /// because a Dictionary must not change while it is being enumerated.
            /// </summary>
            public void RemoveFrom(int depth)
            {
                List<int> remove = null;
                foreach (int d in Scopes.Keys)
                {
                    if (d >= depth)
                    {
                        (remove ?? (remove = new List<int>())).Add(d);
                    }
                }
                if (remove != null)
                {
                    foreach (int d in remove)
                    {
                        Scopes.Remove(d);
                    }
                }
            }
        }

        /// <summary>
        /// One context per reader. The weak table lets the context go together with the reader,
        /// with no explicit cleanup.
        /// </summary>
        private static readonly ConditionalWeakTable<XmlReader, ReaderContext> s_contexts = new ConditionalWeakTable<XmlReader, ReaderContext>();

        /// <summary>
        /// Readers without line info give 0 and 0, so for them all elements at one depth have the
        /// same position.
        /// </summary>
        private static void GetPosition(XmlReader reader, out int line, out int position)
        {
            IXmlLineInfo li = reader as IXmlLineInfo;
            if (li != null && li.HasLineInfo())
            {
                line = li.LineNumber;
                position = li.LinePosition;
            }
            else
            {
                line = 0;
                position = 0;
            }
        }

        /// <summary>
        /// True while the reader still stands on this helper's start tag, that is, when a base
        /// ReadXml returned without moving past it.
        /// </summary>
        private bool IsOnScopeElement()
        {
            if (reader.NodeType != XmlNodeType.Element || reader.Depth != scope.Depth)
            {
                return false;
            }
            int line, pos;
            GetPosition(reader, out line, out pos);
            return line == scope.Line && pos == scope.Position;
        }

        #endregion

        private readonly XmlReader reader;
        private readonly ReaderContext context;
        private readonly Scope scope;
        /// <summary>
        /// Copy of the element's attributes under their decoded names, so attribute reads still
        /// work after the reader has moved into the children.
        /// </summary>
        private readonly Dictionary<string, string> attributes = new Dictionary<string, string>();
        /// <summary>
        /// Used only for readers that are no EvtaRix; for an EvtaRix the provider is kept on the
        /// reader (see ServiceProvider).
        /// </summary>
        private IServiceProvider m_ServiceProvider;

        public LTXmlReaderHelper(XmlReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException(nameof(reader));
            }
            this.reader = reader;

            // The reader may arrive on the declaration, whitespace, a comment or an attribute. It
            // is moved onto the element so that depth, position and attributes belong to that
            // element; at document start, MoveToContent goes past the declaration to the root.
            switch (reader.NodeType)
            {
                case XmlNodeType.None:
                case XmlNodeType.XmlDeclaration:
                case XmlNodeType.Whitespace:
                case XmlNodeType.SignificantWhitespace:
                case XmlNodeType.Comment:
                case XmlNodeType.ProcessingInstruction:
                case XmlNodeType.DocumentType:
                    reader.MoveToContent();
                    break;
                case XmlNodeType.Attribute:
                    reader.MoveToElement();
                    break;
            }

            // Every helper on this reader shares this context.
            context = s_contexts.GetOrCreateValue(reader);

            int line, pos;
            GetPosition(reader, out line, out pos);
            int depth = reader.Depth;
            Scope s;
            // The scope is reused when an unfinished scope already exists for this exact element;
            // that is how the helpers of a class and of its base classes see the same handlers and
            // objects.
            if (context.Scopes.TryGetValue(depth, out s) && !s.Done && s.Line == line && s.Position == pos)
            {
                scope = s;
            }
            else
            {
                // A different element at this depth: the older scopes at this depth and below are
                // stale and are dropped before the new one is stored.
                context.RemoveFrom(depth);
                scope = new Scope { Depth = depth, Line = line, Position = pos };
                // A helper on a node that is no element (end of the content) has nothing to read.
                scope.Done = reader.NodeType != XmlNodeType.Element;
                context.Scopes[depth] = scope;
            }

            // Empty for readers that are no EvtaRix, so AddObject then cuts no prefix.
            CurrentPath = (reader as EvtaRix)?.CurrentPath ?? string.Empty;

            // The reader is put back on the element after the loop, so the caller still finds it
            // on the start tag.
            if (reader.NodeType == XmlNodeType.Element && reader.HasAttributes)
            {
                for (int i = 0; i < reader.AttributeCount; i++)
                {
                    reader.MoveToAttribute(i);
                    attributes[XmlConvert.DecodeName(reader.Name)] = reader.Value;
                }
                reader.MoveToElement();
            }
        }

        public XmlReader Reader
        {
            get
            {
                return reader;
            }
        }

        /// <summary>
        /// Path of the element this helper reads ("/root/child"), when the reader keeps one.
        /// Objects added with AddObject under CurrentPath + name are read back with Read(name).
        /// </summary>
        public string CurrentPath { get; }

        /// <summary>
        /// When false, children whose type can not be created are reported and skipped; when
        /// true, the error is thrown.
        /// </summary>
        public bool ThrowObjectCreationErrors { get; set; }

        /// <summary>
        /// Nothing to release: the scope belongs to the reader's context, not to the helper.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Factory for helpers; the current root is the plain constructor.
        /// </summary>
        public sealed class Factory
        {
            /// <summary>
            /// Returns a plain new helper; a helper made here shares the scope of any earlier
            /// helper on the same element.
            /// </summary>
            public LTXmlReaderHelper Create(XmlReader reader)
            {
                return new LTXmlReaderHelper(reader);
            }
        }

        public static Factory CurrentRoot { get; } = new Factory();

        #region services and status

        /// <summary>
        /// Setting the value on an EvtaRix stores it on the reader, so every helper on that reader
        /// sees it; only for other readers is it kept in this helper.
        /// </summary>
        public IServiceProvider ServiceProvider
        {
            get
            {
                if (m_ServiceProvider != null)
                {
                    return m_ServiceProvider;
                }
                return (reader as EvtaRix)?.ServiceProvider;
            }
            set
            {
                EvtaRix rix = reader as EvtaRix;
                if (rix != null)
                {
                    rix.ServiceProvider = value;
                }
                else
                {
                    m_ServiceProvider = value;
                }
            }
        }

        /// <summary>
        /// The local provider is asked first; when it gives null, the reader is asked, provided it
        /// implements IServiceProvider itself. Otherwise the result is null.
        /// </summary>
        public object GetService(Type serviceType)
        {
            if (m_ServiceProvider != null)
            {
                object o = m_ServiceProvider.GetService(serviceType);
                if (o != null)
                {
                    return o;
                }
            }
            IServiceProvider sp = reader as IServiceProvider;
            if (sp != null)
            {
                return sp.GetService(serviceType);
            }
            return null;
        }

        /// <summary>
        /// Null unless the reader is an EvtaRix.
        /// </summary>
        public PerformanceMonitor PerformanceMonitor
        {
            get
            {
                return (reader as EvtaRix)?.PerformanceMonitor;
            }
        }

        /// <summary>
        /// False for readers that do not implement IArchiveReader.
        /// </summary>
        public bool IsArchive
        {
            get
            {
                return (reader is IArchiveReader) && ((IArchiveReader)reader).IsArchive;
            }
        }

        /// <summary>
        /// Value of the "rId" attribute; null when it is missing or holds the null marker.
        /// </summary>
        public string GetRelID()
        {
            return GetAttribute("rId");
        }

        public void SetStatusText(string text)
        {
            XmlStatus.SetStatus(reader, text);
        }

        /// <summary>
        /// A status message goes to the IXmlStatusLogger service when GetService finds one;
        /// otherwise the status info writes itself out as a trace message.
        /// </summary>
        private void Log(XmlStatusLoggerArgs args)
        {
            IXmlStatusLogger logger = GetService(typeof(IXmlStatusLogger)) as IXmlStatusLogger;
            if (logger != null)
            {
                logger.Log(args);
            }
            else
            {
                args.StatusInfo.WriteTraceMessage();
            }
        }

        public void AddStatusInfo(XmlStatusInfoType type, string title, string message)
        {
            Log(new XmlStatusLoggerArgs(type, title, message));
        }

        public void AddStatusInfo(XmlStatusInfoType type, string title, string message, Exception exception)
        {
            Log(new XmlStatusLoggerArgs(type, title, message, exception));
        }

        /// <summary>
        /// Records a message only the first time its id is seen in this read.
        /// </summary>
        public void AddStatusInfoOnce(XmlStatusInfoType type, string title, string message, object messageId)
        {
            Log(new XmlStatusLoggerArgs(new XmlStatusInfo(type, title, message), messageId, true));
        }

        #endregion

        #region attributes

        /// <summary>
        /// True even when the attribute holds the null marker, for which GetAttribute gives null.
        /// </summary>
        public bool HasAttribute(string name)
        {
            return attributes.ContainsKey(name);
        }

        /// <summary>
        /// Null when the attribute is missing or holds the null marker.
        /// </summary>
        public string GetAttribute(string name)
        {
            string s;
            if (!attributes.TryGetValue(name, out s) || s == _NullValue)
            {
                return null;
            }
            return s;
        }

        /// <summary>
        /// The result tells whether the attribute exists, whatever its value: a null marker gives
        /// true with value null.
        /// </summary>
        public bool ReadAttribute(string name, out string value)
        {
            value = GetAttribute(name);
            return attributes.ContainsKey(name);
        }

        /// <summary>
        /// Only a missing attribute gives the default; the null marker gives null, and an empty
        /// value gives the empty string.
        /// </summary>
        public string GetAttribute(string name, string _default)
        {
            string s;
            if (!attributes.TryGetValue(name, out s))
            {
                return _default;
            }
            return s == _NullValue ? null : s;
        }

        /// <summary>
        /// A missing, null-marked or empty attribute counts as absent, so each typed overload
        /// returns its default for it.
        /// </summary>
        private bool TryGet(string name, out string s)
        {
            s = GetAttribute(name);
            return !string.IsNullOrEmpty(s);
        }

        /// <summary>
        /// Parse errors are logged as warnings under the attribute name and give the default; other
        /// exceptions pass on. For example, "12x" for an int gives a FormatException, a warning and
        /// the default, and "300" for a byte gives an OverflowException and the default.
        /// </summary>
        private T Convert<T>(string name, T _default, Func<string, T> conv)
        {
            string s;
            if (!TryGet(name, out s))
            {
                return _default;
            }
            try
            {
                return conv(s);
            }
            catch (FormatException exc)
            {
                AddStatusInfo(XmlStatusInfoType.Warning, name, exc.Message, exc);
                return _default;
            }
            catch (OverflowException exc)
            {
                AddStatusInfo(XmlStatusInfoType.Warning, name, exc.Message, exc);
                return _default;
            }
        }

        /// <summary>
        /// XmlConvert parses the culture-independent XML form of each type, so "1.5" reads the same
        /// under every locale.
        /// </summary>
        public int GetAttribute(string name, int _default)
        {
            return Convert(name, _default, XmlConvert.ToInt32);
        }

        public uint GetAttribute(string name, uint _default)
        {
            return Convert(name, _default, XmlConvert.ToUInt32);
        }

        public long GetAttribute(string name, long _default)
        {
            return Convert(name, _default, XmlConvert.ToInt64);
        }

        public short GetAttribute(string name, short _default)
        {
            return Convert(name, _default, XmlConvert.ToInt16);
        }

        public byte GetAttribute(string name, byte _default)
        {
            return Convert(name, _default, XmlConvert.ToByte);
        }

        public float GetAttribute(string name, float _default)
        {
            return Convert(name, _default, XmlConvert.ToSingle);
        }

        /// <summary>
        /// XmlConvert also accepts "INF", "-INF" and "NaN" here.
        /// </summary>
        public double GetAttribute(string name, double _default)
        {
            return Convert(name, _default, XmlConvert.ToDouble);
        }

        public decimal GetAttribute(string name, decimal _default)
        {
            return Convert(name, _default, XmlConvert.ToDecimal);
        }

        /// <summary>
        /// XmlConvert.ToBoolean takes "true", "false", "1" and "0"; "yes" is a FormatException and
        /// so gives the default.
        /// </summary>
        public bool GetAttribute(string name, bool _default)
        {
            return Convert(name, _default, XmlConvert.ToBoolean);
        }

        /// <summary>
        /// The writer stores the null character as an empty string.
        /// </summary>
        public char GetAttribute(string name, char _default)
        {
            // A missing attribute gives the default, and so does the null marker, because this
            // overload returns null for it. An empty value gives '\0', and longer text keeps only
            // its first character, so "ab" gives 'a'.
            string s = GetAttribute(name, (string)null);
            if (s == null)
            {
                return _default;
            }
            return s.Length == 0 ? '\0' : s[0];
        }

        /// <summary>
        /// Written as UTC in RFC1123 format; read back as local time.
        /// </summary>
        public DateTime GetAttribute(string name, DateTime _default)
        {
            // The text is parsed with the invariant culture and adjusted to UTC, then turned into
            // local time; unparsable text goes through Convert's warning path.
            return Convert(name, _default, s => DateTime.Parse(s, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AdjustToUniversal).ToLocalTime());
        }

        public Guid GetAttribute(string name, Guid _default)
        {
            // Text that is no GUID makes the constructor throw FormatException, which Convert
            // turns into a warning and the default.
            return Convert(name, _default, s => new Guid(s));
        }

        /// <summary>
        /// Reads the numbered attributes Name, Name_1, Name_2 ... written for a string array.
        /// </summary>
        public string[] GetAttributeStrings(string name, string[] _default)
        {
            // A missing base attribute gives the default, and a null-marked one gives an empty
            // array.
            if (!attributes.ContainsKey(name))
            {
                return _default;
            }
            string first = GetAttribute(name);
            if (first == null)
            {
                return new string[0];
            }
            List<string> values = new List<string> { first };
            // Numbering starts at 1 and stops at the first gap: Name="a", Name_1="b", Name_3="d"
            // gives {"a", "b"}.
            for (int i = 1; attributes.ContainsKey(String.Format("{0}_{1}", name, i)); i++)
            {
                values.Add(GetAttribute(String.Format("{0}_{1}", name, i)));
            }
            return values.ToArray();
        }

        /// <summary>
        /// An unresolvable name gives the default without a status entry.
        /// </summary>
        public Type GetTypeAttribute(string name, Type _default)
        {
            string s = GetAttribute(name);
            if (string.IsNullOrEmpty(s))
            {
                return _default;
            }
            Type t = ResolveType(s);
            return t ?? _default;
        }

        /// <summary>
        /// Without an explicit default, a missing or unknown value gives the enum's zero value.
        /// </summary>
        public T GetEnumValue<T>(string name) where T : struct
        {
            return GetEnumValue<T>(name, default(T));
        }

        /// <summary>
        /// Enum values are written by name; numbers are accepted as well. Unknown names give the
        /// default.
        /// </summary>
        public T GetEnumValue<T>(string name, T _default) where T : struct
        {
            string s = GetAttribute(name);
            if (string.IsNullOrEmpty(s))
            {
                return _default;
            }
            T value;
            // The case-sensitive match is tried first, so an exact name wins over one that differs
            // only in case. Numeric text such as "42" also parses, even when no member has that
            // value.
            if (Enum.TryParse<T>(s, false, out value))
            {
                return value;
            }
            if (Enum.TryParse<T>(s, true, out value))
            {
                return value;
            }
            AddStatusInfo(XmlStatusInfoType.Warning, name, String.Format("{0}: {1}", typeof(T).Name, s));
            return _default;
        }

        /// <summary>
        /// Matching ignores case from the start, and an unknown name gives the default without a
        /// status entry.
        /// </summary>
        public object GetEnumValue(string name, Type enumType, object _default)
        {
            string s = GetAttribute(name);
            if (string.IsNullOrEmpty(s))
            {
                return _default;
            }
            try
            {
                return Enum.Parse(enumType, s, true);
            }
            catch (ArgumentException)
            {
                return _default;
            }
        }

        #endregion

        #region types and instances

        /// <summary>
        /// Resolves a stored type name: registered short names, then the name as written, then the
        /// full type name in the loaded assemblies (names written by an older assembly layout).
        /// </summary>
        public Type ResolveType(string typeName)
        {
            Type t = null;
            try
            {
                // A registered short name wins over any type that Type.GetType would find under
                // the same text.
                if (XmlDataTypeRegistry.TryGetType(typeName, out t))
                {
                    return OverwriteType(t);
                }
                // With throwOnError false an unknown name gives null, but a malformed name or a
                // failing assembly load can still throw; those exceptions are caught below.
                t = Type.GetType(typeName, false);
            }
            catch (Exception exc) when (exc is ArgumentException || exc is IOException || exc is TypeLoadException || exc is BadImageFormatException)
            {
                t = null;
            }
            if (t == null)
            {
                t = FindLoadedType(typeName);
            }
            // OverwriteType is applied to every found type, whichever step found it.
            return t == null ? null : OverwriteType(t);
        }

        /// <summary>
        /// An EvtaRix may replace a resolved type; other readers keep the type unchanged.
        /// </summary>
        private Type OverwriteType(Type t)
        {
            EvtaRix rix = reader as EvtaRix;
            return rix != null ? rix.OverwriteType(t) : t;
        }

        /// <summary>
        /// Results by full type name, including failures stored as null; every access happens under
        /// a lock on this dictionary.
        /// </summary>
        private static readonly Dictionary<string, Type> s_loadedTypes = new Dictionary<string, Type>();

        private static Type FindLoadedType(string typeName)
        {
            // "Namespace.Type, Assembly" or "Namespace.Generic`1[[Arg, Asm]], Assembly": the full
            // name ends at the first comma outside brackets.
            int level = 0;
            int end = typeName.Length;
            // For "System.Collections.Generic.List`1[[System.Int32, mscorlib]], mscorlib", the
            // comma inside the brackets is passed over at level 2, and the name ends before ",
            // mscorlib".
            for (int i = 0; i < typeName.Length; i++)
            {
                char c = typeName[i];
                if (c == '[')
                {
                    level++;
                }
                else if (c == ']')
                {
                    level--;
                }
                else if (c == ',' && level == 0)
                {
                    end = i;
                    break;
                }
            }
            string fullName = typeName.Substring(0, end).Trim();
            // FindGenericType calls back into this method while the lock is held; Monitor locks
            // are re-entrant, so the same thread enters again.
            lock (s_loadedTypes)
            {
                Type t;
                if (s_loadedTypes.TryGetValue(fullName, out t))
                {
                    return t;
                }
                // A plain name is searched in every loaded assembly, and the first assembly in
                // GetAssemblies order that knows it wins.
                if (fullName.IndexOf('[') < 0)
                {
                    foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        t = asm.GetType(fullName, false);
                        if (t != null)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    t = FindGenericType(fullName);
                }
                // Failures are cached as well, so the assemblies are searched only once per name.
                s_loadedTypes[fullName] = t;
                return t;
            }
        }

        /// <summary>
        /// For "System.Collections.Generic.Dictionary`2[[System.String, mscorlib],[System.Int32,
        /// mscorlib]]", the definition is looked up as "...Dictionary`2", and each top-level
        /// bracket group becomes one type argument.
        /// </summary>
        private static Type FindGenericType(string fullName)
        {
            int open = fullName.IndexOf('[');
            Type def = FindLoadedType(fullName.Substring(0, open));
            if (def == null || !def.IsGenericTypeDefinition)
            {
                return null;
            }
            // Drops the outer '[' and the last ']', which leaves "[System.String,
            // mscorlib],[System.Int32, mscorlib]".
            string args = fullName.Substring(open + 1, fullName.Length - open - 2);
            List<Type> argTypes = new List<Type>();
            int level = 0;
            int start = -1;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == '[')
                {
                    if (level == 0)
                    {
                        start = i + 1;
                    }
                    level++;
                }
                else if (args[i] == ']')
                {
                    level--;
                    if (level == 0)
                    {
                        // Each argument is tried with Type.GetType, then through the loaded
                        // assemblies; one argument that can not be found makes the whole generic
                        // type null.
                        Type a = Type.GetType(args.Substring(start, i - start), false) ?? FindLoadedType(args.Substring(start, i - start));
                        if (a == null)
                        {
                            return null;
                        }
                        argTypes.Add(a);
                    }
                }
            }
            try
            {
                // A wrong number of arguments or a broken constraint throws ArgumentException,
                // which gives null.
                return def.MakeGenericType(argTypes.ToArray());
            }
            catch (ArgumentException)
            {
                return null;
            }
        }

        private object CreateInstance(Type t)
        {
            // nonPublic is true, so a private parameterless constructor is enough; an EvtaRix is
            // told about every object created here.
            object o = Activator.CreateInstance(t, true);
            (reader as EvtaRix)?.FireCreatedInstance(o);
            return o;
        }

        /// <summary>
        /// Type of the child element the reader stands on: its Type attribute, else the fallback
        /// type. Null (with a status entry) when the stored type is unknown and may be ignored.
        /// </summary>
        private Type GetElementType(string elementName, Type fallback, out bool skip)
        {
            // The Type attribute is read from the child the reader stands on, not from this
            // helper's attribute copy. Without it the fallback is returned, even when that is
            // null, and skip stays false.
            skip = false;
            string typeName = reader.GetAttribute(_TypeAttributeName);
            if (string.IsNullOrEmpty(typeName))
            {
                return fallback;
            }
            Type t = ResolveType(typeName);
            if (t != null)
            {
                return t;
            }
            string fallbackName = reader.GetAttribute(_TypeErrorFallbackAttributeName);
            if (!string.IsNullOrEmpty(fallbackName))
            {
                t = ResolveType(fallbackName);
                if (t != null)
                {
                    return t;
                }
            }
            // A concrete fallback type is used in place of an unknown stored type, and no status
            // entry is made.
            if (fallback != null && !fallback.IsAbstract && !fallback.IsInterface)
            {
                return fallback;
            }
            string ignore = reader.GetAttribute(_IgnoreTypeErrorAttributeName);
            // IgnoreTypeError="true" lowers the entry to a warning; missing or false gives an
            // error.
            XmlStatusInfoType severity = (ignore != null && XmlConvert.ToBoolean(ignore)) ? XmlStatusInfoType.Warning : XmlStatusInfoType.Error;
            AddStatusInfo(severity, elementName, String.Format("Type not found: {0}", typeName));
            skip = true;
            return null;
        }

        #endregion

        #region handlers and child elements

        public void AddCustomHandler(string name, XmlReaderDelegate handler)
        {
            // The handler lives in the shared scope, so a handler that a base class registers also
            // applies to the helpers of derived classes on the same element; a second registration
            // replaces the first.
            scope.Handlers[name] = handler;
        }

        /// <summary>
        /// Creates a T whose ReadXml reads the element with the given name.
        /// </summary>
        public T AddCustomHandler<T>(string name) where T : IXmlSerializable, new()
        {
            // The new instance is returned so that the caller keeps what its ReadXml fills once
            // the element has been read.
            T instance = new T();
            AddCustomHandler(name, instance.ReadXml);
            return instance;
        }

        public bool ContainsCustomHandler(string name)
        {
            return scope.Handlers.ContainsKey(name);
        }

        public bool RemoveCustomHandler(string name)
        {
            return scope.Handlers.Remove(name);
        }

        /// <summary>
        /// Whether the child elements of this element have been read.
        /// </summary>
        public bool ElementsRead
        {
            get
            {
                return scope.Done;
            }
        }

        public void ReadElements()
        {
            ReadElements(null);
        }

        /// <summary>
        /// The base class reads first (it shares this element and may read the children itself);
        /// when it has not, the children are read here.
        /// </summary>
        public void ReadElements(XmlReaderDelegate baseReader)
        {
            // Children are read at most once per element; later calls, from any helper on the
            // element, return at once.
            if (scope.Done)
            {
                return;
            }
            if (baseReader != null)
            {
                // The base reader receives the same reader on the same element. A helper it builds
                // there finds this scope, and if that helper reads the children, Done is set.
                baseReader(reader);
                if (scope.Done)
                {
                    return;
                }
                // The base ReadXml moved past the element without going through a helper, so
                // nothing is left to read here.
                if (!IsOnScopeElement())
                {
                    // The base class consumed the element without a helper.
                    scope.Done = true;
                    return;
                }
            }
            ReadChildElements();
        }

        private void ReadChildElements()
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                scope.Done = true;
                return;
            }
            // An empty element has no children; Read moves the reader past it, just as the end tag
            // is consumed below.
            if (reader.IsEmptyElement)
            {
                scope.Done = true;
                reader.Read();
                return;
            }

            // Steps from the start tag into the content.
            reader.Read();
            while (true)
            {
                // Moves past whitespace, comments and processing instructions to the next element,
                // text or end tag.
                reader.MoveToContent();
                // The end tag closes the content, and EOF or None guards against truncated input.
                if (reader.NodeType == XmlNodeType.EndElement || reader.NodeType == XmlNodeType.None || reader.EOF)
                {
                    break;
                }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    ReadChildElement();
                }
                else
                {
                    // Text beside child elements belongs to nobody.
                    reader.Skip();
                }
            }
            // Done is set before the end tag is read, so helpers created afterwards on this
            // element treat it as finished.
            scope.Done = true;
            // The end tag is consumed so the reader stands behind the element, as callers of
            // ReadXml expect.
            if (reader.NodeType == XmlNodeType.EndElement)
            {
                reader.Read();
            }
        }

        /// <summary>
        /// Hands the element the reader stands on to a reader delegate and makes sure the reader
        /// is behind the element afterwards, however much the delegate read.
        /// </summary>
        private void InvokeOnElement(XmlReaderDelegate deleg)
        {
            int depth = reader.Depth;
            int line, pos;
            GetPosition(reader, out line, out pos);
            // Scopes at the child's depth and below are cleared before the call, so a helper the
            // delegate creates starts fresh. They are cleared again afterwards, because they
            // belong to the finished child.
            context.RemoveFrom(depth);
            try
            {
                deleg(reader);
            }
            finally
            {
                context.RemoveFrom(depth);
            }

            // The reader is on an element at the child's depth: either the delegate did not move,
            // which is found by the same line and position, or it already reached the next
            // sibling.
            if (reader.NodeType == XmlNodeType.Element && reader.Depth == depth)
            {
                int l2, p2;
                GetPosition(reader, out l2, out p2);
                if (l2 == line && p2 == pos)
                {
                    // The delegate did not move.
                    reader.Skip();
                }
                return;
            }
            // Still inside the element: skip its rest.
            while (!reader.EOF && reader.Depth > depth)
            {
                if (reader.NodeType == XmlNodeType.Element && reader.Depth == depth + 1)
                {
                    reader.Skip();
                }
                else
                {
                    reader.Read();
                }
            }
            // The child's own end tag is consumed so that the next sibling or the parent's end tag
            // comes next.
            if (reader.NodeType == XmlNodeType.EndElement && reader.Depth == depth)
            {
                reader.Read();
            }
        }

        /// <summary>
        /// The order is a named handler, a queued text read, the wildcard handler, then typed
        /// creation from the Type attribute or a delayed fallback type, and last raw XML text.
        /// </summary>
        private void ReadChildElement()
        {
            string name = XmlConvert.DecodeName(reader.Name);

            XmlReaderDelegate handler;
            if (scope.Handlers.TryGetValue(name, out handler) && handler != null)
            {
                InvokeOnElement(handler);
                return;
            }

            List<DelayedRead> delayed;
            scope.Delayed.TryGetValue(name, out delayed);
            // A delayed text read reads the element right away, and every request queued for the
            // name gets the same string.
            if (delayed != null && delayed[0].ReadFunc != null)
            {
                scope.Delayed.Remove(name);
                object value = null;
                InvokeOnElement(r => value = delayed[0].ReadFunc(r));
                scope.Objects[name] = value;
                foreach (DelayedRead d in delayed)
                {
                    d.Setter(value);
                }
                return;
            }

            // A wildcard handler takes every child that nobody else asked for.
            if (scope.Handlers.TryGetValue("*", out handler) && handler != null)
            {
                InvokeOnElement(handler);
                return;
            }
            // The first delayed request's type also serves for elements that carry no Type
            // attribute.
            Type fallback = (delayed != null && delayed.Count > 0) ? delayed[0].Type : null;

            bool hasType = !string.IsNullOrEmpty(reader.GetAttribute(_TypeAttributeName));
            if (!hasType && fallback == null)
            {
                // ReadOuterXml also moves the reader behind the element.
                scope.Objects[name] = new RawElement { Xml = reader.ReadOuterXml() };
                return;
            }

            bool skip;
            Type t = GetElementType(name, fallback, out skip);
            // The status entry for an unknown type has already been made in GetElementType.
            if (skip || t == null)
            {
                reader.Skip();
                return;
            }
            // Taken together, the two tests turn away exactly the types that do not implement
            // IXmlSerializable, arrays included; abstract or interface types that do implement it
            // go on to CreateInstance, whose exception is handled below.
            if (t.IsAbstract || t.IsInterface || (!typeof(IXmlSerializable).IsAssignableFrom(t) && !t.IsArray))
            {
                if (!typeof(IXmlSerializable).IsAssignableFrom(t))
                {
                    AddStatusInfo(XmlStatusInfoType.Error, name, String.Format("Type can not be read: {0}", t));
                    reader.Skip();
                    return;
                }
            }

            object instance;
            try
            {
                // With ThrowObjectCreationErrors false, the listed creation failures are logged as
                // errors and the element is skipped; every other exception propagates.
                instance = CreateInstance(t);
            }
            catch (Exception exc) when (!ThrowObjectCreationErrors && (exc is MissingMethodException || exc is MemberAccessException || exc is System.Reflection.TargetInvocationException || exc is NotSupportedException))
            {
                AddStatusInfo(XmlStatusInfoType.Error, name, exc.Message, exc);
                reader.Skip();
                return;
            }

            IXmlSerializable ser = instance as IXmlSerializable;
            if (ser == null)
            {
                reader.Skip();
                return;
            }
            InvokeOnElement(ser.ReadXml);
            // The instance is stored after ReadXml, so Read finds it fully read.
            scope.Objects[name] = instance;

            // Only delayed requests whose type matches receive the instance; the whole list is
            // removed either way, so unmatched setters are never called.
            if (delayed != null)
            {
                scope.Delayed.Remove(name);
                foreach (DelayedRead d in delayed)
                {
                    if (d.Type == null || d.Type.IsInstanceOfType(instance))
                    {
                        d.Setter(instance);
                    }
                }
            }
        }

        /// <summary>
        /// Opens a reader on an element that was kept as XML text, positioned on the element.
        /// </summary>
        private XmlReader OpenRaw(RawElement raw)
        {
            // A separate EvtaRix over the saved text, so reading a kept element leaves the main
            // reader's position untouched.
            EvtaRix rix = new EvtaRix(new StringReader(raw.Xml));
            rix.WhitespaceHandling = WhitespaceHandling.None;
            // Helpers on the raw reader see this helper as their ServiceProvider.
            rix.ServiceProvider = this;
            // Moves onto the saved element, so a ReadXml called on the returned reader starts at
            // its start tag.
            rix.MoveToContent();
            return rix;
        }

        /// <summary>
        /// Reads a kept element into an instance of t (or the type named in the element).
        /// </summary>
        private object ReadRaw(string name, RawElement raw, Type t, IXmlSerializable target)
        {
            using (XmlReader r = OpenRaw(raw))
            {
                // The helper's constructor sets up a scope for the element on the new reader, and
                // its ResolveType goes through the new reader's OverwriteType.
                LTXmlReaderHelper h = new LTXmlReaderHelper(r);
                // With a target given, the Type attribute is ignored and the element is read into
                // the target.
                IXmlSerializable instance = target;
                if (instance == null)
                {
                    string typeName = r.GetAttribute(_TypeAttributeName);
                    Type tt = string.IsNullOrEmpty(typeName) ? null : h.ResolveType(typeName);
                    tt = tt ?? t;
                    // An abstract or interface type gives null, and so does a created object that
                    // is no IXmlSerializable.
                    if (tt == null || tt.IsAbstract || tt.IsInterface)
                    {
                        return null;
                    }
                    instance = CreateInstance(tt) as IXmlSerializable;
                    if (instance == null)
                    {
                        return null;
                    }
                }
                instance.ReadXml(r);
                return instance;
            }
        }

        /// <summary>
        /// Also true for elements that are still kept as raw text and have not been turned into
        /// objects yet.
        /// </summary>
        public bool Contains(string name)
        {
            return scope.Objects.ContainsKey(name);
        }

        /// <summary>
        /// The object read for the element name, or the default. An element stored without type is
        /// read into the default instance when one is given.
        /// </summary>
        public IXmlSerializable Read(string name, IXmlSerializable _default)
        {
            object o;
            if (!scope.Objects.TryGetValue(name, out o))
            {
                return _default;
            }
            RawElement raw = o as RawElement;
            if (raw != null)
            {
                // Without a default the kept element stays raw and the result is null.
                if (_default == null)
                {
                    return null;
                }
                object r = ReadRaw(name, raw, null, _default);
                // The read object replaces the raw entry, so later reads of the name get the same
                // instance.
                scope.Objects[name] = r;
                return r as IXmlSerializable ?? _default;
            }
            // A stored object that is no IXmlSerializable, a string for example, gives the
            // default.
            return o as IXmlSerializable ?? _default;
        }

        public T Read<T>(string name, T _default = default(T))
        {
            object o;
            if (!scope.Objects.TryGetValue(name, out o))
            {
                return _default;
            }
            RawElement raw = o as RawElement;
            if (raw != null)
            {
                Type t = typeof(T);
                IXmlSerializable target = _default as IXmlSerializable;
                // When T can not be created and no target is given, only the element's own Type
                // attribute decides. For abstract Shape, a raw element with Type="Circle" gives a
                // Circle, and one without a Type gives the default.
                if (target == null && (t.IsAbstract || t.IsInterface || !typeof(IXmlSerializable).IsAssignableFrom(t)))
                {
                    o = ReadRaw(name, raw, null, null);
                }
                else
                {
                    o = ReadRaw(name, raw, t, target);
                }
                if (o == null)
                {
                    return _default;
                }
                // The raw entry is replaced by the object, so later reads of the name get the same
                // instance.
                scope.Objects[name] = o;
            }
            if (o is ImageSerializer && !(o is T))
            {
                // An image is written through an ImageSerializer and read back as its image.
                o = ((ImageSerializer)o).Image;
            }
            // A stored object of another type gives the default, but it stays in Objects for other
            // reads.
            if (o is T)
            {
                return (T)o;
            }
            return _default;
        }

        /// <summary>
        /// The object read for the element name. An element kept without type is returned as a
        /// reader on that element unless a type to read it with is given.
        /// </summary>
        public object Read(string name, Type type, object _default)
        {
            object o;
            if (!scope.Objects.TryGetValue(name, out o))
            {
                return _default;
            }
            RawElement raw = o as RawElement;
            if (raw != null)
            {
                if (type == null)
                {
                    // Each call opens a new reader on the kept XML, and the entry stays raw; the
                    // caller owns the returned reader.
                    return OpenRaw(raw);
                }
                // The element's Type attribute wins over the given type, and the given type is
                // used when there is no such attribute.
                o = ReadRaw(name, raw, type, null);
                if (o == null)
                {
                    return _default;
                }
                scope.Objects[name] = o;
            }
            return o;
        }

        /// <summary>
        /// Bytes written with LTXmlWriterHelper.Write(name, byte[] ...) or Write(name, file, stream ...).
        /// </summary>
        public byte[] Read(string name, byte[] _default, bool bCompress)
        {
            object o;
            if (!scope.Objects.TryGetValue(name, out o))
            {
                return _default;
            }
            ByteArraySerializer bas = o as ByteArraySerializer;
            RawElement raw = o as RawElement;
            if (bas == null && raw != null)
            {
                // bCompress applies only while the element is still raw; an element that has
                // already been read keeps its own serializer setting. The serializer read here is
                // not stored back.
                bas = new ByteArraySerializer { Compress = bCompress };
                ReadRaw(name, raw, null, bas);
            }
            if (bas == null || bas.Stream == null)
            {
                return _default;
            }
            using (MemoryStream ms = new MemoryStream())
            {
                // The stream position is reset before and after the copy, so repeated reads of a
                // seekable stream get all the bytes.
                if (bas.Stream.CanSeek)
                {
                    bas.Stream.Position = 0;
                }
                bas.Stream.CopyTo(ms);
                if (bas.Stream.CanSeek)
                {
                    bas.Stream.Position = 0;
                }
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Calls the setter with the object read for the element: right away when the elements are
        /// already read, else when the element is read. Elements written without a Type attribute
        /// are read as T.
        /// </summary>
        internal void ReadDelayedObject(Type type, string name, Action<object> setter)
        {
            // The element is looked for under its decoded name, and the setter is called at most
            // once for it.
            if (setter == null)
            {
                throw new ArgumentNullException(nameof(setter));
            }
            object o;
            // The element has already been read: the setter runs now, turning a raw entry into an
            // object first.
            if (scope.Objects.TryGetValue(name, out o))
            {
                RawElement raw = o as RawElement;
                if (raw != null)
                {
                    // For an abstract type or an interface, only the element's Type attribute
                    // decides.
                    o = ReadRaw(name, raw, (type.IsAbstract || type.IsInterface) ? null : type, null);
                    if (o != null)
                    {
                        scope.Objects[name] = o;
                    }
                }
                // An object of another type, or a failed read, leaves the setter uncalled.
                if (type.IsInstanceOfType(o))
                {
                    setter(o);
                }
                return;
            }
            // The children have been read and the name was not among them, so the setter is never
            // called.
            if (scope.Done)
            {
                return;
            }
            AddDelayed(name, new DelayedRead { Type = (type.IsAbstract || type.IsInterface) ? null : type, Setter = setter });
        }

        #region values read through a serializer class

        /// <summary>
        /// How ReadDelayedValue gets a value that is no IXmlSerializable: an instance of
        /// SerializerType is read, and GetValue takes the value out of it.
        /// </summary>
        private sealed class ValueSerializer
        {
            public Type SerializerType;
            public Func<object, object> GetValue;
        }

        private static readonly Dictionary<Type, ValueSerializer> s_valueSerializers = new Dictionary<Type, ValueSerializer>();

        /// <summary>
        /// Registers the serializer class that reads values of a type that is no IXmlSerializable
        /// itself (RectangleF through RectangleFSerializer ...), for ReadDelayed&lt;T&gt;.
        /// </summary>
        public static void RegisterValueSerializer(Type valueType, Type serializerType, Func<object, object> getValue)
        {
            // A later registration for the same value type replaces the earlier one.
            lock (s_valueSerializers)
            {
                s_valueSerializers[valueType] = new ValueSerializer { SerializerType = serializerType, GetValue = getValue };
            }
        }

        /// <summary>
        /// Registers the drawing types that are no IXmlSerializable themselves, before the first
        /// use of the class.
        /// </summary>
        static LTXmlReaderHelper()
        {
            RegisterValueSerializer(typeof(BriveVik.Drawing.RectangleF), typeof(RectangleFSerializer), o => ((RectangleFSerializer)o).Rect);
            RegisterValueSerializer(typeof(BriveVik.Drawing.Drawing2D.Matrix), typeof(MatrixSerializer), o => ((MatrixSerializer)o).Matrix);
            RegisterValueSerializer(typeof(BriveVik.Drawing.Color), typeof(ColorSerializer), o => ((ColorSerializer)o).Color);
            RegisterValueSerializer(typeof(BriveVik.Drawing.Font), typeof(FontSerializer), o => ((FontSerializer)o).Font);
            RegisterValueSerializer(typeof(BriveVik.Drawing.Pen), typeof(PenSerializer), o => ((PenSerializer)o).Pen);
            RegisterValueSerializer(typeof(BriveVik.Drawing.Brush), typeof(BrushSerializer), o => ((BrushSerializer)o).Brush);
        }

        internal void ReadDelayedValue<T>(string name, Action<T> setter)
        {
            Type t = typeof(T);
            // IXmlSerializable types are read directly, and the setter gets the object cast to T.
            if (typeof(IXmlSerializable).IsAssignableFrom(t))
            {
                ReadDelayedObject(t, name, o => setter((T)o));
                return;
            }
            ValueSerializer vs = null;
            lock (s_valueSerializers)
            {
                // Walks up the base types, so a class derived from a registered type, for example
                // one derived from BriveVik.Drawing.Brush, uses the nearest registered base.
                for (Type tt = t; tt != null && vs == null; tt = tt.BaseType)
                {
                    s_valueSerializers.TryGetValue(tt, out vs);
                }
            }
            if (vs == null)
            {
                // A type that is neither IXmlSerializable nor registered can not be read delayed
                // at all.
                throw new NotSupportedException(String.Format("ReadDelayed: {0}", t));
            }
            // The serializer type is the expected type, so elements without a Type attribute are
            // created as that serializer.
            ReadDelayedObject(vs.SerializerType, name, o => setter((T)vs.GetValue(o)));
        }

        #endregion

        /// <summary>
        /// Requests for the same name pile up, and all of them are served by the one element.
        /// </summary>
        private void AddDelayed(string name, DelayedRead d)
        {
            List<DelayedRead> delayedReads;
            if (!scope.Delayed.TryGetValue(name, out delayedReads))
            {
                delayedReads = new List<DelayedRead>();
                scope.Delayed[name] = delayedReads;
            }
            delayedReads.Add(d);
        }

        /// <summary>
        /// Calls the setter with the text of the element.
        /// </summary>
        public void ReadDelayed(string name, Action<string> setter)
        {
            if (setter == null)
            {
                throw new ArgumentNullException(nameof(setter));
            }
            object o;
            if (scope.Objects.TryGetValue(name, out o))
            {
                RawElement raw = o as RawElement;
                if (raw != null)
                {
                    using (XmlReader r = OpenRaw(raw))
                    {
                        // The text content of the kept element replaces the raw entry, so later
                        // reads get the string directly.
                        o = r.ReadElementContentAsString();
                    }
                    scope.Objects[name] = o;
                }
                // Only a string or a StringElementSerializer reaches the setter; any other stored
                // object leaves it uncalled.
                if (o is string)
                {
                    setter((string)o);
                }
                else if (o is StringElementSerializer)
                {
                    setter(((StringElementSerializer)o).String);
                }
                return;
            }
            if (scope.Done)
            {
                return;
            }
            // Queued with a ReadFunc, so ReadChildElement reads the element as text as soon as it
            // meets it.
            AddDelayed(name, new DelayedRead { ReadFunc = r => r.ReadElementContentAsString(), Setter = v => setter((string)v) });
        }

        /// <summary>
        /// Reads the element the reader stands on as an object of the type in its Type attribute.
        /// </summary>
        public IXmlSerializable ReadSerializableObject()
        {
            return ReadSerializableObject(null);
        }

        /// <summary>
        /// Reads the element the reader stands on into the given object, or into a new object of
        /// the type in its Type attribute when none is given.
        /// </summary>
        public IXmlSerializable ReadSerializableObject(IXmlSerializable target)
        {
            // When the reader is not on an element, the target comes back unchanged and the reader
            // does not move.
            if (reader.NodeType != XmlNodeType.Element)
            {
                return target;
            }
            string name = XmlConvert.DecodeName(reader.Name);
            IXmlSerializable instance = target;
            if (instance == null)
            {
                bool skip;
                // No fallback type is given, so an element without a Type attribute is skipped and
                // gives null.
                Type t = GetElementType(name, null, out skip);
                if (skip || t == null || t.IsAbstract || t.IsInterface)
                {
                    reader.Skip();
                    return null;
                }
                // Unlike ReadChildElement, this catch does not take NotSupportedException, so that
                // exception always propagates.
                try
                {
                    instance = CreateInstance(t) as IXmlSerializable;
                }
                catch (Exception exc) when (!ThrowObjectCreationErrors && (exc is MissingMethodException || exc is MemberAccessException || exc is System.Reflection.TargetInvocationException))
                {
                    AddStatusInfo(XmlStatusInfoType.Error, name, exc.Message, exc);
                    instance = null;
                }
                if (instance == null)
                {
                    reader.Skip();
                    return null;
                }
            }
            // InvokeOnElement leaves the reader behind the element however much ReadXml consumed.
            InvokeOnElement(instance.ReadXml);
            return instance;
        }

        /// <summary>
        /// Adds an object read by a handler; names given as CurrentPath + name are read back with
        /// Read(name).
        /// </summary>
        public void AddObject(string name, object obj)
        {
            // Only the exact CurrentPath prefix is cut off: with CurrentPath "/a/b", the name
            // "/a/b/X" is stored as "/X", and other names are stored unchanged.
            if (!string.IsNullOrEmpty(CurrentPath) && name.StartsWith(CurrentPath, StringComparison.Ordinal))
            {
                name = name.Substring(CurrentPath.Length);
            }
            scope.Objects[name] = obj;
        }

        /// <summary>
        /// An element that is still raw comes back as a new XmlReader on it, not as an object.
        /// </summary>
        public object Read(string name)
        {
            return Read(name, (Type)null, null);
        }

        /// <summary>
        /// Null unless the reader is an IArchiveReader that reports an archive.
        /// </summary>
        public DocProperties ReadDocProperties()
        {
            IArchiveReader ar = reader as IArchiveReader;
            return (ar != null && ar.IsArchive) ? ar.ReadDocProperties() : null;
        }

        /// <summary>
        /// Extracts a file written with LTXmlWriterHelper.WriteFile into the target directory (by
        /// default a folder below the temp path) and returns its full path, or null when the
        /// element is missing.
        /// </summary>
        public string ReadFile(string name, string targetDirectory = null, bool overwriteExisting = false)
        {
            object o;
            if (!scope.Objects.TryGetValue(name, out o))
            {
                return null;
            }
            ByteArraySerializer bas = o as ByteArraySerializer;
            RawElement raw = o as RawElement;
            if (bas == null && raw != null)
            {
                bas = new ByteArraySerializer();
                ReadRaw(name, raw, null, bas);
                // The read serializer replaces the raw entry, so a second call uses it without
                // reading the XML again.
                scope.Objects[name] = bas;
            }
            if (bas == null || bas.Stream == null)
            {
                return null;
            }
            // Without a target directory, the file goes to a fixed folder below the temp path.
            if (string.IsNullOrEmpty(targetDirectory))
            {
                targetDirectory = Path.Combine(Path.GetTempPath(), "Easymap", "EmbeddedFiles");
            }
            Directory.CreateDirectory(targetDirectory);
            // GetFileName strips any directory part of the hint, so the file stays inside the
            // target directory; without a hint the name is a new GUID.
            string fileName = string.IsNullOrEmpty(bas.FilenameHint) ? Guid.NewGuid().ToString("N") : Path.GetFileName(bas.FilenameHint);
            string path = Path.Combine(targetDirectory, fileName);
            // An existing file is kept unless overwriteExisting is set, and its path is returned
            // either way.
            if (overwriteExisting || !File.Exists(path))
            {
                if (bas.Stream.CanSeek)
                {
                    bas.Stream.Position = 0;
                }
                using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write))
                {
                    bas.Stream.CopyTo(fs);
                }
                if (bas.Stream.CanSeek)
                {
                    bas.Stream.Position = 0;
                }
            }
            return path;
        }

        #endregion

        #region typed elements written by LTXmlWriterHelper

        public IEnumerable<string> ReadStringEnumerable(string name, IEnumerable<string> _default)
        {
            // A missing element, or an element that does not read as this serializer, gives the
            // default.
            StringEnumerableSerializer s = Read<StringEnumerableSerializer>(name, null);
            return s != null ? s.Values : _default;
        }

        public IEnumerable<double> ReadDoubleEnumerable(string name, IEnumerable<double> _default)
        {
            DoubleEnumerableSerializer s = Read<DoubleEnumerableSerializer>(name, null);
            return s != null ? s.Values : _default;
        }

        public IConvertible ReadConvertible(string name, IConvertible _default)
        {
            ConvertibleSerializer s = Read<ConvertibleSerializer>(name, null);
            return s != null ? s.Convertible : _default;
        }

        public T ReadWithXmlSerializer<T>(string name, T _default)
        {
            object o;
            // Only elements that are still raw can be read here; one already read into an object
            // gives the default.
            if (!scope.Objects.TryGetValue(name, out o) || !(o is RawElement))
            {
                return _default;
            }
            using (XmlReader r = OpenRaw((RawElement)o))
            {
                // Steps over the wrapper element, so the XmlSerializer reads the first element
                // inside it.
                r.ReadStartElement();
                r.MoveToContent();
                var serializer = new XmlSerializer(typeof(T));
                return (T)serializer.Deserialize(r);
            }
        }

        #endregion

        #region static helpers

        public static EvtaRix CreateFileReader(string filename)
        {
            // UTF-8 unless a byte order mark says otherwise; the caller owns the returned reader
            // and its stream.
            StreamReader sr = new StreamReader(filename, Encoding.UTF8, true);
            EvtaRix rix = new EvtaRix(sr);
            rix.WhitespaceHandling = WhitespaceHandling.None;
            return rix;
        }

        /// <summary>
        /// Reads an object written by LTXmlWriterHelper.SerializeSerializableObject: the root
        /// element carries the Type attribute.
        /// </summary>
        public static IXmlSerializable DeserializeSerializableObject(string s, IServiceProvider serviceProvider = null)
        {
            // A null or empty string gives null without parsing.
            if (string.IsNullOrEmpty(s))
            {
                return null;
            }
            using (StringReader sr = new StringReader(s))
            using (EvtaRix rix = new EvtaRix(sr))
            {
                rix.WhitespaceHandling = WhitespaceHandling.None;
                rix.ServiceProvider = serviceProvider;
                return DeserializeSerializableObject(rix);
            }
        }

        public static IXmlSerializable DeserializeSerializableObject(XmlReader reader)
        {
            reader.MoveToContent();
            // This helper sets up the root's scope, and the helper that instance.ReadXml creates
            // on the same element finds and shares it.
            LTXmlReaderHelper h = new LTXmlReaderHelper(reader);
            string typeName = h.GetAttribute(_TypeAttributeName);
            if (string.IsNullOrEmpty(typeName))
            {
                return null;
            }
            Type t = h.ResolveType(typeName);
            // Without a usable fallback type, an error is logged under the stored name and the
            // result is null.
            if (t == null)
            {
                string fallback = h.GetAttribute(_TypeErrorFallbackAttributeName);
                t = string.IsNullOrEmpty(fallback) ? null : h.ResolveType(fallback);
            }
            if (t == null)
            {
                h.AddStatusInfo(XmlStatusInfoType.Error, typeName, String.Format("Type not found: {0}", typeName));
                return null;
            }
            IXmlSerializable instance = (IXmlSerializable)h.CreateInstance(t);
            // ReadXml is called directly on the reader, with no InvokeOnElement around it.
            instance.ReadXml(reader);
            return instance;
        }

        /// <summary>
        /// Fills an existing instance from a string written by SerializeSerializableObject.
        /// </summary>
        public static void DeserializeSerializableObject(IXmlSerializable obj, string s, IServiceProvider serviceProvider = null)
        {
            if (obj == null)
            {
                throw new ArgumentNullException(nameof(obj));
            }
            if (string.IsNullOrEmpty(s))
            {
                return;
            }
            using (StringReader sr = new StringReader(s))
            using (EvtaRix rix = new EvtaRix(sr))
            {
                rix.WhitespaceHandling = WhitespaceHandling.None;
                rix.ServiceProvider = serviceProvider;
                DeserializeSerializableObject(obj, rix);
            }
        }

        public static void DeserializeSerializableObject(IXmlSerializable obj, XmlReader reader)
        {
            if (obj == null)
            {
                throw new ArgumentNullException(nameof(obj));
            }
            // The root needs no Type attribute; obj decides which ReadXml runs.
            reader.MoveToContent();
            obj.ReadXml(reader);
        }

        /// <summary>
        /// Counterpart of LTXmlWriterHelper.SerializeToRegistry.
        /// </summary>
        public static IXmlSerializable DeserializeFromRegistry(string key, string valueName, IServiceProvider serviceProvider)
        {
            // A missing or empty registry value gives null.
            string s = BriveVik.Common.Registry.Registry.Default.ReadValue(key, valueName, (string)null);
            if (string.IsNullOrEmpty(s))
            {
                return null;
            }
            return DeserializeSerializableObject(s, serviceProvider);
        }

        public static IXmlSerializable CloneSerializableObject(IXmlSerializable obj)
        {
            return SerializationBasedClone._CloneBySerialization(obj, null);
        }

        /// <summary>
        /// Copies obj into the given instance by writing and reading it.
        /// </summary>
        public static IXmlSerializable CloneSerializableObject(IXmlSerializable obj, IXmlSerializable newObjectInstance)
        {
            // A null source gives null, and without a target instance, the serialization-based
            // clone makes the new object.
            if (obj == null)
            {
                return null;
            }
            if (newObjectInstance == null)
            {
                return CloneSerializableObject(obj);
            }
            // The source serves as the service provider for both steps when it implements
            // IServiceProvider.
            string s = ObjectToStringConverter.ToXmlString(obj, obj as IServiceProvider);
            ObjectToStringConverter.FromXmlString(s, newObjectInstance, obj as IServiceProvider);
            return newObjectInstance;
        }

        #endregion
    }

    public static class LTXmlReaderHelperExtensions
    {
        /// <summary>
        /// Reads a type attribute written by LTXmlWriterHelper.WriteAttributeString(name, Type).
        /// </summary>
        public static Type GetAttribute(this LTXmlReaderHelper helper, string name, Type _default)
        {
            return helper.GetTypeAttribute(name, _default);
        }

        public static string[] GetAttribute(this LTXmlReaderHelper helper, string name, string[] _default)
        {
            return helper.GetAttributeStrings(name, _default);
        }

        /// <summary>
        /// Calls the setter with the object read for the element (see ReadElements); elements
        /// written without Type attribute are read as T.
        /// </summary>
        public static void ReadDelayed<T>(this LTXmlReaderHelper helper, string name, Action<T> setter)
        {
            helper.ReadDelayedValue(name, setter);
        }

        /// <summary>
        /// Takes the same path as ReadDelayed: the value is handed over when the element is read,
        /// or at once if it already has been.
        /// </summary>
        public static void ReadDelayedLazy<T>(this LTXmlReaderHelper helper, string name, Action<T> setter)
        {
            helper.ReadDelayedValue(name, setter);
        }

        /// <summary>
        /// GetAttribute with the type named explicitly.
        /// </summary>
        public static T GetAttribute<T>(this LTXmlReaderHelper helper, string name, T _default)
        {
            // Known types go to their typed overloads, enums to GetEnumValue, and anything else to
            // its TypeConverter with invariant text. T = int? reaches the NullableConverter, so
            // "5" gives 5.
            Type t = typeof(T);
            object d = _default;
            object r;
            if (t == typeof(string)) r = helper.GetAttribute(name, (string)d);
            else if (t == typeof(int)) r = helper.GetAttribute(name, (int)d);
            else if (t == typeof(uint)) r = helper.GetAttribute(name, (uint)d);
            else if (t == typeof(long)) r = helper.GetAttribute(name, (long)d);
            else if (t == typeof(short)) r = helper.GetAttribute(name, (short)d);
            else if (t == typeof(byte)) r = helper.GetAttribute(name, (byte)d);
            else if (t == typeof(float)) r = helper.GetAttribute(name, (float)d);
            else if (t == typeof(double)) r = helper.GetAttribute(name, (double)d);
            else if (t == typeof(decimal)) r = helper.GetAttribute(name, (decimal)d);
            else if (t == typeof(bool)) r = helper.GetAttribute(name, (bool)d);
            else if (t == typeof(char)) r = helper.GetAttribute(name, (char)d);
            else if (t == typeof(DateTime)) r = helper.GetAttribute(name, (DateTime)d);
            else if (t == typeof(Guid)) r = helper.GetAttribute(name, (Guid)d);
            else if (t == typeof(Type)) r = helper.GetTypeAttribute(name, (Type)d);
            else if (t.IsEnum) r = helper.GetEnumValue(name, t, d);
            else
            {
                string s = helper.GetAttribute(name);
                if (s == null)
                {
                    return _default;
                }
                var conv = System.ComponentModel.TypeDescriptor.GetConverter(t);
                if (conv == null || !conv.CanConvertFrom(typeof(string)))
                {
                    return _default;
                }
                r = conv.ConvertFromInvariantString(s);
            }
            // A null result fails the 'is T' test, so for a string the null marker gives _default
            // here rather than null.
            return r is T ? (T)r : _default;
        }
    }
}
