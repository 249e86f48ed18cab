/*
 * Reads localized display names for the Raster and Vector tile formats from an embedded resource
 * set. TileFormatsConverter pairs each enum value with its localized text for use in the component
 * model.
 */
using BriveVik.Common;
using BriveVik.Common.TypeConverter;
using System.CodeDom.Compiler;

namespace BriveVik.Maps.Providers.OgcApi.ComponentModel {

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class ComponentModel_Resources {
        
        /// <summary>
        /// Stays null until ResourceManager is first read.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// When null, lookups fall back to the current thread's UI culture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ComponentModel_Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // The manager is created on first access from this assembly's embedded resource of
                // the given name, then reused.
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVik.Maps.Providers.OgcApi.ComponentModel.ComponentModel_Resources", typeof(ComponentModel_Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Raster.
        /// </summary>
        internal static string TileFormats_Raster {
            get {
                // Resolves against resourceCulture at each read, so a change to Culture affects
                // later reads.
                return ResourceManager.GetString("TileFormats_Raster", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vector.
        /// </summary>
        internal static string TileFormats_Vector {
            get {
                return ResourceManager.GetString("TileFormats_Vector", resourceCulture);
            }
        }
    }

    /// <summary>
    /// Passes two parallel arrays to the base: Raster and Vector, and their display texts in the
    /// same order. Keep both arrays aligned when adding a format.
    /// </summary>
    public class TileFormatsConverter : KlartextTypeConverter
    {
        public TileFormatsConverter()
            : base(new object[] { Maps.Providers.OgcApi.Tiles.Provider.TileFormats.Raster, Maps.Providers.OgcApi.Tiles.Provider.TileFormats.Vector },
                new string[] { ComponentModel_Resources.TileFormats_Raster, ComponentModel_Resources.TileFormats_Vector })
        {
        }
    }
}
