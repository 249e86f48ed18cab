/*
 * Factory for EMMapObjectWrapper components, which inherits all behaviour from EMElementFactory
 * except that no control UI is created.
 */
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Easymap.App.Analysen.Factory;
using BriveVik.Data.Common;
using BriveVik.WindowlessComponents;
using BriveVik.Easymap.Controls;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Easymap.App.Analysen;
using BriveVik.Easymap.App.Analysen.Bindings;
using BriveVik.WindowlessComponents.Special.Special.Factories;

namespace BriveVik.Easymap.App.Factories
{
/// <summary>
/// Erzeugt Arbeitsansichten.
/// </summary>
public class EMMapObjectWrapperFactory : EMElementFactory<EMMapObjectWrapper, ControlUI.WindowlessComponents.WindowlessComponentControlUI>
{
    public EMMapObjectWrapperFactory()
    {
        // Set in the constructor so the flag already holds before the first Create call.
        m_DoNotCreateControlUI = true;
    }
}
}
