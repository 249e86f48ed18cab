/*
 * Lets a component carry an optional asynchronous edit-properties callback. EditPropertiesFunc is
 * nullable, so callers check it for null before invoking it and awaiting the returned Task.
 */
using BriveVik.Common.CommandSupport;
using BriveVik.WindowlessComponents.Special.Predefined;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using Microsoft.Win32;
using WinformsImage = System.Drawing.Image;
using BriveVik.WindowlessComponents;
using BriveVik.Maps.Analysis;
using WinformsColor = System.Drawing.Color;
using BriveVik.Classify;
using System.Net.Http;

#nullable enable
namespace BriveVik.Easymap.App.Analysen.Layer {
    #nullable restore

    /// <summary>
    /// Wird aufgerufen, wenn eine Komponente eine Analyse bearbeitet
    /// </summary>
#nullable enable
    public delegate Task EditPropertiesDelegateAsync();

    public interface ISupportsEditPropertiesFunc {
        EditPropertiesDelegateAsync? EditPropertiesFunc { get; set; }
    }
}
