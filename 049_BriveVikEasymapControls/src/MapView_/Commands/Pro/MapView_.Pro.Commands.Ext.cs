/*
 * Static singleton holding the Pro command state. The state starts as Hidden, so the Pro route
 * command stays hidden until something changes the state.
 */
using System.ComponentModel;

namespace BriveVik.Easymap.Controls.MapView_.Commands.Pro {
    public class EMProConfiguration {
        [DefaultValue(EMProCommandStates.Hidden)]
        public EMProCommandStates EMProCommandState {
            get;
            set;
        } = EMProCommandStates.Hidden;

        private EMProConfiguration() { }
      
        public static EMProConfiguration Instance {
            get;
            private set;
        } = new EMProConfiguration();
    }
}
