using System;
using System.Xml.Serialization;   
using BriveVik.Maps.Layout.Styles.SLD.Common;
using BriveVik.Maps.Layout.Styles.SLD.Model110.Se;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Schema;
using System.ComponentModel;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ComponentModel.DataAnnotations;
using System.Collections.ObjectModel;
namespace BriveVik.Maps.Layout.Styles.SLD.Model110.Sld
{
    /// <summary>
    /// A StyledLayerDescriptor is a sequence of styled layers, represented at the first level by NamedLayer and UserLayer elements.
    ///</summary>
    [System.Xml.Serialization.XmlRootAttribute("StyledLayerDescriptor", Namespace="http://www.opengis.net/sld")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute("StyledLayerDescriptor", AnonymousType=true, Namespace="http://www.opengis.net/sld")]
    [System.ComponentModel.DescriptionAttribute("A StyledLayerDescriptor is a sequence of styled layers, represented at the first level by NamedLayer and UserLayer elements.")]
    public class StyledLayerDescriptor: IStyledLayerDescriptor {
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Name", Namespace="http://www.opengis.net/se")]
        public string Name {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Description", Namespace="http://www.opengis.net/se")]
        public DescriptionType Description {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("UseSLDLibrary")]
        public System.Collections.ObjectModel.Collection<Sld.UseSLDLibrary> UseSLDLibrary {
            get {
                return this._useSLDLibrary;
            }
            private set {
                this._useSLDLibrary = value;
            }
        }

        [XmlIgnore]
        public bool UseSLDLibrarySpecified {
            get {
                return (this.UseSLDLibrary.Count > 0);
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("NamedLayer")]
        public System.Collections.ObjectModel.Collection<Sld.NamedLayer> NamedLayer {
            get {
                return this._namedLayer;
            }
            private set {
                this._namedLayer = value;
            }
        }

        [XmlIgnore]
        public bool NamedLayerSpecified {
            get {
                return (this.NamedLayer.Count > 0);
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("UserLayer")]
        public System.Collections.ObjectModel.Collection<Sld.UserLayer> UserLayer {
            get {
                return this._userLayer;
            }
            private set {
                this._userLayer = value;
            }
        }

        [XmlIgnore]
        public bool UserLayerSpecified {
            get {
                return (this.UserLayer.Count > 0);
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("version")]
        [System.ComponentModel.DataAnnotations.RequiredAttribute()]
        public VersionType Version {
            get;
            set;
        }
        
        public StyledLayerDescriptor() {
            this._useSLDLibrary = new System.Collections.ObjectModel.Collection<UseSLDLibrary>();
            this._namedLayer = new System.Collections.ObjectModel.Collection<NamedLayer>();
            this._userLayer = new System.Collections.ObjectModel.Collection<UserLayer>();
        }
        
        /// <remarks/>
        IEnumerable<INamedLayer> IStyledLayerDescriptor.NamedLayers { get { return this.NamedLayer; } }

        [XmlIgnore]
        private System.Collections.ObjectModel.Collection<UseSLDLibrary> _useSLDLibrary;
        
        [XmlIgnore]
        private System.Collections.ObjectModel.Collection<NamedLayer> _namedLayer;
        
        [XmlIgnore]
        private System.Collections.ObjectModel.Collection<UserLayer> _userLayer;
    }
    
    /// <summary>
    /// The UseSLDLibrary tag specifies that an external SLD document should be used as a "library" of named layers and styles to augment the set of named layers and styles that are available for use inside of a WMS. In the event of name collisions, the SLD library takes precedence over the ones internal to the WMS. Any number of libraries may be specified in an SLD and each successive library takes precedence over the former ones in the case of name collisions.
    ///</summary>
    [System.Xml.Serialization.XmlRootAttribute("UseSLDLibrary", Namespace="http://www.opengis.net/sld")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("UseSLDLibrary", AnonymousType=true, Namespace="http://www.opengis.net/sld")]
    [System.ComponentModel.DescriptionAttribute("The UseSLDLibrary tag specifies that an external SLD document should be used as a \"library\" of named layers and styles to augment the set of named layers and styles that are available for use inside of a WMS. In the event of name collisions, the SLD library takes precedence over the ones internal to the WMS. Any number of libraries may be specified in an SLD and each successive library takes precedence over the former ones in the case of name collisions.")]
    public class UseSLDLibrary {
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("OnlineResource", Namespace="http://www.opengis.net/se")]
        [System.ComponentModel.DataAnnotations.RequiredAttribute()]
        public OnlineResourceType OnlineResource {
            get;
            set;
        }
    }
}
