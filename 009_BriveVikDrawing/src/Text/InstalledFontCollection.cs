/*
 * Fills families at construction from the shared factory's installed list, replacing the inherited
 * empty array.
 */
using BriveVik.Drawing.Text;

namespace BriveVik.Drawing.Text
{
    public sealed class InstalledFontCollection : FontCollection
    {
        public InstalledFontCollection()
        {
            families = Factories.Instance.GetInstalledFontFamilies();
        }
    }
}
