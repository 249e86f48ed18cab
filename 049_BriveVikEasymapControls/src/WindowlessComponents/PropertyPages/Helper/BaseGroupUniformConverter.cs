/*
 * Fills a drop-down with the non-blank group names used anywhere in the tree of the component
 * being edited. Subclasses choose which IVisibilityGroup name to read. GetStandardValues resolves
 * the edited component from the grid context, walks the tree from its Root collecting names into a
 * set, and caches the list together with that component and its own group name. The list is not
 * exclusive, so users can still type a new name.
 */
using System.Collections.Generic;
using System.Linq;

using BriveVik.Common.PropertyGrid;
using BriveVik.WindowlessComponents;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.Helper;

public abstract class BaseGroupUniformConverter : System.ComponentModel.StringConverter
{
    /// <summary>
    /// Cache filled by GetStandardValues. It is reused while the request's component and that
    /// component's group name still equal m_wc and m_lastGroupValue.
    /// </summary>
    private System.ComponentModel.TypeConverter.StandardValuesCollection m_svc;
    private WindowlessComponent m_wc;
    private string m_lastGroupValue;

    public override bool GetStandardValuesSupported(System.ComponentModel.ITypeDescriptorContext context)
    {
        // Builds or reuses the list and reports support only when it has at least one name. For
        // example, a tree with no named groups gives Count 0 and therefore false.
        return this.GetStandardValues(context).Count > 0;
    }// public override bool GetStandardValuesSupported(System.ComponentModel.ITypeDescriptorContext context)

    protected abstract string GetGroupValue(Interfaces.IVisibilityGroup vg);

    private string GetGroupValue(IWindowlessComponent wc)
    {
        // Components that are not visibility groups give null, and CollectGroup then skips them.
        if (wc is not Interfaces.IVisibilityGroup vg)
        {
            return null;
        }

        string value = this.GetGroupValue(vg);
        return value;
    }// GetGroupValue(wc)

    /// <summary>
    /// Callback for RecursiveCall. infos is the HashSet from GetUsedGroups, so duplicate names
    /// collapse into one; both paths return true.
    /// </summary>
    private bool CollectGroup(IWindowlessComponent wc, object infos)
    {
        string value = this.GetGroupValue(wc);

        // Null, empty and whitespace-only names are left out of the suggestions.
        if (string.IsNullOrWhiteSpace(value))
        {
            return true;
        }

        ((ISet<string>)infos).Add(value);
        return true;
    }// private bool CollectGroup(BriveVik.WindowlessComponents.IWindowlessComponent wc, object infos)

    private IEnumerable<string> GetUsedGroups(WindowlessComponent wc)
    {
        HashSet<string> ret = new();
        // Starts from Root, so groups anywhere in the tree are found, not only those below the
        // edited component.
        wc.Root.RecursiveCall(CollectGroup, ret);
        return ret;
    }// private System.Collections.Generic.IEnumerable<string> GetUsedGroups(WindowlessComponent wc)

    /// <summary>
    /// Unwraps what the grid passes as Instance: a component, a surrogate, or a MergedObjects or
    /// other object sequence when several objects are selected. For sequences, the first element
    /// that resolves, checked recursively, wins.
    /// </summary>
    private WindowlessComponent GetWindowlessComponent(object obj)
    {
        if (obj == null)
        {
            return null;
        }

        if (obj is WindowlessComponent result)
        {
            return result;
        }

        if (obj is IWindowlessComponentSurrogate surrogate)
        {
            return surrogate.GetWindowlessComponent();
        }

        if (obj is MergedObjects mergedObjs)
        {
            // Replaces obj with the merged selection so that the sequence check below walks
            // through it.
            obj = mergedObjs.Objects;
        }

        if (obj is IEnumerable<object> enumObjs)
        {
            foreach (object eo in enumObjs)
            {
                WindowlessComponent wc = this.GetWindowlessComponent(eo);
                if (wc != null)
                {
                    return wc;
                }
            }
        }

        return null;
    }// private BriveVik.WindowlessComponents.WindowlessComponent GetWindowlessComponent(object obj)

    public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(System.ComponentModel.ITypeDescriptorContext context)
    {
        WindowlessComponent wc = this.GetWindowlessComponent(context?.Instance);

        if (wc == null)
        {
            return new(new string[0]);
        }

        // A cache hit needs the same component and an unchanged group name on it. For example,
        // renaming this component's group from A to B rebuilds the list so that B appears.
        if (wc == m_wc && this.GetGroupValue(wc) == m_lastGroupValue)
        {
            return m_svc;
        }

        m_svc = new(
            this.GetUsedGroups(wc).ToArray());
        m_wc = wc;
        // Stored after the list is built, so the next call can compare against it.
        m_lastGroupValue = this.GetGroupValue(m_wc);
        return m_svc;
    }// public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(System.ComponentModel.ITypeDescriptorContext context)

    public override bool GetStandardValuesExclusive(System.ComponentModel.ITypeDescriptorContext context)
    {
        // Returning false lets users type a group name that is not yet in the list.
        return false;
    }// public override bool GetStandardValuesExclusive(System.ComponentModel.ITypeDescriptorContext context)

}// public abstract class BaseGroupUniformConverter : System.ComponentModel.StringConverter
