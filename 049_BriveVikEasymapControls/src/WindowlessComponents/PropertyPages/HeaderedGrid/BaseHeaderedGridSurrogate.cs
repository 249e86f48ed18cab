/*
 * Base class for property-grid surrogates that wrap a HeaderedGrid. It stores the grid, returns it
 * through GetWindowlessComponent, and forwards BeginInit and EndInit, so batched edits made
 * through the surrogate are bracketed on the grid itself.
 */
using System.ComponentModel;

using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.WindowlessComponents;

using LgSpecial = BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.HeaderedGrid;

[WrappedObject("WrappedObject"), DefaultResourceClass(typeof(PropertyPages_Resources)), ToolboxItem(false)]
public class BaseHeaderedGridSurrogate : VerbHost, ISupportInitialize, IWindowlessComponentSurrogate
{
    protected LgSpecial.HeaderedGrid HeaderedGrid => m_gridControl;

    public BaseHeaderedGridSurrogate(LgSpecial.HeaderedGrid gridControl)
    {
        m_gridControl = gridControl;
    }

    public WindowlessComponent GetWindowlessComponent() => HeaderedGrid;

    /// <summary>
    /// Null-conditional, so a surrogate built with a null grid ignores both init calls.
    /// </summary>
    public void BeginInit() => HeaderedGrid?.BeginInit();

    public void EndInit() => HeaderedGrid?.EndInit();

    private LgSpecial.HeaderedGrid m_gridControl;
}// BaseHeaderedGridSurrogate : VerbHost
