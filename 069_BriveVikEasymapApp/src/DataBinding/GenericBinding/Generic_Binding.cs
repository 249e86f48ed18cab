/*
 * Links two components of an EMDocument through their names: BindFrom and BindTo hold the names,
 * and the BoundProperty attributes on each class mark each end as normal or forceDeletion.
 * LoeschweitergabeBinding only keeps the name pair and a caption, and its Bind and UnBind are
 * empty. NodeGenericBinding looks up both names with Document.FindNamedObject during Bind and uses
 * reflection to write each component into a named property of the other. UnBind sets those
 * properties back to null. It keeps the property names, a description and the InError flag across
 * ReadXml and WriteXml. Its four subclasses only add constructors and their own BoundProperty
 * attributes.
 */
namespace BriveVik.Easymap.App.DataBinding.GenericBinding {

    using System;
    using System.Diagnostics;
    using System.Reflection;
    using System.Windows.Forms;

    using BriveVik.Common.ComponentModel;
    using BriveVik.Common.Collections;
    using BriveVik.Common.Logging;
    using BriveVik.Common.Xml;
    using BriveVik.Easymap.App.DataBinding.WindowlessComponents;
    using BriveVik.Easymap.App.DataManager;
    using BriveVik.Easymap.App.Doc;
    using BriveVik.Easymap.App.Doc.Attributes;
    using BriveVik.Easymap.App.Properties;
    using BriveVik.WindowlessComponents.Special.Predefined;

    /// <summary>
    /// BindFrom is declared normal and BindTo forceDeletion. Since Bind and UnBind leave both
    /// components untouched, this class carries only the name pair, the caption and the roles these
    /// attributes declare.
    /// </summary>
    [BoundProperty("BindFrom", BindingType.normal)]
    [BoundProperty("BindTo", BindingType.forceDeletion)]
    [DebuggerDisplay("Caption={Caption}, Type={GetType()}")]
    public class LoeschweitergabeBinding : BaseDataBinder {

        #region Fields
        protected const string PROP_STRUKTUR = "BindFrom";
        protected const string PROP_COMPONENT = "BindTo";
        #endregion 

        #region Construction

#pragma warning disable
        public LoeschweitergabeBinding() {
        }
#pragma warning restore

        /// <summary>
        /// The base constructor has already run with doc, so the ArgumentNullException for a null
        /// master or slave comes after that but before any name is stored. Only names are kept, not
        /// the objects.
        /// </summary>
        public LoeschweitergabeBinding(EMDocument doc, 
            ILTComponent master, ILTComponent slave) : base(doc) {
            if (master == null) {
                throw new ArgumentNullException("master");
            }
            if (slave == null) {
                throw new ArgumentNullException("slave");
            }

            BindFrom = master.Name;
            BindTo = slave.Name;

            // Example: master caption "Karte" and slave caption "Tabelle" give the caption
            // Löschweitergabe für "Karte"->"Tabelle".
            Caption = string.Format("Löschweitergabe für \"{0}\"->\"{1}\"",
                master.Caption, slave.Caption);
        }
        #endregion Construction

        #region Overrides of BaseDataBinder
        public override void Bind() {
            // Intentianally left blank
        }

        public override void UnBind() {
            // Intentianally left blank
        }
        #endregion
    }

    /// <summary>
    /// During Bind, the property named m_FromPropertyName on the BindFrom object receives the
    /// BindTo object, and the property named m_ToPropertyName on the BindTo object receives the
    /// BindFrom object. A null property name turns that direction off, so the link can be one-way.
    /// This class declares no BoundProperty roles of its own; its subclasses do.
    /// </summary>
    [DebuggerDisplay("Description={Description}, Name={Name}, Type={GetType()}")]
    [Obsolete]
    public class NodeGenericBinding : BaseDataBinder {

        #region Fields
        /// <summary>
        /// Bind stores the lookup results here before it checks them, so they are set even when
        /// Bind then throws. UnBind and Dispose work on these cached objects, and UnBind resets
        /// them to null.
        /// </summary>
        private ILTComponent m_From = null;
        private ILTComponent m_To = null;
        /// <summary>
        /// Description loaded by ReadXml. Bind error messages and WriteXml prefer it, because the
        /// live Description shows [null] for objects that no longer resolve.
        /// </summary>
        private string m_readDescription = null;

        /// <summary>
        /// Names of public properties found by GetProperty on the runtime type of each object. Null
        /// means that direction is not set.
        /// </summary>
        protected string m_FromPropertyName;
        protected string m_ToPropertyName;
        #endregion

