namespace BriveVik.Maps.Aggregation.Layer
{
    /// <summary>
    /// Eine Ebene, die beim Zeichnen optimieren darf, wenn keine sichtbaren benachbarten Ebenen verfügbar sind.
    /// </summary>
    public interface ICompoundContextAllowDrawingOptimization
    {
        bool AllowCompoundContextDrawingOptimization { get; set; }
    }
}
