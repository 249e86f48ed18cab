/*
 * Wraps a Crownwood Zone for IDockingZone. State reads and writes the zone directly, Windows wraps
 * each window, and AddWindow unwraps a window wrapper into the zone's list. Equality follows the
 * wrapped zone.
 */
using System;
using System.Collections.Generic;

namespace BriveVik.Easymap.Controls.Docking {
    public class CrownwoodDockingZone : IDockingZone {
        Crownwood.DotNetMagic.Docking.Zone m_zone;
        public CrownwoodDockingZone(Crownwood.DotNetMagic.Docking.Zone zone) {
            if (zone == null) {
                throw new ArgumentNullException();
            }
            m_zone = zone;
        }

        public Crownwood.DotNetMagic.Docking.Zone ZoneObject { get { return m_zone; } }
        /// <summary>
        /// The zone is itself the Windows Forms control, so ZoneObject and Control return the same
        /// object.
        /// </summary>
        public System.Windows.Forms.Control Control { get { return m_zone; } }
        public static implicit operator CrownwoodDockingZone(Crownwood.DotNetMagic.Docking.Zone zone) {
            if (zone != null) {
                return new CrownwoodDockingZone(zone);
            }
            return null;
        }

        public Crownwood.DotNetMagic.Docking.State State {
            get {
                return m_zone.State;
            }
            set {
                m_zone.State = value;
            }
        }

        public IEnumerable<IDockingContentWindow> Windows {
            get {
                // The foreach casts every item of the zone's Windows to WindowContent, so any
                // other window type there throws InvalidCastException.
                foreach (Crownwood.DotNetMagic.Docking.WindowContent w in m_zone.Windows) {
                    yield return (CrownwoodDockingWindow)w;
                }
            }
        }

        /// <summary>
        /// Only CrownwoodDockingWindow wrappers are accepted; null or other implementations raise
        /// ArgumentException.
        /// </summary>
        public void AddWindow(IDockingContentWindow w) {
            var window = w as CrownwoodDockingWindow;
            if (window == null) {
                throw new ArgumentException();
            }
            m_zone.Windows.Add(window.WindowObject);
        }

        public override bool Equals(object obj) {
            var zone = obj as CrownwoodDockingZone;
            if (zone == null) {
                return false;
            }
            return ZoneObject.Equals(zone.ZoneObject);
        }
        public override int GetHashCode() {
            return ZoneObject.GetHashCode();
        }
    }
}
