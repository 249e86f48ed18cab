using System;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.ComponentModel;
namespace BriveVik.Maps.Layout.Styles.SLD.Model100.Xlink
{
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("titleEltType", Namespace="http://www.w3.org/1999/xlink")]
    [System.Xml.Serialization.XmlRootAttribute("title", Namespace="http://www.w3.org/1999/xlink")]
    public class TitleEltType : ITitleModel, ITitleAttrs {
        /// <remarks/>
        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Collections.ObjectModel.Collection<System.Xml.XmlElement> Any {
            get {
                return this._any;
            }
            private set {
                this._any = value;
            }
        }

        [XmlIgnore]
        public bool AnySpecified {
            get {
                return (this.Any.Count > 0);
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("type", Namespace="http://www.w3.org/1999/xlink", Form=XmlSchemaForm.Qualified)]
        [System.ComponentModel.DataAnnotations.RequiredAttribute()]
        public TypeType Type {
            get {
                return this._type;
            }
            set {
                this._type = value;
            }
        }
        
        /// <summary>
        /// xml:lang is not required, but provides much of the motivation for title elements in addition to attributes, and so is provided here for convenience.
        ///</summary>
        [System.Xml.Serialization.XmlAttributeAttribute("lang", Namespace="http://www.w3.org/XML/1998/namespace", Form=XmlSchemaForm.Qualified)]
        [System.ComponentModel.DescriptionAttribute(@"xml:lang is not required, but provides much of the motivation for title elements in addition to attributes, and so is provided here for convenience.")]
        public string Lang {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlTextAttribute()]
        public string[] Text {
            get;
            set;
        }
        
        public TitleEltType() {
            this._any = new System.Collections.ObjectModel.Collection<System.Xml.XmlElement>();
        }
        
        [XmlIgnore]
        private System.Collections.ObjectModel.Collection<System.Xml.XmlElement> _any;
        
        [XmlIgnore]
        private TypeType _type = TypeType.Title;
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("resourceType", Namespace="http://www.w3.org/1999/xlink")]
    [System.Xml.Serialization.XmlRootAttribute("resource", Namespace="http://www.w3.org/1999/xlink")]
    public class ResourceType : IResourceModel, IResourceAttrs {
        /// <remarks/>
        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Collections.ObjectModel.Collection<System.Xml.XmlElement> Any {
            get {
                return this._any;
            }
            private set {
                this._any = value;
            }
        }

        [XmlIgnore]
        public bool AnySpecified {
            get {
                return (this.Any.Count > 0);
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("type", Namespace="http://www.w3.org/1999/xlink", Form=XmlSchemaForm.Qualified)]
        [System.ComponentModel.DataAnnotations.RequiredAttribute()]
        public TypeType Type {
            get {
                return this._type;
            }
            set {
                this._type = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("role", Namespace="http://www.w3.org/1999/xlink", Form=XmlSchemaForm.Qualified)]
        [System.ComponentModel.DataAnnotations.MinLengthAttribute(1)]
        public string Role {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("title", Namespace="http://www.w3.org/1999/xlink", Form=XmlSchemaForm.Qualified)]
        public string Title {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("label", Namespace="http://www.w3.org/1999/xlink", Form=XmlSchemaForm.Qualified)]
        public string Label {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlTextAttribute()]
        public string[] Text {
            get;
            set;
        }
        
        public ResourceType() {
            this._any = new System.Collections.ObjectModel.Collection<System.Xml.XmlElement>();
        }
        
        [XmlIgnore]
        private System.Collections.ObjectModel.Collection<System.Xml.XmlElement> _any;
        
        [XmlIgnore]
        private TypeType _type = TypeType.Resource;
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("locatorType", Namespace="http://www.w3.org/1999/xlink")]
    [System.Xml.Serialization.XmlRootAttribute("locator", Namespace="http://www.w3.org/1999/xlink")]
    public class LocatorType : ILocatorModel, ILocatorAttrs {
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("title")]
        public System.Collections.ObjectModel.Collection<TitleEltType> Title {
            get {
                return this._title;
            }
            private set {
                this._title = value;
            }
        }

        [XmlIgnore]
        public bool TitleSpecified {
            get {
                return (this.Title.Count > 0);
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("type", Namespace="http://www.w3.org/1999/xlink", Form=XmlSchemaForm.Qualified)]
        [System.ComponentModel.DataAnnotations.RequiredAttribute()]
        public TypeType Type {
            get {
                return this._type;
            }
            set {
                this._type = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("href", Namespace="http://www.w3.org/1999/xlink", Form=XmlSchemaForm.Qualified)]
        [System.ComponentModel.DataAnnotations.RequiredAttribute()]
        public string Href {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("role", Namespace="http://www.w3.org/1999/xlink", Form=XmlSchemaForm.Qualified)]
        [System.ComponentModel.DataAnnotations.MinLengthAttribute(1)]
        public string Role {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("title", Namespace="http://www.w3.org/1999/xlink", Form=XmlSchemaForm.Qualified)]
        public System.Collections.ObjectModel.Collection<string> Title1 {
            get {
                return this._title1;
            }
            private set {
                this._title1 = value;
            }
        }

        [XmlIgnore]
        public bool Title1Specified {
            get {
                return (this.Title1.Count > 0);
            }
        }
        
        /// <summary>
        /// label is not required, but locators have no particular XLink function if they are not labeled.
        ///</summary>
        [System.Xml.Serialization.XmlAttributeAttribute("label", Namespace="http://www.w3.org/1999/xlink", Form=XmlSchemaForm.Qualified)]
        [System.ComponentModel.DescriptionAttribute(@"label is not required, but locators have no particular XLink function if they are not labeled.")]
        public string Label {
            get;
            set;
        }
        
        public LocatorType() {
            this._title = new System.Collections.ObjectModel.Collection<TitleEltType>();
            this._title1 = new System.Collections.ObjectModel.Collection<string>();
        }
        
        [XmlIgnore]
        private System.Collections.ObjectModel.Collection<TitleEltType> _title;
        
        [XmlIgnore]
        private TypeType _type = TypeType.Locator;
        
        [XmlIgnore]
        private System.Collections.ObjectModel.Collection<string> _title1;
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("arcType", Namespace="http://www.w3.org/1999/xlink")]
    [System.Xml.Serialization.XmlRootAttribute("arc", Namespace="http://www.w3.org/1999/xlink")]
    public class ArcType : IArcModel, IArcAttrs {
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("title")]
        public System.Collections.ObjectModel.Collection<TitleEltType> Title {
            get {
                return this._title;
            }
            private set {
                this._title = value;
            }
        }

        [XmlIgnore]
        public bool TitleSpecified {
            get {
                return (this.Title.Count > 0);
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("type", Namespace="http://www.w3.org/1999/xlink", Form=XmlSchemaForm.Qualified)]
        [System.ComponentModel.DataAnnotations.RequiredAttribute()]
        public TypeType Type {
            get {
                return this._type;
            }
            set {
                this._type = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("arcrole", Namespace="http://www.w3.org/1999/xlink", Form=XmlSchemaForm.Qualified)]
        [System.ComponentModel.DataAnnotations.MinLengthAttribute(1)]
        public string Arcrole {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("title", Namespace="http://www.w3.org/1999/xlink", Form=XmlSchemaForm.Qualified)]
        public System.Collections.ObjectModel.Collection<string> Title1 {
            get {
                return this._title1;
            }
            private set {
                this._title1 = value;
            }
        }

        [XmlIgnore]
        public bool Title1Specified {
            get {
                return (this.Title1.Count > 0);
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("show", Namespace="http://www.w3.org/1999/xlink", Form=XmlSchemaForm.Qualified)]
        public ShowType Show {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ShowSpecified {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("actuate", Namespace="http://www.w3.org/1999/xlink", Form=XmlSchemaForm.Qualified)]
        public ActuateType Actuate {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ActuateSpecified {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("from", Namespace="http://www.w3.org/1999/xlink", Form=XmlSchemaForm.Qualified)]
        public string From {
            get;
            set;
        }
        
        /// <summary>
        /// from and to have default behavior when values are missing
        ///</summary>
        [System.Xml.Serialization.XmlAttributeAttribute("to", Namespace="http://www.w3.org/1999/xlink", Form=XmlSchemaForm.Qualified)]
        [System.ComponentModel.DescriptionAttribute(@"from and to have default behavior when values are missing")]
        public string To {
            get;
            set;
        }
        
        public ArcType() {
            this._title = new System.Collections.ObjectModel.Collection<TitleEltType>();
            this._title1 = new System.Collections.ObjectModel.Collection<string>();
        }
        
        [XmlIgnore]
        private System.Collections.ObjectModel.Collection<TitleEltType> _title;
        
        [XmlIgnore]
        private TypeType _type = TypeType.Arc;
        
        [XmlIgnore]
        private System.Collections.ObjectModel.Collection<string> _title1;
    }
}
