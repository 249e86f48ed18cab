using System;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.ComponentModel;
namespace BriveVik.Maps.Layout.Styles.SLD.Model110.Sld
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("ElevationType", Namespace="http://www.opengis.net/sld")]
    public class ElevationType {
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Value")]
        public System.Collections.ObjectModel.Collection<double> Value {
            get {
                return this._value;
            }
            private set {
                this._value = value;
            }
        }

        [XmlIgnore]
        public bool ValueSpecified {
            get {
                return (this.Value.Count > 0);
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Interval")]
        public IntervalType Interval {
            get;
            set;
        }
        
        public ElevationType() {
            this._value = new System.Collections.ObjectModel.Collection<double>();
        }
        
        [XmlIgnore]
        private System.Collections.ObjectModel.Collection<double> _value;
    }
}
