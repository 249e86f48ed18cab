/*
 * Provides one shared Default instance; the class declares no other members.
 */
namespace BriveVik.Maps.Providers
{
    public class EnumerateLogicalLayerArgs
    {
        public static EnumerateLogicalLayerArgs Default { get; private set; } = new EnumerateLogicalLayerArgs();
    }
}
