/*
 * Lists the drawable child elements of a container object.
 */
using System.Collections.Generic;

namespace BriveVik.Common.Interfaces.ControlBehaviour {
    public interface IParent {
        IEnumerable< IDraweable > Childs();
    }
}
