namespace BriveVik.Data.Common.Scripting
{
    /// <summary>Verschiebt die Dokumentation einer Eigenschaft auf eine andere Eigenschaft.</summary>
    [System.AttributeUsage(System.AttributeTargets.Property)]
    public class RedirectInspectionAttribute : System.Attribute
    {
        /// <summary>Erstellt eine neue Instanz von RedirectInspectionAttribute.</summary>
        /// <param name="otherProperty">Der Name der Eigenschaft, die die Dokumentation enthält.</param>
        public RedirectInspectionAttribute(string otherProperty)
        {
        }
    }
}
