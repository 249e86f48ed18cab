using System;

namespace BriveVik.WindowlessComponents
{
    /// <summary>
    /// Kann vom Container verwendet werden, um für den angeketteten Component die Abfragen von CanSendToBack etc. zu beantworten
    /// </summary>
    [System.ComponentModel.Description("Zeichenreihenfolge des Elements kann nicht geändert werden")]
    public class PreventReorderAttribute : Attribute
    {
    }
}
