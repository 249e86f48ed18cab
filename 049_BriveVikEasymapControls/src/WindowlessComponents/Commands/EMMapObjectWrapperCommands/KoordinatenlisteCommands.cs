/*
 * Two clipboard commands for a GeographicArea map, shown only when extended editing is allowed.
 * One copies the formatted top-left and bottom-right positions of the map's root area. The other
 * copies the map position under the mouse. For the mouse command, OnUpdate does the main work: it
 * reads the cursor, checks that it lies inside the map and stores the coordinate, which OnExecute
 * then formats, so execution depends on an earlier update.
 */
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.Controls;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Winforms;
using BriveVik.Maps.Providers.MELRANIA;
using BriveVik.WindowlessComponents.Special.Predefined;
using System.Windows.Forms;
using System.Drawing;

namespace BriveVik.Easymap.Controls.WindowlessComponents.Commands.EMMapObjectWrapperCommands
{
    
    public class CommandKartenausschnittKoordinatenKopieren : XamlCommand
    {
        public static string CommandName = "CommandKartenausschnittKoordinatenKopieren";
        public GeographicArea Karte;
        private static string CommandCaption = "Koordinaten\\Kartenausschnitt kopieren";

        public CommandKartenausschnittKoordinatenKopieren(GeographicArea ga):
            base(CommandName, CommandCaption)
        {
            Karte = ga;
        }

        protected override void OnUpdate(Common.CommandSupport.CommandUpdateArgs updateArgs)
        {
            this.Visible = BriveVik.Maps.Providers.AssemblyGlobalProperties
                .AllowExtendedEditing();

            // When hidden, Enabled is left untouched.
            if (!Visible)
                return;

            this.Enabled = Karte != null;
        }
        protected override void OnExecute(CommandExecuteArgs executeArgs)
        {
            if (Karte == null)
                return;

            // The root area is mapped into map coordinates with the map's inverse composite
            // transform before its bounds are taken.
            ParallelogramF p = Karte.Root.Location;
            p = p.Transform(Karte.InverseCompositeTransform);
            // Normalizing makes top-left and bottom-right the minimum and maximum corners, even if
            // the transform flips an axis.
            Drawing.RectangleF rpar = p.Bounds.GetNormalized();
            string sTopLeft = Karte.FormatPosition(rpar.GetTopLeft());
            string sBottomRight = Karte.FormatPosition(rpar.GetBottomRight());
            // The copied text reads "<top-left> / <bottom-right>", each position formatted by the
            // map.
            string s = string.Format("{0} / {1}", sTopLeft, sBottomRight);
            Clipboard.SetText(s);         
        }
    }

    public class CommandMausKoordinatenKopieren : XamlCommand
    {
        public static string CommandName = "CommandMausKoordinatenKopieren";
        public GeographicArea Karte;
        private Drawing.Point Pixel { get; set; }
        private Drawing.PointF Koordinate { get; set; }
        private static string CommandCaption = "Koordinaten\\Mausposition kopieren";

        public CommandMausKoordinatenKopieren(GeographicArea ga) :
            base(CommandName, CommandCaption)
        {
            Karte = ga;
        }

        protected override void OnUpdate(Common.CommandSupport.CommandUpdateArgs updateArgs)
        {
            
            this.Visible = BriveVik.Maps.Providers.AssemblyGlobalProperties.AllowExtendedEditing();
            if (!Visible)
                return;


            // The command starts disabled; only a mouse position inside the map enables it.
            this.Enabled = false;

            if(Karte == null)
                return;

            Control c = Karte.Control as Control;
            if (c == null)
                return;

            // The cursor position in client pixels of the map's control.
            Pixel = c.PointToClient(Control.MousePosition).FromGDI();
            // An empty point, (0,0), counts as no position, so the cursor exactly at the control's
            // origin leaves the command disabled.
            if (Pixel.IsEmpty)
                return;

            // The outer inverse composite transform maps the pixel into the space of
            // Karte.Location for the hit test; InverseTransform then maps it into the map's own
            // coordinates.
            Drawing.PointF pMouse = new Drawing.PointF(Pixel).TransformPoint(Karte.OuterInverseCompositeTransform);
            if (!Karte.Location.Contains(pMouse))
                return;
            Koordinate = pMouse.TransformPoint(Karte.InverseTransform);
            this.Enabled = true;
        }

        protected override void OnExecute(CommandExecuteArgs executeArgs)
        {
            if (Karte == null)
                return;

            // Formats the coordinate stored by the most recent OnUpdate that found the cursor
            // inside the map.
            string s = Karte.FormatPosition(Koordinate);
            Clipboard.SetText(s);
        }
    }
    
}