        #region Construction

        /// <summary> extern verfügbarer Konstruktor für Datensicherung </summary>
        protected NodeGenericBinding(EMDocument doc, string fromName, string fromPropName, string toName, string toPropName) : base(doc) {

            BindFrom = fromName;
            BindTo = toName;
            m_FromPropertyName = fromPropName;
            m_ToPropertyName = toPropName;
        }

        /// <summary> extern verfügbarer Konstruktor für Datensicherung </summary>
        protected NodeGenericBinding(string fromName, string fromPropName, string toName, string toPropName) :
                this(null, fromName, fromPropName, toName, toPropName) {
        }

        /// <summary>
        /// Both from and to must be non-null because their Name is read while the constructors
        /// chain. The document is passed as null and must be assigned later, before Bind.
        /// </summary>
        protected NodeGenericBinding(ILTComponent from, string fromPropName, ILTComponent to, string toPropName)
            : this(null, from.Name, fromPropName, to.Name, toPropName) {
        }

        /// <summary> internal (NO public, protected) verwendeter Konstruktor </summary>
        protected NodeGenericBinding() {
        }
        #endregion

        #region Properties
        /// <summary>
        /// Subclasses can return true here and in AllowBindToIsNull so that Bind accepts an end
        /// that does not resolve instead of throwing. Either flag also makes Dispose call UnBind
        /// even when an end is missing.
        /// </summary>
        protected virtual bool AllowBindFromIsNull {
            get {
                return false;
            }
        }

        protected virtual bool AllowBindToIsNull {
            get {
                return false;
            }
        }

        public string BindFromPropertyName {
            get {
                return m_FromPropertyName;
            }
        }

        public string BindToPropertyName {
            get {
                return m_ToPropertyName;
            }
        }

        /// <summary>
        /// Set when Bind finds a missing object or property, when WriteXml finds an end gone, or
        /// when it is read from XML. Once it is true, Bind returns at once, so a broken binding is
        /// not tried again.
        /// </summary>
        public bool InError {
            get;
            set;
        }

        #endregion

        #region Overrides
        /// <summary>
        /// Deleted or InError bindings are skipped without any error. Otherwise the steps run in
        /// order: resolve both names, check that each configured property exists, then assign in
        /// both directions.
        /// </summary>
        public override void Bind() {
            if (Deleted) {
                return;
            }
            if (InError) {
                return;
            }

            TraceHelper.Assert(Document != null);

            m_From = Document.FindNamedObject(BindFrom);
            m_To = Document.FindNamedObject(BindTo);

            // The description read from XML names the objects even after they are gone, so error
            // messages use it when it is present.
            var dsc = m_readDescription;
            if (string.IsNullOrEmpty(m_readDescription)) {
                dsc = Description;
            }

            // A missing end that the subclass does not allow sets InError, so later Bind calls
            // return early. The exception names the unresolved name.
            if (m_From == null && !AllowBindFromIsNull) {
                InError = true;
                throw new ObjectBindingException(BindFrom, dsc);
            }
            if (m_To == null && !AllowBindToIsNull) {
                InError = true;
                throw new ObjectBindingException(BindTo, dsc);
            }

            PropertyInfo pif1 = null;
            PropertyInfo pif2 = null;
            // The lookup is done only when both the property name and the object are present. If
            // the property does not exist on the object's runtime type, InError is set and
            // InvalidBindingSettingsException is thrown before either assignment.
            if (m_FromPropertyName != null && m_From != null) {
                pif1 = m_From.GetType().GetProperty(m_FromPropertyName);
                if (pif1 == null) {
                    InError = true;
                    throw new InvalidBindingSettingsException(GetPropertyErrorMessage(m_From, m_FromPropertyName));
                }
            }
            if (m_ToPropertyName != null && m_To != null) {
                pif2 = m_To.GetType().GetProperty(m_ToPropertyName);
                if (pif2 == null) {
                    InError = true;
                    throw new InvalidBindingSettingsException(GetPropertyErrorMessage(m_To, m_ToPropertyName));
                }
            }

            try {
                if (pif1 != null) {
                    if (m_To is EMDataSource) {
                        int unusedCount = ((EMDataSource)m_To).Count;
                    }
                    // Any exception, including one thrown by the property setter, is wrapped with
                    // the resource message. Unlike a missing object, it does not set InError.
                    pif1.SetValue(m_From, m_To, null);

                }
            } catch (Exception ex) {
                throw new Exception(DataBinding_Resources.FehlerBeimDynamischenBinden, ex);
            }

            // This runs only if the first assignment succeeded; when that one throws, the reverse
            // property stays unset.
            try {
                if (pif2 != null) {
                    pif2.SetValue(m_To, m_From, null);
                }
            } catch (Exception ex) {
                throw new Exception(DataBinding_Resources.FehlerBeimDynamischenBinden, ex);
            }
        }

