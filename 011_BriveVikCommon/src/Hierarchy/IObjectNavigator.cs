/*
 * Finds one ILTComponent by name or a list by Type. The bListDeleted argument governs whether
 * deleted entries are listed.
 */
using System;
using System.Collections.Generic;

using BriveVik.Common.ComponentModel;

namespace BriveVik.Common.Hierarchy
{
    public interface IObjectNavigator
    {
        ILTComponent FindNamedObject(string name);
        List<ILTComponent> FindTypedObject(Type t, bool bListDeleted);
    }
}
