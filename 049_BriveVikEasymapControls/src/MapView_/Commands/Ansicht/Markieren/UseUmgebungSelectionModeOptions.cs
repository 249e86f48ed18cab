/*
 * Declares three option values for a selection mode, with no behaviour of its own.
 */
namespace BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.Markieren
{
    public enum UseUmgebungSelectionModeOptions
    {
        No,
        Yes,
        YesButDisableIsoline
    }
}
