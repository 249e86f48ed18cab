namespace BriveVik.Common.ProductVersionSvc.TelemetryService {
    using System.ServiceModel;
    
    
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="TelemetryService.ITelemetryService")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface ITelemetryService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITelemetryService/SaveTelemetry", ReplyAction="http://tempuri.org/ITelemetryService/SaveTelemetryResponse")]
        void SaveTelemetry(string appName, string appVersion, string guid, TelemetryAction[] actions);
    }
}
