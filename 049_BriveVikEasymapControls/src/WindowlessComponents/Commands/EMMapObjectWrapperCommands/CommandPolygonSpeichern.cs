/*
 * Writes the area element's whole PolyPolygonF, not just one part, to a .poly file the user
 * chooses, through the shape's own Save method.
 */
using System.IO;
using System.Windows.Forms;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Maps.Providers;

namespace BriveVik.Easymap.Controls.WindowlessComponents.Commands.EMMapObjectWrapperCommands
{
    /// <summary>
    /// Command for area elements whose wrapper has a control; on execution it asks for a target
    /// file and writes the shape there.
    /// </summary>
    internal class CommandPolygonSpeichern : Common.CommandSupport.XamlCommand
    {
        public static string CommandName = "MapObjectWrapper.CommandPolygonSpeichern";

        private MapObjectWrapper m_mow;

        private static string GetCommandCaption(MapObjectWrapper mow)
        {
            return string.Format("{0}\\{1}\\{2}", "Koordinaten", mow.ToString(), "Polygon speichern...");
        }
        public CommandPolygonSpeichern(MapObjectWrapper mow)
            : base(CommandName, GetCommandCaption(mow))
        {
            m_mow = mow;
        }

        /// <summary>Gibt die Kartenaustragungsdaten zurück</summary>
        public ILayerElement Element
        {
            get { return m_mow.Element; }
        }


        protected override void OnUpdate(Common.CommandSupport.CommandUpdateArgs updateArgs)
        {
            base.OnUpdate(updateArgs);
            // Enabled always mirrors Visible.
            Visible = m_mow != null && m_mow.Control != null && Element is IElementArea;
            Enabled = Visible;
        }

        protected override void OnExecute(Common.CommandSupport.CommandExecuteArgs executeArgs)
        {
            if (m_mow == null || m_mow.Control == null)
                return;

            // Element is read through m_mow, which is checked first, so this check only catches a
            // wrapper without an element.
            if (Element == null)
                return;

            var area = Element as IElementArea;
            if (area == null)
                return;

            var polypoly = area.Shape;

            var dlgSave = new SaveFileDialog();
            dlgSave.Filter = "ElleMex Polygondateien (*.poly)|*.poly";
            // Cancelling the dialog writes nothing.
            if (dlgSave.ShowDialog(executeArgs.GetParentWindow()) != DialogResult.OK)
                return;
            // FileMode.Create overwrites an existing file of that name, and the using block closes
            // the stream even if Save throws.
            using (var fs = new FileStream(dlgSave.FileName, FileMode.Create))
            {
                polypoly.Save(fs);
                fs.Close();
            }
        }
    }
}
