/*
 * Kinds of overridable layer property; Description, value 0, is the only member.
 */
namespace BriveVik.Maps.Providers.MELRANIA.Physical.Creation
{
    internal enum MelraniaOverridePropertyTypes
    {
        Description = 0,
    }
}
