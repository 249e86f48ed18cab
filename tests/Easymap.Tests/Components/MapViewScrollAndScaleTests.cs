using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Factories.WindowlessComponents;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using Xunit;

namespace Easymap.Tests.Components
{
    // The map view's scroll bars and its status bar's scale, on a document's page behind the licence check.
    public class MapViewScrollAndScaleTests
    {
        // A click on a scroll bar's arrow as Mono's scroll bar raises it (SmallIncrement, SmallDecrement): Scroll with the clamped value, then EndScroll.
        static void Click(ScrollBar bar, string arrow)
        {
            typeof(ScrollBar).GetMethod(arrow, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(bar, null);
        }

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

        [Fact]
        public void AfterAZoomAScrollBarArrowMovesTheViewByASmallStepFromWhereItIs()
        {
            EMDocument doc = ScaleAndElementTests.DocumentWithMap(out Paper sheet, out GeographicArea area);
            try
            {
                // A zoom frame on the view's top-left corner, then a click on the vertical scroll bar's lower arrow.
                var ctrl = doc.ActivePage.MapContainer;
                var full = ctrl.Root.Viewport.Bounds;
                ctrl.ZoomTarget.ZoomRect(new BriveVik.Drawing.RectangleF(full.X, full.Y, full.Width / 4, full.Height / 4));
                var view = ctrl.Root.Viewport.Bounds;
                int value = ctrl.VScrollbar.Value;
                typeof(ScrollBar).GetMethod("OnScroll", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ctrl.VScrollbar,
                    new object[] { new ScrollEventArgs(ScrollEventType.SmallIncrement, value, value + ctrl.VScrollbar.SmallChange) });
                Assert.InRange(ctrl.Root.Viewport.Bounds.Y - view.Y, 0.001f * view.Height, 0.1f * view.Height);
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        [Fact]
        public void AfterAZoomAlongTheSheetsLowerEdgeTheDownArrowMovesTheViewDown()
        {
            EMDocument doc = ScaleAndElementTests.DocumentWithMap(out Paper sheet, out GeographicArea area);
            try
            {
                // A zoom frame along the view's lower edge, then a click on the vertical scroll bar's lower arrow,
                // whose value goes at most to Maximum - LargeChange + 1.
                var ctrl = doc.ActivePage.MapContainer;
                var full = ctrl.Root.Viewport.Bounds;
                ctrl.ZoomTarget.ZoomRect(new BriveVik.Drawing.RectangleF(full.X + full.Width / 2, full.Bottom - full.Height / 8, full.Width / 4, full.Height / 8));
                var view = ctrl.Root.Viewport.Bounds;
                var bar = ctrl.VScrollbar;
                typeof(ScrollBar).GetMethod("OnScroll", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(bar,
                    new object[] { new ScrollEventArgs(ScrollEventType.SmallIncrement, bar.Value, Math.Min(bar.Maximum - bar.LargeChange + 1, bar.Value + bar.SmallChange)) });
                Assert.InRange(ctrl.Root.Viewport.Bounds.Y - view.Y, 0.001f * full.Height, 0.02f * full.Height);
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        [Fact]
        public void ManyDownArrowClicksStopAtTheSheetsLowerEdge()
        {
            EMDocument doc = ScaleAndElementTests.DocumentWithMap(out Paper sheet, out GeographicArea area);
            try
            {
                // 150 clicks on the lower arrow: the view's centre stops at the sheet's lower edge (the bar's end).
                var ctrl = doc.ActivePage.MapContainer;
                var full = sheet.Location.Bounds;
                for (int i = 0; i < 150; i++)
                    Click(ctrl.VScrollbar, "SmallIncrement");
                Assert.Equal(full.Bottom, ctrl.ZoomTarget.Viewport.Bounds.GetCenter().Y, 3);
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        [Fact]
        public void ZoomedInEitherEndOfTheHorizontalScrollBarShowsTheSheetsEdge()
        {
            EMDocument doc = ScaleAndElementTests.DocumentWithMap(out Paper sheet, out GeographicArea area);
            try
            {
                // A zoom frame in the view's middle, then the thumb dragged to the bar's left end, then 150 clicks on the right arrow.
                var ctrl = doc.ActivePage.MapContainer;
                var full = ctrl.Root.Viewport.Bounds;
                var page = sheet.Location.Bounds;
                ctrl.ZoomTarget.ZoomRect(new BriveVik.Drawing.RectangleF(full.X + full.Width * 3 / 8, full.Y + full.Height * 3 / 8, full.Width / 4, full.Height / 4));
                typeof(ScrollBar).GetMethod("OnScroll", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ctrl.HScrollbar,
                    new object[] { new ScrollEventArgs(ScrollEventType.ThumbPosition, ctrl.HScrollbar.Value, 0) });
                Assert.InRange(page.Left, ctrl.Root.Viewport.Bounds.Left, ctrl.Root.Viewport.Bounds.Right);
                for (int i = 0; i < 150; i++)
                    Click(ctrl.HScrollbar, "SmallIncrement");
                Assert.InRange(page.Right, ctrl.Root.Viewport.Bounds.Left, ctrl.Root.Viewport.Bounds.Right);
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        [Fact]
        public void AfterAPanPastTheSheetsLowerEdgeTheDownArrowMovesTheViewNoFurtherAndTheUpArrowAStepUp()
        {
            EMDocument doc = ScaleAndElementTests.DocumentWithMap(out Paper sheet, out GeographicArea area);
            try
            {
                // The view panned so far down that its centre lies a tenth of the sheet past its lower edge (the bar stands at its end), then a click on
                // the lower arrow and one on the upper arrow.
                var ctrl = doc.ActivePage.MapContainer;
                var full = ctrl.ZoomTarget.DefaultViewport.Bounds;
                var m = new BriveVik.Drawing.Drawing2D.Matrix();
                m.Translate(0, full.Bottom + full.Height / 10 - ctrl.ZoomTarget.Viewport.Bounds.GetCenter().Y);
                ctrl.ZoomTarget.Viewport = ctrl.ZoomTarget.Viewport.Transform(m);
                var view = ctrl.Root.Viewport.Bounds;
                Click(ctrl.VScrollbar, "SmallIncrement");
                Assert.Equal(view.Y, ctrl.Root.Viewport.Bounds.Y, 3);
                Click(ctrl.VScrollbar, "SmallDecrement");
                Assert.InRange(view.Y - ctrl.Root.Viewport.Bounds.Y, 0.001f * full.Height, 0.02f * full.Height);
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        [Fact]
        public void WithALupeSelectedTheStatusBarShowsItsScale()
        {
            EMDocument doc = ScaleAndElementTests.DocumentWithMap(out Paper sheet, out GeographicArea area);
            // The Lupe's dialog (its map) accepted with OK.
            var timer = new Timer { Interval = 500 };
            timer.Tick += (s, e) => (Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal)?.AcceptButton as Button)?.PerformClick();
            try
            {
                var loc = area.RootLocation.Bounds;
                timer.Start();
                Assert.True(new LupeFactory { Document = doc }.CreateAndInsert(sheet, new BriveVik.Drawing.Drawing2D.ParallelogramF(new BriveVik.Drawing.RectangleF(loc.X, loc.Y, loc.Width / 2, loc.Height / 2))));
                timer.Stop();
                Lupe lupe = sheet.Childs.OfType<Lupe>().Single();

                // The Lupe selected; the view's paint updates the status bar.
                var view = doc.ActivePage;
                view.MapContainer.SelectedObjects.Add(lupe);
                view.MapContainer.RaiseSelectionStateChangedEvent();
                typeof(BriveVik.Easymap.Controls.MapView).GetMethod("UpdateCurrentScale", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(view, null);
                string text = ((ToolStripStatusLabel)typeof(BriveVik.Easymap.Controls.MapView).GetField("toolStripStatusLabelMassstab", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(view)).Text;

                // As Maßstab setzen reads it (the status bar rounds to three digits).
                Assert.StartsWith("1:", text);
                Assert.Equal(1, double.Parse(text.Substring(2), NumberStyles.Number, CultureInfo.CurrentCulture) / lupe.GetMapScale(), 2);
            }
            finally
            {
                timer.Dispose();
                EMApplication.Current.CloseDocument(doc, false);
            }
        }
    }
}
