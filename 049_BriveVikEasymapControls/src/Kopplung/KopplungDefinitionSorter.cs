/*
 * Orders coupling definitions for display by four keys in turn: definition type, state, match
 * quality and layer position. A later key is used only when every earlier one ties. It is reached
 * through the single Instance, since the constructor is private.
 */
using System.Collections.Generic;
using BriveVik.Common.Logging;

namespace BriveVik.Easymap.Controls.Kopplung
{
    class KopplungDefinitionSorter : IComparer<IStructuralKopplungDefinition>
    {
        private KopplungDefinitionSorter()
        {
        }

        public static KopplungDefinitionSorter Instance { get; private set; } = new KopplungDefinitionSorter();

        /// <summary>
        /// CompareTo - First we are sorting by priority
        /// </summary>
        public int Compare(IStructuralKopplungDefinition x, IStructuralKopplungDefinition y)
        {
            int i;
            i = GetPriorityByType(x).CompareTo(GetPriorityByType(y));
            if (i != 0) return i;

            i = GetPriorityByState(x).CompareTo(GetPriorityByState(y));
            if (i != 0) return i;

            i = GetPriorityByMatchQuality(x).CompareTo(GetPriorityByMatchQuality(y));
            if (i != 0) return i;

            i = GetPriorityByLayerPos(x).CompareTo(GetPriorityByLayerPos(y));
            if (i != 0) return i;

            // Full ties return 0; LINQ OrderBy is stable, so tied definitions keep their order
            // from Kopplungen.
            return 0;
        }

        // Adressen zuerst
        private static int GetPriorityByType(IStructuralKopplungDefinition a)
        {
            // Checked in this order, so the first matching type decides the priority.
            if (a is StructuralAdressDefinition)
            {
                return 10;
            }
            if (a is StructuralLatLonDefinition)
            {
                return 20;
            }
            if (a is StructuralKopplungDefinition)
            {
                return 30;
            }
            // A definition of none of these types triggers the assertion and sorts last.
            TraceHelper.Assert(false);
            return 40;
        }

        // gekoppelte zuerst
        private static int GetPriorityByState(IStructuralKopplungDefinition a)
        {
            if (a.State == ItemStates.Valid) return 10;
            return 20;
        }

        // gute Matchqualität zuerst. abnehmend!
        private static int GetPriorityByMatchQuality(IStructuralKopplungDefinition a)
        {
            // Subtracting from int.MaxValue reverses the order of the enum's integer values.
            // Example: qualities with values 3 and 1 give keys MaxValue-3 and MaxValue-1, so the 3
            // comes first.
            return int.MaxValue - (int)a.GetMatchQuality();
        }

        private static int GetPriorityByLayerPos(IStructuralKopplungDefinition a)
        {
            if (a is IMapKopplungDefinition mapKopp)
            {
                // Position of the layer among its parent's children; a definition without a layer
                // gets -1 and sorts ahead of index 0.
                var pos = mapKopp.Layer?.Parent.Childs.IndexOf(mapKopp.Layer)??-1;
                return pos;
            }
            // Definitions that are not map-bound all get 0 and tie on this key.
            return 0;
        }
    }
}
