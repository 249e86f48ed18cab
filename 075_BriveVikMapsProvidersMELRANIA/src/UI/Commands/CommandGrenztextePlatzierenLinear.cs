/*
 * Places texts along linear borders at a fixed spacing. After the dialog, the spacing in
 * kilometres is converted to map units and every stored location is cleared. OnExecute then walks
 * the borders by index, using one bit per border to mark those already handled. Each unhandled
 * border with a text goes, alone or with its whole chain, to BerechneGrenzTPFuerGrenzkette. That
 * method first orients the chain's borders end to end and sums their length. It then walks them
 * again in that orientation, adding a location each time the running length passes the next
 * spacing mark. Locations can be turned along their segment and shifted above or below the line.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using BriveVik.Common;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.UIElements;
using BriveVik.Common.UIServices;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.BrinoVik;
using BriveVik.Maps.Providers.MELRANIA.Layer;
using BriveVik.Maps.Providers.MELRANIA.Physical.Internal;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Providers.MELRANIA.UI.Commands
{
    /// <summary>
    /// Defaults: one text every 20 km, short chains unlabelled, and chains used. Anschmiegen is
    /// overwritten from the template every time the dialog is prepared.
    /// </summary>
    [DefaultResourceClass(typeof(MelraniaCommand_Resources))]
    internal class CommandGrenztextePlatzierenLinearSettings
    {
        static CommandGrenztextePlatzierenLinearSettings ()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(CommandGrenztextePlatzierenLinearSettings));
        }

        public CommandGrenztextePlatzierenLinearSettings ()
        {
            this.KmProText = 20;
            this.KurzeNichtBeschriften = true;
            this.GrenzkettenVerwenden = true;
        }

        #region Public Properties 

        [LTPropertyRes("KmProText", Order = 1)]
        public float KmProText { get; set; }

        [LTPropertyRes("KurzeNichtBeschriften", Order = 2), TypeConverter(typeof(BoolDefaultTypeConverter))]
        public bool KurzeNichtBeschriften { get; set; }

        [LTPropertyRes("GrenzkettenVerwenden", Order = 3), TypeConverter(typeof(BoolDefaultTypeConverter))]
        public bool GrenzkettenVerwenden { get; set; }

        [LTPropertyRes("Anschmiegen", Order = 4), TypeConverter(typeof(BoolDefaultTypeConverter))]
        public bool Anschmiegen { get; set; }

        [LTPropertyRes("Position", Order = 5), TypeConverter(typeof(LineLabelPlacementsConverter))]
        public LineLabelPlacements Position { get; set; }

        #endregion
    }

    internal class CommandGrenztextePlatzierenLinear : CommandGrenztextePlatzierenBasis
    {
        /// <summary>
        /// The share of the font size by which a text is moved off its line.
        /// </summary>
        private static float TextMoveFactor = 0.7f;

        private CommandGrenztextePlatzierenLinearSettings m_settings = new CommandGrenztextePlatzierenLinearSettings();

        public CommandGrenztextePlatzierenLinear(MelraniaBordertextLayer ll)
            : base(ll)
        {
        }

        protected override bool IsLayerOk()
        {
            if (!base.IsLayerOk()) return false;
            return !Layer.Ebene.IsEbeneFlaechig();
        }

        #region Public Properties 

        public CommandGrenztextePlatzierenLinearSettings Settings
        {
            get { return this.m_settings; }
        }

        #endregion

        #region Private Methods 

        /// <summary>
        /// Returns false only when the dialog is shown and then cancelled. Without a window,
        /// service provider or editor, the current settings are used unasked.
        /// </summary>
        private bool AskProperties(IWindow parentWindow, IServiceProvider serviceProvider)
        {
            if (parentWindow == null || serviceProvider == null) return true;

            var editor = serviceProvider.GetService<IEditProperties>();
            if (editor == null) return true;

            // Als Default tragen wir erstmal aus der Template die Anschmiegeeinstellung ein 
            var vtmpl1 = this.TemplateEbene.Grenztexte().Cast<MGrenztext>().FirstOrDefault();
            if (vtmpl1 != null)
            {
                // The first text decides for all: a SymbolDarstIndex of 0 turns hugging on and any
                // other value turns it off, replacing the previous setting.
                this.Settings.Anschmiegen = (vtmpl1.SymbolDarstIndex == 0);
            }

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

            uint nGrenzIndex = 0;
            BitArray ba = new BitArray((int)dwAnzGrenzen);

            if (!this.AskProperties(executeArgs.ExecutionContext.GetCallingWindow(),executeArgs.ExecutionContext))
            {
                return;
            }

            float fAbstand = this.Layer.Ebene.GetMyGeo().MapKmToFloatDistance(this.Settings.KmProText);
            // Chains shorter than 70 percent of the spacing get no text. Example: a spacing of 20
            // units gives a threshold of 14. With KurzeNichtBeschriften off the threshold is 0.
            float fMindestlänge = this.Settings.KurzeNichtBeschriften ? fAbstand*0.7F : 0.0F; 

            BrinoVik.MGeoTemplateEbene te = this.TemplateEbene;

            // Alle Grenztexte der Datei löschen 

            foreach (MGrenztext grt in te.Grenztexte())
            {
                grt.m_locations = new MGrenztextLocation[0];
                te.SetGrenztext(grt);
            }

            // The index moves forward only in the skip branch. A border marked below is skipped on
            // the next pass, which advances the loop even when that border produced no text or
            // chain.
            while (nGrenzIndex < dwAnzGrenzen)
            {
                if ((ba[(int)nGrenzIndex] == true) || (this.Ebene.GetGrenzInfoText(nGrenzIndex) == 0))
                {
                    // Diese Grenze wurde schon in einer Kette abgearbeitet oder hat nicht einmal einen Text
                    nGrenzIndex++;
                    continue;
                }

                // The border is marked before any lookup, so one with a missing text, display or
                // chain is still handled just once.
                ba[(int)nGrenzIndex] = true;
                UInt16 nText = this.Ebene.GetGrenzInfoText(nGrenzIndex);
                if (nText != 0)
                {
                    MGrenztext grt = te.GetGrenztext(nText);
                    if (grt != null)
                    {
                        if (grt.TextDarstIndex != 0)
                        {
                            MTextdarstellung td = this.Template.GetTextdarstellung(grt.TextDarstIndex);
                            // Computed once per start border and then used for every location of
                            // its chain.
                            float horizontalOffset = GetHorizontalOffset(td.Schriftart.Size, Settings.Position);

                            if (this.Settings.GrenzkettenVerwenden)
                            {
                                // Every border of the chain is marked so none of them starts a
                                // chain of its own later. A null chain leaves only the start
                                // border marked.
                                uint[] grenzKette = this.Ebene.GetGrenzkette(nGrenzIndex, true);
                                // grenzKette kann null sein || 76485649
                                if (grenzKette != null) 
                                {
                                    foreach (uint grze in grenzKette)
                                    {
                                        ba[(int)grze] = true;
                                    }
                                    this.BerechneGrenzTPFuerGrenzkette(grenzKette, fAbstand, fMindestlänge, horizontalOffset);
                                }
                            }
                            else
                            {
                                uint[] v = new uint[] { nGrenzIndex };
                                this.BerechneGrenzTPFuerGrenzkette(v, fAbstand, fMindestlänge, horizontalOffset);
                            }
                        } // Falls die Textdarst. = 0 wäre, wäre es sinnlos, Koordinaten ZU BERECHNEN!
                    }
                }
            }
        }

        /// <summary>
        /// Returns the signed sideways distance: positive above the line, negative below, and 0 for
        /// any other placement. Example: size 10 gives 7 above and -5.6 below.
        /// </summary>
        private static float GetHorizontalOffset(float textHeight,LineLabelPlacements p)
        {
            switch (p)
            {
                case LineLabelPlacements.AboveLine:
                    return textHeight*TextMoveFactor;

                case LineLabelPlacements.BelowLine:
                    return -textHeight*TextMoveFactor*0.8f;

                default:
                    return 0;
            }
            
        }
        /// <summary>
        /// Lays out one chain in two passes, with the starting mark chosen in between so that texts
        /// sit symmetrically along the chain. The new locations are appended to those the text
        /// already has from earlier chains.
        /// </summary>
        private void BerechneGrenzTPFuerGrenzkette(IEnumerable<uint> grenzIndizes, 
            float fAbstand,
            float fMindestlänge,
            float horizontalOffset)
        {
     

            float fGrenzLaenge = 0.0F;
            if (grenzIndizes.Count() == 0)
                return;

            float fDistCounter;

            // The text of the chain's first border stands for the whole chain.
            UInt16 wText = this.Ebene.GetGrenzInfoText(grenzIndizes.First());
            if (wText == 0)
                return;

            MGeoTemplateEbene vte = this.TemplateEbene;
            MGrenztext grt = vte.GetGrenztext(wText);
            if (grt == null)
            {
                return;
            }

            var ptLetzter = BriveVik.Drawing.PointF.Empty;
            bool erste=true;
            List<bool> grenzazhlSindRichtigerum=new List<bool>();

            // Existing locations are kept, so chains that share a text add up. nLocsVorher marks
            // where this chain's locations begin.
            List<MGrenztextLocation> grls=new List<MGrenztextLocation>(grt.m_locations);
            
            int nLocsVorher = grls.Count;

            int grenzIndizesCounter = -1;
            var ptErsterAnfang=BriveVik.Drawing.PointF.Empty;
            var ptErsterEnde=BriveVik.Drawing.PointF.Empty;
            foreach (uint nGrenze in grenzIndizes)
            {
                grenzIndizesCounter++;
                BriveVik.Drawing.PointF[] koords;
                if (this.Ebene.GetBorderKoord(nGrenze, out koords))
                {
                    int anzKo = koords.Length;

                    // Im ersten Durchgang den Pufferpunkt setzen 
                    // (ptLetzter von Anfang an zu initialisieren wäre ja auch denkbar) 

                    bool bR = true;
                    // A false flag means the border is walked from its first point to its last,
                    // and true means backward. The first border is taken as forward; each later
                    // border must start or end where the previous one stopped.
                    while (bR)
                    {
                        bR = false;
                        if (erste)
                        {
                            ptErsterAnfang = koords[0];
                            ptErsterEnde = koords[anzKo - 1];
                            grenzazhlSindRichtigerum.Add(false);
                            ptLetzter = ptErsterEnde;
                            erste = false;
                        }
                        else if (koords[0] == ptLetzter)
                        {
                            grenzazhlSindRichtigerum.Add(false);
                            ptLetzter = koords[anzKo - 1];
                        }
                        else if (koords[anzKo - 1] == ptLetzter)
                        {
                            grenzazhlSindRichtigerum.Add(true);
                            ptLetzter = koords[0];
                        }
                        else if (grenzIndizesCounter==1
                            && (!grenzazhlSindRichtigerum[0]))
                        {
                            // Die erste Grenze ist umgekehrt gerichtet: umdrehen und nochmals prüfen
                            grenzazhlSindRichtigerum[0]=true;
                            // The current border is retried against the first border's start. This
                            // is possible only at the second border and only once.
                            ptLetzter = ptErsterAnfang;
                            bR=true;
                            continue;
                        }
                        else
                        {
                            // This exception propagates out of this method and OnExecute. Chains
                            // already placed keep their written locations.
                            throw new System.InvalidOperationException("76485649: Keine Grenzkette");
                        }
                    } // Ende While
                    // Segment lengths add up the same in either direction.
                    for (int n = 1; n < anzKo; n++)
                    {
                        LineF f = new LineF(koords[n], koords[n - 1]);
                        fGrenzLaenge += (float)f.Length;

                    }

                }
            }

            // Pass two reads the flags by position in the chain, so there must be one flag per
            // chain border.
            TraceHelper.Assert(grenzazhlSindRichtigerum.Count==grenzIndizes.Count(),false);


            // IEEERemainder gives the length minus the nearest multiple of the spacing, so half
            // its magnitude lies between 0 and a quarter of the spacing. Example: length 50 and
            // spacing 20 give 50/20 = 2.5, which rounds to the even 2. The remainder is 10 and
            // half of it is 5.
            fDistCounter = (float)Math.Abs(Math.IEEERemainder(fGrenzLaenge, fAbstand) / 2);

            // Below the minimum no mark is ever reached. A chain shorter than the spacing gets one
            // text at its middle. Otherwise the first mark is the spacing minus the half
            // remainder, since that value is always below half a positive spacing. For 50 and 20
            // this gives 15, placing texts at 15 and 35, each 15 from an end.
            if (fGrenzLaenge < fMindestlänge)
            {
                fDistCounter = float.MaxValue;
            }
            else if (fGrenzLaenge < fAbstand)
            {
                fDistCounter = fGrenzLaenge / 2;
            }
            else if (fDistCounter < fAbstand / 2)
            {
                fDistCounter = fAbstand - fDistCounter;
            }



            SizeF sf = GetGrenztextEstimatedSize(grt);

            // Nun wird die Grenzkette noch einmal durchlaufen, je nach Richtung
            // der einzelnen Grenze von vorn nach hinten oder von hinten nach vorn.

            fGrenzLaenge = 0.0F; // Starten tun wir neu
            // The second pass starts the running length from 0 again and compares it with the
            // marks.
            grenzIndizesCounter = -1;
            foreach (uint nGrenze in grenzIndizes)
            {
                grenzIndizesCounter++;
                BriveVik.Drawing.PointF[] pts;
                if (this.Ebene.GetBorderKoord(nGrenze, out pts))
                {
                    int anzKo = pts.Length;
                    bool vorherAusgegeben = false;
                    UInt16 r = 0;



                    // For a backward border, n runs from the last index down to 1; otherwise it
                    // runs from 1 up to the last. Either way each segment is visited once as
                    // pts[n] to pts[n-1], and a border with a single point yields no segment.
                    int firstIndexInclusive = grenzazhlSindRichtigerum[grenzIndizesCounter] ? anzKo - 1 : 1;
                    int lastIndexExclusive = grenzazhlSindRichtigerum[grenzIndizesCounter] ? 0 : anzKo;
                    int direction = grenzazhlSindRichtigerum[grenzIndizesCounter] ? -1 : 1;



                    for (int nPunkt = firstIndexInclusive;
                        nPunkt != lastIndexExclusive;
                        nPunkt += direction)
                    {
                        LineF f = new LineF(pts[nPunkt], pts[nPunkt - 1]);
                        fGrenzLaenge += (float)f.Length;

                        // Each segment gets at most one text. When a segment spans several marks,
                        // the counter moves on by a single spacing, and later segments then pass
                        // one mark each.
                        if (fGrenzLaenge >= fDistCounter)
                        {
                            fDistCounter += fAbstand;
                            if (!vorherAusgegeben)
                            {

                                // The text sits at the segment's midpoint, not exactly at the
                                // mark.
                                PointF ptGrenztext = f.Center;

                                if (this.Settings.Anschmiegen)
                                {
                                    r = ToMelraniaWinkel(f);
                                }

                                // r stays 0 unless hugging is on, and the shift is at right angles
                                // to r.
                                ptGrenztext = OffsetPoint(ptGrenztext, r, horizontalOffset);
                                MGrenztextLocation grl = new MGrenztextLocation();
                                grl.Point= ptGrenztext;
                                grl.m_dwGrenzsegment = nGrenze;
                                grl.m_wWinkel = r;
                                // Every location must name a border of this layer.
                                if(grl.m_dwGrenzsegment>=this.Ebene.GetAnzahlGrenzen())
                                {
                                    throw new InvalidOperationException();
                                }
                                grls.Add(grl);
                            }
                        }
                    }
                }
            }

            // Only the locations from nLocsVorher on get their rotation points adjusted. The layer
            // is invalidated once per chain.
            grt.m_locations = grls.ToArray();
            vte.SetGrenztext(grt);

            CreationHelper
                .AdjustRotationPointsForGrenztext(vte, 
                    grt, 
                    _idx => _idx >= nLocsVorher);

            this.Layer.InvalidateElements();
        }

        /// <summary>
        /// Converts the angle plus 90 degrees to radians and moves the point by the offset in that
        /// direction. Example: angle 0 with offset 7 shifts by (0, 7), and angle 90 shifts by (-7,
        /// 0).
        /// </summary>
        private static PointF OffsetPoint(PointF fpt, ushort melraniaWinkel, float horizontalOffset)
        {
            // Melrania bekommt 90 grad gedreht um den nächsten Punkt links
            // nach oben
            ushort melraniaOffset = (ushort)((melraniaWinkel + 90) % 360);

            // Melrania ist unten Links Zero basiert
            double angle = melraniaOffset*Math.PI/180;

            float xOff = (float)(Math.Cos(angle)*horizontalOffset);
            float yOff = (float)(Math.Sin(angle)*horizontalOffset);

            var result = new PointF(fpt.X + xOff, fpt.Y + yOff);

            return result;
        }

        #endregion
    }
}
