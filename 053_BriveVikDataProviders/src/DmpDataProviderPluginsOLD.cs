using System.Windows.Forms;
using System.Windows.Forms.Design;
using BriveVik.Data.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.TypeEditors;
using BriveVik.Common;
using BriveVik.Common.Controls;
using BriveVik.Data.Providers.Properties;
using BriveVik.Data.Providers.DMPDataProvider;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.UIElements;

namespace BriveVik.Data.Providers
{
}
