/*
 * Places border texts inside area parts of the template layer. The user first confirms three
 * options in a property dialog. Every stored location is then cleared, and each border of the
 * layer is visited in index order, with the inner point of its polygon becoming a location for the
 * text the border refers to. A per-run lookup keyed by text ID is shared across the whole pass.
 * Unless all parts are to be labelled, it lets a part replace the text's location only when the
 * part's area is at least that of every earlier part of the same text. The options can also skip
 * texts too large for their part and rotate texts along the part's longest span.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using BriveVik.Common;
using BriveVik.Common.Collections;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.UIElements;
using BriveVik.Common.UIServices;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.BrinoVik;
using BriveVik.Maps.Providers.MELRANIA.Layer;
using BriveVik.Maps.Providers.MELRANIA.Physical.Internal;

namespace BriveVik.Maps.Providers.MELRANIA.UI.Commands
{
    /// <summary>
    /// The options shown in the dialog, all starting out false. The static constructor registers
    /// the type once with LtPropertySpecTypeDescriptionProvider before the type is first used.
    /// </summary>
    [DefaultResourceClass(typeof(MelraniaCommand_Resources))]
    internal class CommandGrenztextePlatzierenFlaechigSettings
    {
        static CommandGrenztextePlatzierenFlaechigSettings ()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(CommandGrenztextePlatzierenFlaechigSettings));
        }

        public CommandGrenztextePlatzierenFlaechigSettings ()
        {
            this.KleineNichtBeschriften = false;
            this.AlleTeilflaechenBeschriften = false;
            this.Drehen = false;
        }

        #region Public Properties 

        [LTPropertyRes("KleineNichtBeschriften", Order = 1), TypeConverter(typeof(BoolDefaultTypeConverter))]
        public bool KleineNichtBeschriften { get; set; }
        
        [LTPropertyRes("Drehen", Order = 2), TypeConverter(typeof(BoolDefaultTypeConverter))]
        public bool Drehen { get; set; }

        [LTPropertyRes("AlleTeilflaechenBeschriften", Order = 3), TypeConverter(typeof(BoolDefaultTypeConverter))]
        public bool AlleTeilflaechenBeschriften { get; set; }

        #endregion
    }

    internal class CommandGrenztextePlatzierenFlaechig: CommandGrenztextePlatzierenBasis
    {
        /// <summary>
        /// Remembers, for each text ID, the largest part area seen so far in one run. An ID not yet
        /// seen reads as 0.
        /// </summary>
        private class BiggestTeilpolyLookup
        {
            public double GetMaxTeilpolyArea (UInt16 key)
            {
                return _dict.GetValueOrDefault(key, 0d);
            }

            public void SetMaxTeilpolyArea (UInt16 key, double area)
            {
                _dict[key] = area;
            }
             
            private Dictionary<UInt16, double> _dict = new Dictionary<ushort, double>();
        }

        private CommandGrenztextePlatzierenFlaechigSettings m_settings = new CommandGrenztextePlatzierenFlaechigSettings();

        public CommandGrenztextePlatzierenFlaechig(MelraniaBordertextLayer ll)
            : base (ll)
        {
        }

        /// <summary>
        /// Only areal layers qualify, the exact opposite of the linear command's check.
        /// </summary>
        protected override bool IsLayerOk()
        {
            if (!base.IsLayerOk()) return false;
            return Layer.Ebene.IsEbeneFlaechig();
        }

        #region Public Properties 

        public CommandGrenztextePlatzierenFlaechigSettings Settings
        {
            get { return this.m_settings; }
        }

        #endregion

        #region Private Methods 

        /// <summary>
        /// Returns false only when the dialog is shown and then not confirmed with OK. A missing
        /// window, service provider or editor service skips the dialog, and the command runs with
        /// the current settings.
        /// </summary>
        private bool AskProperties(IWindow parentWindow, IServiceProvider serviceProvider)
        {
            if (parentWindow == null || serviceProvider == null) return true;

            var editor = serviceProvider.GetService<IEditProperties>();
            if (editor == null) return true;

            EditPropertiesArgs epa = new EditPropertiesArgs(parentWindow, this.Settings);
            epa.Caption = MelraniaCommand_Resources.GrenztextePlatzieren;
            epa.Description = MelraniaCommand_Resources.VorgabenPlatzierung;
            if (editor.ShowPropertyDialog(epa) != DlgResult.Ok)
            {
                return false;
            }

            return true;
        }

        protected override void OnExecute(CommandExecuteArgs executeArgs)
        {
            uint dwAnzGrenzen = this.Ebene.GetAnzahlGrenzen();

            BitArray ba = new BitArray((int)dwAnzGrenzen);

            if (!this.AskProperties(executeArgs.ExecutionContext.GetCallingWindow(),executeArgs.ExecutionContext))
            {
                return;
            }

            var te = this.TemplateEbene;

            // Clearing first matters because parts may append to the existing array and the area
            // lookup starts empty. A text whose borders yield no location therefore ends up with
            // none.
            foreach (MGrenztext grt in te.Grenztexte())
            {
                grt.m_locations = new MGrenztextLocation[0];
                te.SetGrenztext(grt);
            }

            var biggestTeilpolyLookup = new BiggestTeilpolyLookup();

            // Borders are visited in index order. When two parts of a text have equal area, the
            // later one replaces the earlier one.
            for (uint dwIndex = 0; dwIndex < this.Ebene.GetAnzahlGrenzen(); dwIndex++)
            {
                this.PlatziereGrenztext(dwIndex, biggestTeilpolyLookup);
            }

            this.Layer.InvalidateElements();
        }

        private void PlatziereGrenztext(uint dwGrenze, BiggestTeilpolyLookup biggestTeilpolyLookup)
        {
            // Island borders never receive a text.
            if (this.Ebene.GetGrenzInfoIsInsel(dwGrenze))
                return;

            UInt16 nText = this.Ebene.GetGrenzInfoText(dwGrenze);
            PointF[] pointFs;
            MGrenztext grt = this.TemplateEbene.GetGrenztext(nText);
            if (grt == null)
            {
                return;
            }

            if (!this.Ebene.GetBorderKoord(dwGrenze, out pointFs))
                return;

            using (PolygonF polygon = new PolygonF(pointFs))
            {
                if (!this.Settings.AlleTeilflaechenBeschriften)
                {
                    // Example: a text has parts with areas 5, 12 and 8, in index order. Part 5
                    // passes against 0 and is stored, 12 passes and replaces it, and 8 is skipped,
                    // so the location ends up in the part with area 12.
                    double maxTeilpoly = biggestTeilpolyLookup.GetMaxTeilpolyArea(grt.ID);

                    // If we have not placed this grenztext yet, simply assume that it is the part (islands prohibted)
                    if (polygon.Area < maxTeilpoly)
                    {
                        return;
                    }

                    // The area is recorded before the size check, so a part later rejected as too
                    // small still raises the bar for the parts after it.
                    biggestTeilpolyLookup.SetMaxTeilpolyArea(grt.ID, polygon.Area);
                }

                PointF ptCenter = polygon.InnerPoint;

                MGrenztextLocation grl = new MGrenztextLocation();

                grl.m_dwGrenzsegment = dwGrenze;
                grl.Point = ptCenter;

                bool sizeTooSmall = false;

                if (this.Settings.KleineNichtBeschriften)
                {
                    SizeF sf = GetGrenztextEstimatedSize(grt);
                    // A part is too small when the longer side of its bounding box is under half
                    // the longer side of the estimated text. Example: a 30 by 10 box against an 80
                    // by 20 text gives 30 < 40.
                    if (Math.Max(polygon.BoundingBox.Width, polygon.BoundingBox.Height) < 
                        Math.Max(sf.Width, sf.Height)/2)
                    {
                        sizeTooSmall = true;
                    }
                }
                if (this.Settings.Drehen)
                {
                    // The angle follows the line between the two border points farthest apart. It
                    // is set only when that line is longer than the box width; otherwise no angle
                    // is assigned.
                    var longestLinePoints = pointFs.GetMostDistantPoints();
                    var longestLine = new LineF(longestLinePoints.Item1, longestLinePoints.Item2);
                    if (longestLine.Length > polygon.BoundingBox.Width)
                    {
                        grl.m_wWinkel = ToMelraniaWinkel(longestLine); 
                    }
                }

                var grlList = new List<MGrenztextLocation>();

                
                // With all parts labelled, the new location is appended to those of earlier parts.
                // Otherwise the list holds just the new location, which replaces any earlier one.
                if (this.Settings.AlleTeilflaechenBeschriften)
                {
                    grlList.AddRange(grt.m_locations);
                }

                // The count is taken before the append, so the rotation-point adjustment below
                // touches only the location added here.
                var nAnzLocsVorher = (UInt16) grlList.Count;

                grlList.Add(grl);

                // For a too-small part the new location is dropped, yet the unchanged text is
                // still written back.
                if (!sizeTooSmall)
                {
                    grt.m_locations = grlList.ToArray();

                }

                this.TemplateEbene.SetGrenztext(grt);


                if (!sizeTooSmall)
                {
                    CreationHelper
                        .AdjustRotationPointsForGrenztext(this.TemplateEbene,
                            grt,
                            _idx => _idx >= nAnzLocsVorher);
                }

            }
        }

        #endregion
    }
}
