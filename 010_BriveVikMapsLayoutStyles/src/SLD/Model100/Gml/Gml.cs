namespace BriveVik.Maps.Layout.Styles.SLD.Model100.Gml {
    using System.Xml.Serialization;
    using System.ComponentModel;


    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("AbstractFeatureType", Namespace="http://www.opengis.net/gml")]
    [System.Xml.Serialization.XmlRootAttribute("_Feature", Namespace="http://www.opengis.net/gml")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(AbstractFeatureCollectionBaseType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(AbstractFeatureCollectionType))]
    [Description("An abstract feature provides a set of common properties. A concrete featu"+
        "re type must derive from this type and specify additional properties in an applica"+
        "tion schema. A feature may optionally possess an identifying attribute (\'fid\').")]
    public abstract class AbstractFeatureType {

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("description")]
        public string Description {
            get;
            set;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("name")]
        public string Name {
            get;
            set;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("boundedBy")]
        public BoundingShapeType BoundedBy {
            get;
            set;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("fid")]
        public string Fid {
            get;
            set;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("BoundingShapeType", Namespace="http://www.opengis.net/gml")]
    [System.Xml.Serialization.XmlRootAttribute("boundedBy", Namespace="http://www.opengis.net/gml")]
    [Description("Bounding shapes--a Box or a null element are currently allowed.")]
    public class BoundingShapeType {

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Box")]
        public BoxType Box {
            get;
            set;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("null")]
        public NullType Null {
            get;
            set;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool NullSpecified {
            get;
            set;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("AbstractFeatureCollectionBaseType", Namespace="http://www.opengis.net/gml")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(AbstractFeatureCollectionType))]
    [Description("This abstract base type just makes the boundedBy element mandatory for a "+
        "feature collection.")]
    public abstract class AbstractFeatureCollectionBaseType : AbstractFeatureType {
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("AbstractFeatureCollectionType", Namespace="http://www.opengis.net/gml")]
    [System.Xml.Serialization.XmlRootAttribute("_FeatureCollection", Namespace="http://www.opengis.net/gml")]
    [Description("A feature collection contains zero or more featureMember elements.")]
    public abstract class AbstractFeatureCollectionType : AbstractFeatureCollectionBaseType {

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.ObjectModel.Collection<FeatureAssociationType> _featureMember;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("featureMember")]
        public System.Collections.ObjectModel.Collection<FeatureAssociationType> FeatureMember {
            get {
                return this._featureMember;
            }
            private set {
                this._featureMember = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FeatureMemberSpecified {
            get {
                return (this.FeatureMember.Count != 0);
            }
        }

        /// <remarks/>
        public AbstractFeatureCollectionType() {
            this._featureMember = new System.Collections.ObjectModel.Collection<FeatureAssociationType>();
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("PointPropertyType", Namespace="http://www.opengis.net/gml")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CenterOf))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Location))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PointProperty))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Position))]
    public class PointPropertyType : GeometryAssociationType {
    }
}