        /// <summary>
        /// Example: property "Quelle" missing on a component of type X produces Eigenschaft
        /// "Quelle" in einem Objekt vom Typ "X" nicht vorhanden.
        /// </summary>
        private static string GetPropertyErrorMessage(object obj, string property) {
            return string.Format(
               "Eigenschaft \"{0}\" in einem Objekt vom Typ \"{1}\" nicht vorhanden.",
                property, obj.GetType());
        }

        /// <summary>
        /// Works only on the objects cached by Bind. Each configured property is set to null, and a
        /// failure is shown with TraceHelper.DisplayError on the document's form instead of being
        /// thrown. That way one end failing still lets the other end be cleared.
        /// </summary>
        public override void UnBind() {
            PropertyInfo pif1 = null;
            PropertyInfo pif2 = null;
            if (m_From != null) {
                if (m_FromPropertyName != null) {
                    pif1 = m_From.GetType().GetProperty(m_FromPropertyName);
                }

                try {
                    if (pif1 != null) {
                        pif1.SetValue(m_From, null, null);
                    }
                } catch (Exception ex) {
                    TraceHelper.DisplayError(Document.Form.ToIWindow(), ex,
                        DataBinding_Resources.FehlerBeimDynamischenBinden);
                }
            }

            if (m_To != null) {
                if (m_ToPropertyName != null) {
                    pif2 = m_To.GetType().GetProperty(m_ToPropertyName);
                }

                try {
                    if (pif2 != null) {
                        pif2.SetValue(m_To, null, null);
                    }
                } catch (Exception ex) {
                    TraceHelper.DisplayError(Document.Form.ToIWindow(), ex,
                        DataBinding_Resources.FehlerBeimDynamischenBinden);
                }
            }

            // Forgetting both objects makes a second UnBind, or a Dispose after UnBind, do
            // nothing.
            m_From = null;
            m_To = null;
        }

        /// <summary>
        /// Reads the two property names, the saved description and InError. Base class data follows
        /// as child elements through base.ReadXml.
        /// </summary>
        public override void ReadXml(System.Xml.XmlReader reader) {
            var lxrh = new LTXmlReaderHelper(reader);
            m_FromPropertyName = lxrh.GetAttribute("BindFromProp", null);
            m_ToPropertyName = lxrh.GetAttribute("BindToProp", null);

            // The current value is the default, so a missing attribute keeps any description
            // already held.
            m_readDescription = lxrh.GetAttribute("Description", m_readDescription);

            InError = lxrh.GetAttribute("InError", false);
            // A binding saved in error is also marked deleted, so Bind skips it from then on.
            if (InError) {
                m_deleted = true;
            }

            lxrh.ReadElements(new XmlReaderDelegate(base.ReadXml));
        }

        /// <summary>
        /// Builds its text from live lookups every time it is read. Any exception while building it
        /// is returned as text rather than thrown. Example: from caption 'Karte' with property
        /// Source, to caption 'Tabelle' deleted with no property, not deleted itself, gives
        /// "Bindung von 'Karte'  (Source) nach 'Tabelle' (Gelöscht) ([null])".
        /// </summary>
        public string Description {
            get {
                if (Document == null) {
                    return "(Kein Dokument gesetzt, keine Beschreibung möglich)";
                }
                try {
                    var obj1 = Document.FindNamedObject(BindFrom);
                    var obj2 = Document.FindNamedObject(BindTo);
                    var name1 = obj1 == null ? "[null]" : obj1.Caption;
                    var name2 = obj2 == null ? "[null]" : obj2.Caption;
                    var deleted1 = obj1 == null || !obj1.Deleted 
                        ? "" 
                        : "(Gelöscht)";
                    var deleted2 = obj2 == null || !obj2.Deleted 
                        ? "" 
                        : "(Gelöscht)";
                    var prop1 = m_FromPropertyName == null 
                        ? "[null]" 
                        : m_FromPropertyName;
                    var prop2 = m_ToPropertyName == null 
                        ? "[null]" 
                        : m_ToPropertyName;
                    // The prefix "deleted " marks a binding that itself is deleted, as opposed to
                    // its objects.
                    var blind = m_deleted ? "deleted " : "";

                    var result = string.Format(
                        "{7}{6} von '{0}' {1} ({2}) nach '{3}' {4} ({5})",
                        name1,
                        deleted1,
                        prop1,
                        name2,
                        deleted2,
                        prop2,
                        "Bindung",
                        blind);

                    return result;
                } catch (Exception ex) {
                    return "Fehler beim Erstellen der Beschreibung:" + ex.Message;
                }
            }
        }

