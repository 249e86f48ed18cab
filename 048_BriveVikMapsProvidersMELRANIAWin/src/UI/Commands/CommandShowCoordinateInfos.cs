/*
 * Shows the coordinates of one Melrania area element in a two-page wizard dialog. The command's
 * caption is built from the element. Execution reads the element's layer through the Ebene
 * property and produces two lazily built sequences of coordinate rows. Both sequences are turned
 * into arrays and used as grid data sources. The first lists the area's polygon points; the second
 * lists the points of every border that touches the area, together with the neighbouring area on
 * the other side.
 */
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Controls.Wizard.Special;
using BriveVik.Drawing;
using BriveVik.Maps.Providers.MELRANIA;
using BriveVik.Maps.Providers.MELRANIA.Element;
using BriveVik.BrinoVik;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace BriveVik.Maps.Providers.MELRANIA.Winforms.UI.Commands
{
    public class CommandShowCoordinateInfos : Command
    {
        private MelraniaAreaElement m_elem;

        #region Projektion
        private class PointWithPolyID
        {
            public int PolygonNr { get; set; }
            public float X { get; set; }
            public float Y { get; set; }
        }
        #endregion

        #region Original coordinates
        private class PointFWithPolyID
        {
            public int PolygonNr { get; set; }
            public float X { get; set; }
            public float Y { get; set; }
        }

        /// <summary>
        /// The points are a single flat array, and nBordersPerPolyg gives how many of those points
        /// belong to each polygon in turn. With counts {3, 2}, the method yields five rows: rows
        /// 1–3 get PolygonNr 1 and rows 4–5 get PolygonNr 2.
        /// </summary>
        private IEnumerable<PointFWithPolyID> GetAreaFCoordinates()
        {
            var koords = new PointF[0];
            var nBordersPerPolyg = new uint[0];

            Ebene.GetAreaKoord(m_elem.Index, ref koords, ref nBordersPerPolyg);

            var n = 0;
            for (var j = 0; j < nBordersPerPolyg.Length; j++)
                for (var k = 0; k < nBordersPerPolyg[j]; k++)
                    yield return new PointFWithPolyID { X = (float)koords[n].X, Y = (float)koords[n++].Y, PolygonNr = j + 1 };
        }

        private IEnumerable<StuetzpunktFWithGrenzID> GetBorderFCoordinates()
        {
            var koords = new PointF[0];
            var gebIdx = m_elem.Index;

            // Every border of the layer is scanned, and a border counts only when the area is on
            // its left or right side.
            for (var nBorderId = 0U; nBorderId < Ebene.GetAnzahlGrenzen(); nBorderId++)
            {
                var idx1 = Ebene.GetGrenzInfoKeyLeft(nBorderId);
                var idx2 = Ebene.GetGrenzInfoKeyRight(nBorderId);

                if (idx1 == gebIdx || idx2 == gebIdx)
                {
                    Ebene.GetBorderKoord(nBorderId, out koords);
                    foreach (var koord in koords)
                    {
                        var elem = new StuetzpunktFWithGrenzID();
                        elem.X = (float)koord.X;
                        elem.Y = (float)koord.Y;
                        elem.GrenzID = nBorderId;

                        // Nachbar holds the area ID on the other side of the border, formatted
                        // with GetStellenGesamt as the argument. It stays null when that side is
                        // NullIndex.
                        if ((idx1 == gebIdx) && (idx2 != MGeographie.NullIndex))
                            elem.Nachbar = Ebene.IndexToAreaID(idx2).ToString((int)Ebene.GetStellenGesamt());
                        else if ((idx2 == gebIdx) && (idx1 != MGeographie.NullIndex))
                            elem.Nachbar = Ebene.IndexToAreaID(idx1).ToString((int)Ebene.GetStellenGesamt());

                        yield return elem;
                    }
                }
            }
        }

        private class StuetzpunktFWithGrenzID
        {
            public uint GrenzID { get; set; }
            public float X { get; set; }
            public float Y { get; set; }
            public object Nachbar { get; set; }
        }
        #endregion

        #region Entire Layer
        private class StuetzpunktWithGrenzID
        {
            public uint GrenzID { get; set; }
            public int X { get; set; }
            public int Y { get; set; }
            public object Nachbar { get; set; }
        }

        private static string GetCommandCaption(MelraniaAreaElement elem)
        {
            return $@"Koordinaten\{elem}\Melrania-Gebietsdetails anzeigen...";
        }

        /// <summary>
        /// The layer is cast again on every access, and a layer that is not a MelraniaLogicalLayer
        /// throws InvalidCastException.
        /// </summary>
        private MGeoEbene Ebene
        {
            get { return ((MelraniaLogicalLayer)m_elem.Layer).Ebene; }
        }
        #endregion

        public CommandShowCoordinateInfos(MelraniaAreaElement elem) : base(GetCommandCaption(elem))
        {
            m_elem = elem;
            // The command is bound to exactly one element, so selecting several elements is
            // switched off.
            SupportsMultiselect = false;
        }

        protected override void OnUpdate(CommandUpdateArgs updateArgs)
        {
            base.OnUpdate(updateArgs);

            // The command is visible, and enabled, only when it was built with a non-null element.
            Visible = (m_elem != null);
            Enabled = Visible;
        }

        protected override void OnExecute(CommandExecuteArgs executeArgs)
        {
            base.OnExecute(executeArgs);

            // Without UI permission nothing is built, so the coordinates are not queried at all.
            if (!executeArgs.AllowUI)
                return;

            var wizard = new BriveVik.Common.Controls.Wizard.WizardDialog();
            wizard.Title = $"Details zu {m_elem}";
            wizard.WizardMode = BriveVik.Common.Controls.Wizard.WizardModes.Default;

            var pageOriginal = new PageGrid();
            pageOriginal.Caption = "Polygonkoordinaten original";
            pageOriginal.Description = "Zeigt die Koordinaten an, die aus den verketteten Grenzen berechnet wurden.";
            // ToArray runs the iterator at this point, so the layer is read once, while the page
            // is being built.
            pageOriginal.Grid.DataSource = GetAreaFCoordinates().ToArray();
            wizard.AddPage(pageOriginal);

            var pageOriginal2 = new PageGrid();
            pageOriginal2.Caption = "Grenzkoordinaten original";
            pageOriginal2.Description = "Zeigt die Koordinaten aller Grenzen an, die diesem Gebiet benachbart sind.";
            pageOriginal2.Grid.DataSource = GetBorderFCoordinates().ToArray();
            wizard.AddPage(pageOriginal2);

            wizard.Show(executeArgs.GetParentWindow());
        }
    }
}
