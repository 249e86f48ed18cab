using System;

namespace BriveVik.Maps.Providers.SpecialSupports {
    /// <summary>
    /// Event data for one service request: the requested type is fixed when the object is built,
    /// and a handler can answer by setting Service.
    /// </summary>
    public class ServiceRequestedEventArgs : EventArgs {

        #region Constructors

        public ServiceRequestedEventArgs(Type requestedService) {
            RequestedService = requestedService;
        }

        #endregion Constructors

        #region Properties

        public Type RequestedService {
            get;
            // Only code in the same assembly can change the requested type after construction.
            internal set;
        }

        /// <summary>
        /// Stays null until a handler assigns it.
        /// </summary>
        public object Service {
            get;
            set;
        }

        #endregion Properties
    }
}
