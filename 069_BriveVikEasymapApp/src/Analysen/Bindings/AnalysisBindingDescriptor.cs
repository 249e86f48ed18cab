/*
 * Abstract base for analysis binding descriptors: it passes source and target names, their
 * property names and the descriptor type unchanged to BindingDescriptor, and each subclass
 * supplies the data binding it describes through GetDataBinding.
 */
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Common.ComponentModel;
using BriveVik.Maps.Analysis.Bindings;
using IDataBindingContainer = BriveVik.Easymap.App.DataBinding.IDataBindingContainer;
using IDataBinding = BriveVik.Easymap.App.DataBinding.IDataBinding;

namespace BriveVik.Easymap.App.Analysen.Bindings
{
    public abstract class AnalysisBindingDescriptor : BindingDescriptor
    {
        public abstract IDataBinding GetDataBinding();

        public AnalysisBindingDescriptor(string fromName, string fromProp, string toName, string toProp, BindingDescriptorType type)
            : base(fromName, fromProp, toName, toProp, type)
        { }
    }
}
