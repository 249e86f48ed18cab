using System;
using System.Linq;

using BriveVik.Common.Logging;
using BriveVik.Common.ComponentModel;

namespace BriveVik.Maps.Analysis.Bindings;

public enum BindingDescriptorType {
    Owns,
    Uses,
    Weak,

    // Names the app's binding factory uses for the kinds above: a user is deleted with what it
    // uses (ForceFrom), an owner and what it owns are deleted together (DependentBinding), a weak
    // binding is independent.
    ForceFrom = Uses,
    DependentBinding = Owns,
    WeakBinding = Weak,
    // The aggregation's descriptors use it where the analysis descriptors use Uses (data source).
    Static = Uses
}

/// <summary>
/// Describes a link between two components by their names and property names.
/// </summary>
public class BindingDescriptor {
    public string FromName;
    public string FromProp;
    public string ToName;
    public string ToProp;

    public BindingDescriptorType bdType;

    public BindingDescriptor(string fromName, string fromprop, string toName, string toprop, BindingDescriptorType bdType) {
        FromName = fromName;
        FromProp = fromprop;
        ToName = toName;
        ToProp = toprop;
        this.bdType = bdType;
    }

    public BindingDescriptor(string fromName, string fromprop, string toName, BindingDescriptorType bdType)
        : this(fromName, fromprop, toName, null, bdType) { }

    /// <summary>
    /// A null component gives a null name instead of throwing.
    /// </summary>
    public BindingDescriptor(ILTComponent from, string fromprop, ILTComponent to, string toprop, BindingDescriptorType bdType) {
        FromName = from == null ? null : from.Name;
        FromProp = fromprop;
        ToName = to == null ? null : to.Name;
        ToProp = toprop;
        this.bdType = bdType;
    }

    public BindingDescriptor(ILTComponent from, string fromprop, ILTComponent to, BindingDescriptorType bdType)
        : this(from, fromprop, to, null, bdType) { }

    /// <summary>
    /// Compares names and properties only. bdType is ignored, so descriptors that differ only in
    /// kind are equal.
    /// </summary>
    public override bool Equals(object obj) {
        if (obj is BindingDescriptor bd) {
            return bd.FromName == FromName &&
                   bd.ToName == ToName &&
                   bd.FromProp == FromProp &&
                   bd.ToProp == ToProp;
        }

        // Any object that is not a BindingDescriptor is never equal.
        return base.Equals(obj);
    }

    public override int GetHashCode() {
        return (FromName, ToName, FromProp, ToProp).GetHashCode();
    }
}
