/*
 * Converts layer names between singular and plural, with a separate support check for each
 * direction.
 */
namespace BriveVik.Maps.Providers.SpecialSupports
{
    public interface ILayerNamingSupport
    {
        #region Interface ILayerNamingSupport

        bool SupportsSingularToPlural();
        string SingularToPlural(string singularName);

        bool SupportsPluralToSingular();
        string PluralToSingular(string singularName);
        #endregion
    }
}
