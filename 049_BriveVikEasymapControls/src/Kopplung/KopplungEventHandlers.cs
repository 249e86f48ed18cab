/*
 * Handler signatures for events about automatic column choice, available structures and removed
 * items.
 */
namespace BriveVik.Easymap.Controls.Kopplung
{
    public delegate void AutoChooseColumnHandler(object sender, AutoChooseColumnEventArgs e);

    public delegate void AvailableStructuresEventHandler(object sender, AvailableStructuresEventArgs e);

    public delegate void ItemRemovedEventHandler(object sender, ItemRemovedEventArgs e);
}
