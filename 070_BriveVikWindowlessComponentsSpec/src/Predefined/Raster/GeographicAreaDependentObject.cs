using System;
using System.Xml;
using BriveVik.Common;
using BriveVik.Common.EventsHandling;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Maps.Providers.Geometry;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Projection;
using BriveVik.WindowlessComponents.Events;

namespace BriveVik.WindowlessComponents.Special.Predefined.Raster
{
    /// <summary>
    /// Eine Komponente, die von einem Coordinatenbezug abhängen kann.
    /// </summary>
    public class GeographicAreaDependentObject : WindowlessContainer,
        IGeometricFormatter, IMaskableEx, IMaskable, ISimpleMaskable, IUseMirroredCoordinates
    {
        private IMask m_maske;
        private IGraphicsStateEx m_rgnFormerClip;

        private MaskMode m_maskMode = MaskMode.Inherited;
        private WeakEvent<MaskChangedEventHandler> m_evtMaskChanged = new WeakEvent<MaskChangedEventHandler>();

        /// <summary>
        /// Default Konstruktor.
        /// </summary>
        public GeographicAreaDependentObject()
        {}

        /// <summary>
        /// Bezugsobjekt, welches diese Komponente bestimmt.
        /// </summary>
        protected GeographicArea GeographicArea
        {
            get
            {
                return Parent as GeographicArea;
            }
        }

        /// <summary>
        /// Einstellungen für das räumliche Bezugssystem.
        /// </summary>
        public SpatialReference ProjectionSettings
        {
            get
            {
                // Null when the component is not placed inside a GeographicArea, so callers must
                // expect a missing spatial reference.
                return GeographicArea?.ProjectionSettings;
            }
        }

        /// <summary>
        /// Projektionsobjekt für dieses Kartenfenster.
        /// </summary>
        protected Projection.Projection ProjectionObject
        {
            get
            {
                return GeographicArea?.ProjectionObject;
            }
        }

        /// <summary>
        /// Prüft, ob diese Komponente in den Container eingefügt werden kann.
        /// Eine Thematische Karte benötigt einen Detailkartenausschnitt.
        /// </summary>
        public override bool CanInsertInto(WindowlessContainer container)
        {
            // Only a GeographicArea can host this component; any other container is refused before
            // the base rules are checked.
            if (!(container is GeographicArea))
                return false;

            // Innerhalb der Überlagerung fehlt uns der Kartenausschnitt:
            var area = container as GeographicArea;
            // An area without a projection object gives no map section to relate to, so insertion
            // is refused there.
            if (area.ProjectionObject == null)
                return false;

            return base.CanInsertInto(container);
        }

        /// <summary>
        /// Damit kann verhindert bzw. erlaubt werden, dass das GetAt auf die
        /// Childs weitergeleitet wird.
        /// </summary>
        protected bool AllowProcessChilds
        {
            get;
            set;
        }

        /// <summary>
        /// ProcessChildsFlag (Das Überprüfen der Kind-Elemente)
        /// </summary>
        protected override bool InternalShouldGetAtProcessChilds(GetAtEventArgs e)
        {
            // Off by default, because an auto-property bool starts false; GetAt then never reaches
            // the children until a derived class enables it.
            if (!AllowProcessChilds)
            {
                return false;
            }
            return base.InternalShouldGetAtProcessChilds(e);
        }

        /// <summary>
        /// Formatiert den gegebenen Geometriepunkt zu einer lesbaren Koordinatendarstellung.
        /// </summary>
        public string FormatPosition(PointF pt)
        {
            // Without a GeographicArea parent there is no coordinate system, so an empty string is
            // returned instead of throwing.
            if (GeographicArea != null)
            {
                return GeographicArea.FormatPosition(pt);
            }
            else // Fallback!
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Formatiert die gegebene (Geometrie) Distanz.
        /// </summary>
        public string FormatDistance(float d)
        {
            if (GeographicArea != null)
            {
                return GeographicArea.FormatDistance(d);
            }
            else // Fallback!
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Gibt den MaskierungsModus an.
        /// </summary>
        public MaskMode MaskMode
        {
            get
            {
                return m_maskMode;
            }
            set
            {
                // Setting the same mode again raises no events and causes no repaint.
                if (m_maskMode == value)
                    return;
                // Vorher
                this.Control.TryRaiseMaskChangingEvent(this);

                // The property change is raised before the field is assigned, so handlers still
                // read the old mode from the object itself.
                RaisePropertyChanged("MaskMode", m_maskMode, value);
                m_maskMode = value;
                Invalidate();

                // Nachher
                this.Control.TryRaiseMaskChangedEvent(this);
            }
        }

        /// <summary>
        /// Maske um des ein Schnitt zu vermeiden.
        /// Im Modus MaskMode.Inherited wird die Maske der dargestellten Quelle verwendet,
        /// im Modus MaskMode.Own eine eigene Maske.
        /// </summary>
        public IMask Mask
        {
            get
            {
                // In Own mode the stored mask is returned even when it is null; the parent's mask
                // is never consulted then.
                if (MaskMode == MaskMode.Own)
                    return m_maske;
                else
                    if (Parent is IMaskable)
                    return (Parent as IMaskable).Mask;
                else
                    return null;
            }
            set
            {
                // Assigning the same instance is a no-op with no events. The stored mask is kept
                // even in Inherited mode and takes effect once the mode switches to Own.
                if (m_maske == value)
                    return;
                // Vorher
                this.Control.TryRaiseMaskChangingEvent(this);

                IMask oldMask = m_maske;
                m_maske = value;
                Invalidate();
                RaisePropertyChanged("Mask", oldMask, value);
                MaskChangedEventOps.Fire(this, oldMask);

                // Nachher
                this.Control.TryRaiseMaskChangedEvent(this);
            }
        }

        /// <summary>
        /// Schnitt-MaskenÄnderung.
        /// </summary>
        /// <param name="sender">Absender</param>
        /// <param name="e">Event Argumente</param>
        public void InformOnInheritedMaskChange(object sender, InheritedMaskChangedEventArgs e)
        {
            // A parent's mask change only concerns this component while it inherits; in Own mode
            // it is ignored.
            if (MaskMode == MaskMode.Inherited)
            {
                RaisePropertyChanged("Mask", e.OldMask, Mask);
                MaskChangedEventOps.Fire(this, e.OldMask);
                this.Control.TryRaiseMaskChangedEvent(this);
            }
        }

        /// <summary>
        /// Schnitt-MaskenEreignis.
        /// </summary>
        public WeakEvent<MaskChangedEventHandler> MaskChanged
        {
            get
            {
                return m_evtMaskChanged;
            }
            set
            {
                m_evtMaskChanged = value;
            }
        }

        /// <summary>
        /// Inherited from Windowless.
        /// </summary>
        protected override void internalBeginDrawContent(PaintArgs e)
        {
            // Mask is evaluated again in internalEndDrawContent; it must give the same null-ness
            // in both calls, or the saved clip is either not restored or missing.
            if (Mask != null)
            {
                m_rgnFormerClip = e.Graphics.SaveClip();
                // An infinite mask keeps the current clip as it is, but the clip is still saved so
                // that the end call can restore it.
                if (!Mask.IsInfinite)
                {
                    PolygonClippingOps.IntersectClip(e.Graphics, Mask.Mask);
                }
            }
            base.internalBeginDrawContent(e);
        }

        /// <summary>
        /// Inherited from Windowless.
        /// </summary>
        protected override void internalEndDrawContent(PaintArgs e)
        {
            base.internalEndDrawContent(e);
            // Restores the clip saved at the start, after the base class has finished drawing, so
            // that siblings are not clipped by this mask.
            if (Mask != null)
            {
                // The saved clip is never cleared after restoring, so this check only catches an
                // end call with no begin call since the object was created.
                if (m_rgnFormerClip == null)
                {
                    throw new InvalidOperationException("232052865: internalEndDrawContent ohne internalBeginDrawContent.");
                }
                e.Graphics.RestoreClip(m_rgnFormerClip);
            }
        }

        #region Xml-Reader/-Writer

        /// <summary>
        /// Implementiert das Schreiben des Hintergrundes.
        /// </summary>
        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
            // Records whether any effective mask existed, inherited or own, not only whether an
            // own mask is stored.
            helper.WriteAttributeString("IsMasked", Mask != null);
            helper.WriteEnumValue<MaskMode>("MaskMode", MaskMode);

            // The base content is written before the mask, and ReadXml reads it in the same order.
            helper.WriteBaseClass(base.WriteXml);
            MaskSerialization.WriteMask(this, helper);
        }

        /// <summary>
        /// Implementiert das Lesen des Hintergrundes.
        /// </summary>
        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
            // Read to consume the attribute; the value is not used any further here.
            bool hadMask = helper.GetAttribute("IsMasked", false);
            // The mode is set before the mask is read, so the loaded mask is assigned under the
            // restored mode. Missing attributes fall back to Inherited.
            MaskMode = helper.GetEnumValue("MaskMode", MaskMode.Inherited);
            // Must run before the base elements are read, with ReadMask following afterwards,
            // mirroring the write order.
            MaskSerialization.PrepareReadMask(this, helper);
            helper.ReadElements(base.ReadXml);
            MaskSerialization.ReadMask(this, helper);
        }

        #endregion
    }
}
