/*
 * Designer verb that passes its text and click handler to DesignerVerb and holds a settable
 * PhysicalMapCreator reference.
 */
using System.ComponentModel.Design;

namespace BriveVik.Maps.Providers.MELRANIA.Physical.Creation
{
    class UseIncompatibleSrcSettings : DesignerVerb
    {
        public UseIncompatibleSrcSettings(string text, System.EventHandler handler)
            : base(text, handler)
        { }

        public MelraniaBasedPhysicalMapCreator PhysicalMapCreator { get; set; }
    }
}
