/*
 * Data contract serialized with its members under their exact lower-camel property names: a table,
 * key column, layer name, key array, optional column array and a flag.
 */
using System;
using System.Runtime.Serialization;
using System.Web;

namespace EasyView.Api.V1.View
{
    [DataContract]
    public class DataByKeyModel
    {
        [DataMember]
        public String tableName { get; set; }

        [DataMember]
        public String keyColumnName { get; set; }

        [DataMember]
        public String layerName { get; set; }

        [DataMember]
        public String[] keys { get; set; }

        /// <summary>
        /// Only this member is not required, so input may omit it and it then stays null.
        /// </summary>
        [DataMember(IsRequired = false)]
        public String[] columns { get; set; }

        [DataMember]
        public Boolean useDataView { get; set; }
    }
}
