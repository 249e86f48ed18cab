using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.Doc;
using BriveVik.WindowlessComponents.Special.Predefined;
using Xunit;

namespace Easymap.Tests.Components
{
    // The map view's scroll bars and its status bar's scale, on a document's page behind the licence check.
    public class MapViewScrollAndScaleTests
    {
        [Fact]
        public void AScrollBarArrowMovesTheViewOverTheSheetAndLeavesTheSheetsContentInItsFrame()
        {
            EMDocument doc = ScaleAndElementTests.DocumentWithMap(out Paper sheet, out GeographicArea area);
            try
            {
                var ctrl = doc.ActivePage.MapContainer;
                var sheetView = sheet.Viewport;
                var view = ctrl.Root.Viewport.Bounds;
                // A click on the vertical scroll bar's lower arrow.
                typeof(ScrollBar).GetMethod("OnScroll", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ctrl.VScrollbar,
                    new object[] { new ScrollEventArgs(ScrollEventType.SmallIncrement, 500, 510) });
                Assert.Equal(sheetView, sheet.Viewport);
                Assert.True(ctrl.Root.Viewport.Bounds.Y > view.Y);
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
            }
        }
    }
}
