using System;
using System.Collections.Generic;

using BriveVik.Common.ComponentModel;

namespace BriveVik.Common.Hierarchy
{
    /// <summary>
    /// Object navigator over the components of one container (for example the root of a map
    /// view): named and typed lookups search the container and its children.
    /// </summary>
    public class LTComponentObjectNavigator : IObjectNavigator
    {
        private readonly ILTContainer m_container;

        public LTComponentObjectNavigator(ILTContainer container)
        {
            if (container == null) throw new ArgumentNullException(nameof(container));
            m_container = container;
        }

        public ILTComponent FindNamedObject(string name)
        {
            return LTComponentHelper.FindComponentByName(m_container, name);
        }

        public List<ILTComponent> FindTypedObject(Type t, bool bListDeleted)
        {
            return LTComponentHelper.FindByType(m_container, t, bListDeleted);
        }
    }
}
