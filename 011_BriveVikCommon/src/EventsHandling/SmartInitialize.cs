/*
 * Begin/end section that calls BeginInit and EndInit on an ISupportInitialize target. A null
 * target makes both steps do nothing.
 */
using System.ComponentModel;

namespace BriveVik.Common.EventsHandling
{
    public class SmartInitialize : SmartBeginEndSection
    {
        #region Constructors

        public SmartInitialize(ISupportInitialize supportInitialize)
            : base(
                   () => { if (supportInitialize != null) supportInitialize.BeginInit(); },
                   () => { if (supportInitialize != null) supportInitialize.EndInit(); }
                   )
        { }

        #endregion
    }
}