        /// <summary>
        /// Writes the property names and a description, then checks whether the binding still
        /// holds. If it does not, the binding marks itself InError and deleted and reports an error
        /// status through the writer helper before InError is written. ReadXml then restores such a
        /// binding as deleted.
        /// </summary>
        public override void WriteXml(System.Xml.XmlWriter writer) {
            var lxwh = new LTXmlWriterHelper(writer);

            lxwh.WriteAttributeString("BindFromProp", m_FromPropertyName);
            lxwh.WriteAttributeString("BindToProp", m_ToPropertyName);

            var be1 = Document.FindNamedObject(BindFrom);
            var be2 = Document.FindNamedObject(BindTo);

            // An end counts as valid if its object exists and is not deleted, or if its name is
            // null. Example: BindFrom names a deleted object and BindTo is null, which gives
            // false.
            var bindingRemainsValid = (be1 != null && !be1.Deleted) || BindFrom == null;
            bindingRemainsValid &= (be2 != null && !be2.Deleted) || BindTo == null;

            // When an end is gone, the live Description would show [null], so a description read
            // earlier is written again if there is one.
            if ((be1 == null || be2 == null) && !string.IsNullOrEmpty(m_readDescription)) {
                lxwh.WriteAttributeString("Description", m_readDescription);
            } else {
                lxwh.WriteAttributeString("Description", Description);
            }

            if (!bindingRemainsValid) {
                TraceHelper.Assert(!Deleted);
                var missingObjectsException = new Exception(
                    "Fehler beim Schreiben einer Bindung:\nDie Objekte existieren nicht oder wurden gelöscht.\n\nAufgabe der Bindung:\n"
                    + Description);
                var saveException = new Exception(DataBinding_Resources.FehlerBeimSpeichern772, missingObjectsException);
                InError = true;
                m_deleted = true;

#pragma warning disable
                lxwh.AddStatusInfo(XmlStatusInfoType.Error, Resources.StatusTextDataBind,
                    saveException.Message, saveException);
#pragma warning restore
            }

            lxwh.WriteAttributeString("InError", InError);
            lxwh.WriteBaseClass(new XmlWriterDelegate(base.WriteXml));
        }

        /// <summary>
        /// UnBind runs only when both ends were cached by Bind or a subclass allows a null end.
        /// Base disposal follows in every case.
        /// </summary>
        public override void Dispose() {
            if ((m_From != null && m_To != null) ||
                    AllowBindFromIsNull || AllowBindToIsNull) {
                this.UnBind();
            }
            base.Dispose();
        }

        public override string ToString() {
            return string.Format("{0} ({1})", Description, base.ToString());
        }

        /// <summary>
        /// To be equal, the other binding must be a NodeGenericBinding or a subclass, the base
        /// comparison must hold, and both property names must match by ordinal string comparison,
        /// where null equals only null.
        /// </summary>
        public override bool IsEqualTo(IDataBinding b) {
            var genericBinding = b as NodeGenericBinding;
            if (genericBinding == null) {
                return false;
            }

            bool result = base.IsEqualTo(b);
            if (!result) {
                return result;
            }

            if (m_FromPropertyName != genericBinding.m_FromPropertyName) {
                return false;
            }
            if (m_ToPropertyName != genericBinding.m_ToPropertyName) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// XOR of the base hash with both property-name hashes, with null counting as 0. Swapping
        /// the from and to property names gives the same hash, which hashing allows.
        /// </summary>
        public override int GetHashCode() {
            var baseHash = base.GetHashCode();
            var fromHash = m_FromPropertyName == null ? 0 : m_FromPropertyName.GetHashCode();
            var toHash = m_ToPropertyName == null ? 0 : m_ToPropertyName.GetHashCode();
            var result = baseHash ^ fromHash ^ toHash;
            return result;
        }
        #endregion Overrides
    }

