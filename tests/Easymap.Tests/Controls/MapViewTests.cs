using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Easymap.Controls;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Special.Factories;
using Xunit;
using Xunit.Abstractions;

namespace Easymap.Tests.Controls
{
    public class MapViewTests
    {
        private readonly ITestOutputHelper output;
        public MapViewTests(ITestOutputHelper output) { this.output = output; }

        [Fact]
        public void MapViewZoomsAndHitTestsAreas()
        {
            string path = Path.Combine(Path.GetTempPath(), "easymap-test-mapview.geojson");
            File.WriteAllText(path, @"{""type"":""FeatureCollection"",""features"":[
 {""type"":""Feature"",""properties"":{""KEY"":1},""geometry"":{""type"":""Polygon"",""coordinates"":[[[8,48],[9,48],[9,50],[8,50],[8,48]]]}},
 {""type"":""Feature"",""properties"":{""KEY"":2},""geometry"":{""type"":""Polygon"",""coordinates"":[[[9,48],[10,48],[10,50],[9,50],[9,48]]]}}]}");
            using (var form = new Form { Width = 800, Height = 600 })
            using (var view = new MapView { Dock = DockStyle.Fill })
            {
                form.Controls.Add(view);
                form.Show();
                Application.DoEvents();
                var factory = new GeographicLayerFactory("Provider=GEOJSON;DSN=" + path);
                Assert.True(factory.CreateAndInsert(view.MapContainer.Zeichenflaeche));
                var layer = view.MapContainer.Zeichenflaeche.Childs.OfType<GeographicArea>().Single().Childs.OfType<GeographicLayer>().Single(l => l.LogicalLayer is BriveVik.Maps.Providers.ILogicalAreaLayer);
                view.ZoomAll();

                Matrix toPixel = layer.OuterCompositeTransform;
                RectangleF b = layer.Location.Bounds;
                PointF px1 = toPixel.TransformPoint(new PointF(b.X + b.Width / 4, b.Y + b.Height / 2));
                PointF px2 = toPixel.TransformPoint(new PointF(b.X + b.Width * 3 / 4, b.Y + b.Height / 2));
                output.WriteLine(px1 + " " + px2 + " size " + view.MapContainer.Size);
                Func<PointF, string> hit = p =>
                {
                    var e = new GetAtEventArgs(EventArgs.Empty, p, MessageTypes.Mouse_Move);
                    view.MapContainer.GetAt(view.MapContainer.Root, e);
                    return string.Join(", ", e.Objects.Select(o => o.GetType().Name + ":" + o.Caption + ":" + (o as MapObjectWrapper)?.ElementKey));
                };
                output.WriteLine(hit(px1));
                output.WriteLine(hit(px2));
                output.WriteLine("layer loc " + b + " tr " + layer.Transform + " ll bounds " + layer.LogicalLayer.ParentPlacement);
                var ha = new HitTestArgs(new PointF(b.X + b.Width / 4, b.Y + b.Height / 2), HitTestAccuracy.Simple);
                output.WriteLine("direct: " + string.Join(", ", layer.GetChildsAt(ha).Select(o => (o as MapObjectWrapper)?.ElementKey)));
                view.MapContainer.SelectionTarget = layer;
                var down = typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance);
                var up = typeof(Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance);
                var me = new MouseEventArgs(MouseButtons.Left, 1, (int)px2.X, (int)px2.Y, 0);
                down.Invoke(view.MapContainer, new object[] { me });
                up.Invoke(view.MapContainer, new object[] { me });
                output.WriteLine("selected: " + string.Join(", ", view.MapContainer.SelectedObjects.Select(o => o.GetType().Name + ":" + o.Caption)));
                view.ZoomSelection();
                output.WriteLine("paper vp " + view.MapContainer.Zeichenflaeche.Viewport.Bounds);
                output.WriteLine(hit(px1));
                output.WriteLine(hit(new PointF(75, 75)));
            }
        }
    }
}
