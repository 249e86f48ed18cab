/*
 * Component converter whose constructor installs the shared static DefaultTableUIDescriptor as
 * each new instance's Descriptor, so that property has to be set before any instance is created.
 */
using BriveVik.Common.Logging;
using BriveVik.Common.UIElements;

namespace BriveVik.Data.Common.TypeConverters
{
    public class DataSourceConverter : BriveVik.Common.TypeConverter.LTComponentConverter
    {

        /// <summary>
        /// Gets or sets the default Descriptor.
        /// </summary>
        /// <value>The descriptor.</value>
        public static UITypeDescriptor DefaultTableUIDescriptor { get; set; }


        public DataSourceConverter() : base()
        {
            // When no default is set, Descriptor stays as the base constructor left it and an
            // assertion message is raised.
            if (DefaultTableUIDescriptor != null)
                this.Descriptor = DefaultTableUIDescriptor;
            else
                TraceHelper.Assert("Für DataSourceConverter wurde kein DefaultTableUIDescriptor gesetzt.");
        }
    }
}
