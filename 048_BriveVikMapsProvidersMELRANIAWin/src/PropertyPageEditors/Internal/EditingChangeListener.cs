/*
 * Connects a styles editor to a MELRANIA logical layer by subscribing to the editor's events and
 * forwarding them to the layer. It writes the edited style list back, creates new styles, gives
 * duplicates an ID, decides whether a style may be deleted and rejects zero or duplicate
 * Darstellung IDs. Only styles matching the StyleFilter given at construction are touched. The
 * layer is held weakly and resolved in each handler, which does nothing once the layer is gone.
 * Dispose unsubscribes from the editor; StyleEditorHelper calls it when the editor is disposed.
 */
using System;
using System.Linq;
using BriveVik.Common;
using BriveVik.Common.Logging;
using BriveVik.Common.Winforms.Utilities;
using BriveVik.BrinoVik;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Layout.Styles.UI;
using BriveVik.Maps.Providers.MELRANIA.Styles.MapsLayoutStyles;
using Resources = BriveVik.Maps.Providers.MELRANIA.Properties.Resources;

namespace BriveVik.Maps.Providers.MELRANIA.Winforms.PropertyPageEditors.Internal
{
    class EditingChangeListener : IDisposable
    {
        /// <summary>
        /// Weak, so this listener alone never keeps the layer alive.
        /// </summary>
        WeakReference<MelraniaLogicalLayer> layerWeakReference;

        Layout.Styles.UI.StylesEditor StylesEditor;

        StyleTypes StyleFilter;

        public EditingChangeListener(Layout.Styles.UI.StylesEditor stylesEditor, StyleTypes styleFilter, MelraniaLogicalLayer melraniaLogicalLayer)
        {
            StylesEditor = stylesEditor;
            StyleFilter = styleFilter;
            layerWeakReference = new WeakReference<MelraniaLogicalLayer>(melraniaLogicalLayer);
            StartListen();
        }

        public void Dispose()
        {
            // The first Dispose sets StylesEditor to null, so later calls return here and never
            // unsubscribe twice.
            if (StylesEditor == null)
                return;

            StopListen();

            StylesEditor = null;
            layerWeakReference = null;
        }

        void StartListen()
        {
            StylesEditor.StyleListChanged += StyleListChanged;
            StylesEditor.CreateNewStyleRequest += CreateNewStyleRequest;
            StylesEditor.StyleDuplicated += StyleDuplicated;
            StylesEditor.StyleDeleteRequest += StyleDeleteRequest;
            StylesEditor.StylePropertyChanged += StylePropertyChanged;
        }

        void StopListen()
        {
            StylesEditor.StyleListChanged -= StyleListChanged;
            StylesEditor.CreateNewStyleRequest -= CreateNewStyleRequest;
            StylesEditor.StyleDuplicated -= StyleDuplicated;
            StylesEditor.StyleDeleteRequest -= StyleDeleteRequest;
            StylesEditor.StylePropertyChanged -= StylePropertyChanged;
        }

        MelraniaLogicalLayer LogicalLayer
        {
            get
            {
                MelraniaLogicalLayer layer;
                // Returns null once the layer has been collected; every caller checks for null and
                // skips its work.
                if (layerWeakReference.TryGetTarget(out layer))
                    return layer;
                TraceHelper.Assert(false, "Zugriff auf den Layer, der inzwischen gelöscht wurde.");
                return null;
            }
        }

        public void StyleListChanged(object sender, EventArgs e)
        {
            MelraniaLogicalLayer melraniaLayer = LogicalLayer;
            if (melraniaLayer == null)
                return;

            // Replaces the layer's styles of this filter with the editor's current list.
            melraniaLayer.SetStyles(StylesEditor.EditedStyles.Cast<IStyle>(), StyleFilter);
        }

        public void CreateNewStyleRequest(object sender, StylesEditor.CreateNewStyleEventArgs e)
        {
            MelraniaLogicalLayer melraniaLayer = LogicalLayer;
            if (melraniaLayer == null)
                return;

            IStyle style = melraniaLayer.CreateNewStyle(StyleFilter);
            if (style != null)
            {
                // A new style gets the layer as service provider before being handed back through
                // e.CreatedStyle; if the layer creates no style, e.CreatedStyle stays unset.
                style.ServiceProvider = melraniaLayer;
                e.CreatedStyle = style;
            }
        }

        public void StyleDuplicated(object sender, StylesEditor.StyleDuplicatedEventArgs e)
        {
            BaseStyle sourceStyle = e.SourceStyle as BaseStyle;
            BaseStyle course = e.CreatedStyle as BaseStyle;

            if (sourceStyle == null || course == null)
                return;

            // A duplicate that shares its source's Guid is rejected.
            if (sourceStyle.Guid == course.Guid)
                throw new InvalidOperationException("Duplizierter Style hat denselben Guid.");

            MelraniaLogicalLayer layer = LogicalLayer;
            if (layer == null)
                return;

            // A new style of the same filter is created on the layer to obtain a Darstellung ID,
            // which the duplicate then takes over; if no BaseStyle comes back, the duplication
            // fails.
            BaseStyle baseStyle = layer.CreateNewStyle(StyleFilter) as BaseStyle;
            if (baseStyle == null)
                throw new InvalidOperationException();

            course.Darstellung.ID = baseStyle.Darstellung.ID;
        }

        void StyleDeleteRequest(object sender, StylesEditor.DeleteRequestEventArgs e)
        {
            MelraniaLogicalLayer melraniaLayer = LogicalLayer;
            if (melraniaLayer == null)
                return;

            IStyle deleteStyle = e.StyleToDelete;
            if (deleteStyle == null)
                return;

            // The reason text is set whether or not deletion is allowed.
            e.CanDelete = melraniaLayer.CanDeleteStyle(deleteStyle);
            e.ShowReason = BriveVik.Maps.Providers.MELRANIA.Properties.Resources.DarstellungInVerwendung;
        }

        void StylePropertyChanged(object sender, StylesEditor.StylePropertyChangedEventArgs e)
        {
            // ID changes are validated first; an exception here stops the styles from being
            // written back to the layer.
            if (e.PropertyName == nameof(BaseStyle.InternalID) || e.PropertyName == nameof(BaseStyle.InternalID))
                ThrowIfIdExists(sender); //throws exception if id is not valid

            MelraniaLogicalLayer melraniaLayer = LogicalLayer;
            if (melraniaLayer == null)
                return;

            melraniaLayer.SetStyles(StylesEditor.EditedStyles.Cast<IStyle>(), StyleFilter);
        }

        void ThrowIfIdExists(object sender)
        {
            IDarstellung darstellung = (sender as BaseStyle)?.Darstellung;
            if (darstellung == null)
                return;

            ushort id = darstellung.ID;
            // An ID of zero is rejected before any conflict check.
            if (id == 0)
                throw new ArgumentOutOfRangeException(nameof(darstellung.ID), Resources.IDZerovalueNotPermitted);

            Guid guid = (sender as BaseStyle).Guid;

            MelraniaLogicalLayer melraniaLayer = LogicalLayer;
            if (melraniaLayer == null)
                return;

            // A conflict is any other style of this filter, one with a different Guid, whose
            // Darstellung has the same ID; e.g. setting a style to ID 5 while another style holds
            // 5 throws, while the style's own entry is ignored.
            var foundConflicts = melraniaLayer.GetStyles(StyleFilter).OfType<BaseStyle>().Where(_st => _st.Darstellung.ID == id && _st.Guid != guid);

            if (foundConflicts.Any())
                throw new InvalidOperationException(string.Format(Resources.IDAlreadyExists, id));
        }
    }
}
