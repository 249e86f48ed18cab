namespace BriveVik.Easymap.Controls.Suche
{
    /// <summary>
    /// Kennzeichnet eine Suche, die ihre Treffer nacheinander (Weitersuchen) anzeigt.
    /// </summary>
    public interface IIteratingSerch
    {
    }
}
