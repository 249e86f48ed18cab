/*
 * Gives typed access to the add-in's localized strings: the ResourceManager is built on first read
 * over this assembly's embedded Easymap.AddIn.Properties.Resources table and then reused, and each
 * string property looks up its key through it for Culture.
 */
namespace Easymap.AddIn.Properties
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// Strongly typed access to the add-in strings (Easymap.AddIn.Properties.Resources.resx).
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("Easymap.AddIn.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        /// <summary>
        /// Null by default, in which case GetString uses the current UI culture.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        internal static string ErrLoadingAddins
        {
            get { return ResourceManager.GetString("ErrLoadingAddins", Culture); }
        }

        internal static string DiesesAddInWurdeVomAdministratorDeaktiviert
        {
            get { return ResourceManager.GetString("DiesesAddInWurdeVomAdministratorDeaktiviert", Culture); }
        }
    }
}
