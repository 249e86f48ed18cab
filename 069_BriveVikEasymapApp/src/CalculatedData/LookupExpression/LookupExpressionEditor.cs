using BriveVik.Data.Common;
using BriveVik.Data.Common.Extensions;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Special;
using System.Drawing.Design;
using System.Windows.Forms;
using BriveVik.Easymap.App.CalculatedData.LookupExpression;
#nullable enable

namespace BriveVik.Easymap.App.CalculatedData.LookupExpression {
}
