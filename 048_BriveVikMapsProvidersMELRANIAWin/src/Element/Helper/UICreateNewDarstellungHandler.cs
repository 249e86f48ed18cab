/*
 * Handles the two "create new Darstellung" requests raised by UICreateNewDarstellung. It opens an
 * edit dialog on a text or symbol Darstellung, using the passed Vorlage or a new one. Unless the
 * user cancels, it gives the Darstellung the next ID, stores it in the event's Template, raises a
 * property change on the logical layer and reports the new ID back through the event args.
 * Register and Unregister are reference-counted so several callers can share one subscription to
 * the static events, and calls must be paired.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Resources = BriveVik.Maps.Providers.MELRANIA.Properties.Resources;
using BriveVik.Maps.Providers.MELRANIA.Winforms.UI;
using BriveVik.Maps.Providers.MELRANIA.Element.Helper;
using BriveVik.Maps.Providers.MELRANIA.Styles.MapsLayoutStyles;
using BriveVik.BrinoVik;
using BriveVik.Common.Logging;
using BriveVik.Common.AppHelper;

namespace BriveVik.Maps.Providers.MELRANIA.Winforms.Element.Helper
{
    static class UICreateNewDarstellungHandler
    {
        /// <summary>
        /// Number of outstanding Register calls; the handlers stay attached while it is above zero.
        /// </summary>
        static int _registered = 0;

        // create and (maybe) edit new Darstellung...
        public static void Register()
        {
            // Only the first Register subscribes, so repeated calls never attach the handlers
            // twice and each request is handled once.
            if (_registered == 0)
            {
                UICreateNewDarstellung.CreateNewTextdarstellungRequested += UICreateNewDarstellung_CreateNewTextdarstellungRequested;
                UICreateNewDarstellung.CreateNewSymboldarstellungRequested += UICreateNewDarstellung_CreateNewSymboldarstellungRequested;
            }

            _registered++;
        }

        public static void Unregister()
        {
            _registered--;

            // Detaches only when the last paired caller unregisters; e.g. two Registers then one
            // Unregister leaves the count at 1 and the handlers attached.
            if (_registered == 0)
            {
                UICreateNewDarstellung.CreateNewTextdarstellungRequested -= UICreateNewDarstellung_CreateNewTextdarstellungRequested;
                UICreateNewDarstellung.CreateNewSymboldarstellungRequested -= UICreateNewDarstellung_CreateNewSymboldarstellungRequested;
            }
        }

        static void UICreateNewDarstellung_CreateNewTextdarstellungRequested(object sender, UICreateNewTextdarstellungEventArgs e)
        {
            // Captured before the change so that RaiseComponentPropertyChanged below gets an old
            // value and a new value.
            System.Collections.Generic.List<BriveVik.BrinoVik.MTextdarstellung> oldTextDarstellungen = e.LogicalLayer.Textdarstellungen;
            FormEditNewMelraniaDarstellung form = new FormEditNewMelraniaDarstellung();
            form.ServiceProvider = e.ServiceProvider;
            form.Geographie = e.LogicalLayer.Geographie;

            MTextdarstellung dar = e.Vorlage;
            if (dar == null)
                dar = new MTextdarstellung();
            // The legend text is overwritten even when a Vorlage was passed in.
            dar.Legendentext = Resources.BenutzerdefinierteDarstellung;
            form.Style = new TextualStyle(dar);

            DialogResult result = form.ShowDialog(ApplicationMainWnd.MainWnd);
            // Disposed as soon as the modal dialog returns; only its DialogResult is used
            // afterwards.
            form.Dispose();
            // On Cancel nothing is stored, and e.Cancel tells the raiser that no Darstellung was
            // created.
            if (result == DialogResult.Cancel)
            {
                e.Cancel = true;
                return;
            }

            // The ID is one above the highest in the template, e.g. a highest ID of 7 gives 8; it
            // is assigned only after the dialog, so a cancelled dialog uses up no ID.
            dar.ID = (ushort)(e.Template.GetMaxTextdarstellungID() + 1);
            e.Template.SetTextdarstellung(dar);

            // Notifies listeners with the list captured before SetTextdarstellung and the one read
            // after it.
            e.LogicalLayer.RaiseComponentPropertyChanged("Textdarstellungen", oldTextDarstellungen, e.LogicalLayer.Textdarstellungen);

            e.CreatedDarstellung = dar.ID;

            // Sanity check that the success path never leaves the request cancelled.
            TraceHelper.Assert(!e.Cancel);
        }

        static void UICreateNewDarstellung_CreateNewSymboldarstellungRequested(object sender, UICreateNewSymboldarstellungEventArgs e)
        {
            System.Collections.Generic.List<BriveVik.BrinoVik.MSymboldarstellung> oldSymbolDarstellungen = e.LogicalLayer.Symboldarstellungen;
            FormEditNewMelraniaDarstellung form = new FormEditNewMelraniaDarstellung();
            form.ServiceProvider = e.ServiceProvider;
            form.Geographie = e.LogicalLayer.Geographie;
            MSymboldarstellung dar = e.Vorlage;
            if (dar == null)
                dar = new MSymboldarstellung();

            dar.Legendentext = Resources.BenutzerdefinierteDarstellung;
            form.Style = new PunctiformStyle(dar);

            DialogResult result = form.ShowDialog(ApplicationMainWnd.MainWnd);
            form.Dispose();
            if (result == DialogResult.Cancel)
            {
                e.Cancel = true;
                return;
            }

            // Same ID scheme as for text Darstellungen, but counted over the symbol Darstellung
            // IDs.
            dar.ID = (ushort)(e.Template.GetMaxSymboldarstellungID() + 1);
            e.Template.SetSymboldarstellung(dar);

            e.LogicalLayer.RaiseComponentPropertyChanged("Symboldarstellungen", oldSymbolDarstellungen, e.LogicalLayer.Symboldarstellungen);

            e.CreatedDarstellung = dar.ID;

            TraceHelper.Assert(!e.Cancel);
        }
    }
}
