/*
 * Carries the removed StructuralKopplungDefinition, set once at construction and read-only to
 * handlers.
 */
namespace BriveVik.Easymap.Controls.Kopplung
{
    public class ItemRemovedEventArgs
    {

        public ItemRemovedEventArgs(StructuralKopplungDefinition removedItem)
        {
            RemovedItem = removedItem;
        }

        public StructuralKopplungDefinition RemovedItem { get; private set; }

    }
}