    /// <summary>
    /// Both ends are declared forceDeletion.
    /// </summary>
    [BoundProperty("BindFrom", BindingType.forceDeletion)]
    [BoundProperty("BindTo", BindingType.forceDeletion)]
    [Obsolete]
    public class NodeGenericDependentBinding : NodeGenericBinding {

        #region Construction

        /// <summary> extern verfügbarer Konstruktor für Datensicherung </summary>
        public NodeGenericDependentBinding(EMDocument doc, string fromName, string fromPropName, string toName, string toPropName)
            : base(doc, fromName, fromPropName, toName, toPropName) {    
        }

        /// <summary> extern verfügbarer Konstruktor für Datensicherung </summary>
        public NodeGenericDependentBinding(string fromName, string fromPropName, string toName, string toPropName) :
                base(fromName, fromPropName, toName, toPropName) {
        }

        /// <summary> extern verfügbarer Konstruktor für Datensicherung </summary>
        public NodeGenericDependentBinding(ILTComponent from, string fromPropName, ILTComponent to, string toPropName) :
                base(from, fromPropName, to, toPropName) {
        }

        public NodeGenericDependentBinding() {
        }
        #endregion
    }

    /// <summary>
    /// Only BindFrom is declared forceDeletion; BindTo is normal.
    /// </summary>
    [BoundProperty("BindFrom", BindingType.forceDeletion)]
    [BoundProperty("BindTo", BindingType.normal)]
    [Obsolete]
    public class NodeGenericForceFromBinding : NodeGenericBinding {

        #region Construction

        /// <summary> extern verfügbarer Konstruktor für Datensicherung </summary>
        public NodeGenericForceFromBinding(EMDocument doc, string fromName, string fromPropName, string toName, string toPropName)
            : base(doc, fromName, fromPropName, toName, toPropName) {
        }

        /// <summary> extern verfügbarer Konstruktor für Datensicherung </summary>
        public NodeGenericForceFromBinding(string fromName, string fromPropName, string toName, string toPropName) :
                base(fromName, fromPropName, toName, toPropName) {
        }

        /// <summary> extern verfügbarer Konstruktor für Datensicherung </summary>
        public NodeGenericForceFromBinding(ILTComponent from, string fromPropName, ILTComponent to, string toPropName) :
                base(from, fromPropName, to, toPropName) {
        }

        public NodeGenericForceFromBinding() {
        }
        #endregion
    }

    /// <summary>
    /// Only BindTo is declared forceDeletion; BindFrom is normal.
    /// </summary>
    [BoundProperty("BindFrom", BindingType.normal)]
    [BoundProperty("BindTo", BindingType.forceDeletion)]
    [Obsolete]
    public class NodeGenericForceToBinding : NodeGenericBinding {

        #region Construction

        /// <summary> extern verfügbarer Konstruktor für Datensicherung </summary>
        public NodeGenericForceToBinding(EMDocument doc, string fromName, string fromPropName, string toName, string toPropName)
            : base(doc, fromName, fromPropName, toName, toPropName) {
        }

        /// <summary> extern verfügbarer Konstruktor für Datensicherung </summary>
        public NodeGenericForceToBinding(string fromName, string fromPropName, string toName, string toPropName) :
                base(fromName, fromPropName, toName, toPropName) {
        }

        /// <summary> extern verfügbarer Konstruktor für Datensicherung </summary>
        public NodeGenericForceToBinding(ILTComponent from, string fromPropName, ILTComponent to, string toPropName) :
                base(from, fromPropName, to, toPropName) {
        }

        public NodeGenericForceToBinding() {
        }
        #endregion
    }

    /// <summary>
    /// Neither end is declared forceDeletion. Unlike its siblings, this class has no constructor
    /// that takes component objects.
    /// </summary>
    [BoundProperty("BindFrom", BindingType.normal)]
    [BoundProperty("BindTo", BindingType.normal)]
    [Obsolete]
    public class NodeGenericIndependentBinding : NodeGenericBinding {

        #region Construction

        /// <summary> extern verfügbarer Konstruktor für Datensicherung </summary>
        public NodeGenericIndependentBinding(EMDocument doc, string fromName, string fromPropName, string toName, string toPropName)
            : base(doc, fromName, fromPropName, toName, toPropName) {
            
        }

        /// <summary> extern verfügbarer Konstruktor für Datensicherung </summary>
        public NodeGenericIndependentBinding(string fromName, string fromPropName, string toName, string toPropName) :
                base(fromName, fromPropName, toName, toPropName) {
        }

        public NodeGenericIndependentBinding() {
        }
        #endregion
    }
}
