/*
 * Reads a definition's match quality, falling back to Unknown when the definition or its provider
 * is null.
 */
namespace BriveVik.Easymap.Controls.Kopplung
{
    public static class StructuralKopplungDefinitionExtensions
    {
        public static RowValuesMatchQualities GetMatchQuality(this IStructuralKopplungDefinition skd)
            => skd?.MatchQualitiesProvider?.MatchQuality ?? RowValuesMatchQualities.Unknown;
    }
}
