using Newtonsoft.Json;

namespace CYRINO.XServer.Client
{
    /// <summary>VoidResponse</summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class VoidResponse : ResponseBase
    {
    }
}
