/*
 * Raises an IMaskable's MaskChanged event with the current and previous masks; the shorter
 * overload takes the current mask from the maskable itself. A null maskable throws, and when there
 * are no subscribers nothing is raised.
 */
using System;
using BriveVik.Common.EventsHandling;

namespace BriveVik.Maps.Providers.Masks
{
    public static class MaskChangedEventOps
    {
        public static void Fire(IMaskable m, IMask oldMask)
        {
            if (m == null)
                throw new ArgumentNullException("m");


            Fire(m, m.Mask, oldMask);
        }

        public static void Fire(IMaskable m, IMask currentMask, IMask oldMask)
        {
            if (m == null)
                throw new ArgumentNullException("m");


            if (m.MaskChanged == null)
                return;

            m.MaskChanged.Fire(m, new MaskChangedEventArgs(currentMask, oldMask));
        }
    }
}
