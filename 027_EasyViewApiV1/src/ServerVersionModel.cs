/*
 * Reports server and document format versions, a status with messages, the supported sign-in
 * methods and the server URL. The contract name and namespace are fixed, so the serialized form
 * keeps them whatever the CLR namespace is.
 */
using System.Runtime.Serialization;
using EasyView.WorkbookInfo;
namespace EasyView.Api.V1 // %VERSION%
{
    [DataContract(Name="ServerVersionModel", Namespace="EasyView.Controllers.Api.V1.Models")]
    public class ServerVersionModel {
        /// <summary>
        /// Default sign-in starts enabled, while OAuth and Windows sign-in start false.
        /// </summary>
        public ServerVersionModel()
        {
            DefaultAuthSupported = true;
        }

        [DataMember]
        public string ServerVersion { get; set; }
        [DataMember]
        public string EasyMapVersion { get; set; }
        [DataMember]
        public string EasyMapDocumentVersion { get; set; }
        [DataMember]
        public ServerStatus Status { get; set; }
        [DataMember]
        public string Message { get; set; }
        [DataMember]
        public string InformationMessage { get; set; }
        [DataMember]
        public bool DefaultAuthSupported { get; set; }
        [DataMember]
        public bool OAuthSupported { get; set; }
        [DataMember]
        public bool WindowsAuthSupported { get; set; }
        [DataMember]
        public string ServerUrl { get; set; }
    }
}
