using System.Collections.Generic;
using BriveVik.Common.Collections;

namespace BriveVik.Easymap.App.Document {

    /// <summary>
    /// Properties stored with the document (EMDocument.DocumentProperties): named objects and the
    /// property bag of the PropertyStore, the state of the object and data views, and the
    /// document variables (key/value texts, set by the add-in interface and the command line).
    /// </summary>
    public class DocumentProperties : PropertyStore {

        private const string VariablesKey = "DocumentProperties.Variables";

        /// <summary>
        /// True when the user closed the object view of this document.
        /// </summary>
        public bool ObjectViewClosed {
            get { return PropertyBag["ObjectViewClosed", false]; }
            set { PropertyBag["ObjectViewClosed", false] = value; }
        }

        /// <summary>
        /// True when the user closed the data view (table selection) of this document.
        /// </summary>
        public bool DataViewClosed {
            get { return PropertyBag["DataViewClosed", false]; }
            set { PropertyBag["DataViewClosed", false] = value; }
        }

        /// <summary>
        /// The document variables. They travel with the document as one entry of the store.
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> Variables {
            get {
                PropertyBag variables = this[VariablesKey] as PropertyBag;
                return variables ?? new PropertyBag();
            }
        }

        /// <summary>
        /// The value of a document variable, or null when it is not set.
        /// </summary>
        public string GetVariable(string key) {
            PropertyBag variables = this[VariablesKey] as PropertyBag;
            return variables == null || string.IsNullOrEmpty(key) ? null : variables[key];
        }

        public void SetVariable(string key, string value) {
            if (string.IsNullOrEmpty(key)) {
                return;
            }
            PropertyBag variables = this[VariablesKey] as PropertyBag;
            if (variables == null) {
                variables = new PropertyBag();
                this[VariablesKey] = variables;
            }
            variables[key] = value;
        }

        public void RemoveVariable(string key) {
            PropertyBag variables = this[VariablesKey] as PropertyBag;
            if (variables != null && !string.IsNullOrEmpty(key)) {
                variables.Remove(key);
            }
        }
    }
}
