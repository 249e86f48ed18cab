/*
 * Turns analysis binding descriptors into live bindings for a document, and defines the hidden
 * binding between an area-text analysis and its layer. CreateBindingForBindingDescriptor tests the
 * descriptor's runtime type in order. Anything it does not handle goes to
 * CreateGenericBindingForBindingDescriptor, which chooses only by bdType. The hidden binding looks
 * up both ends by name on Bind and clears both links on UnBind or Dispose.
 */
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Analysis.Bindings;
using BriveVik.Maps.Analysis.Mapbased;
using System;
using System.Windows;
using System.Windows.Forms;
using System.Xml;
using XmlDocument = System.Xml.XmlDocument;
using BriveVik.Data.Common.Winforms;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Special;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.Maps.Analysis;
using BriveVik.Easymap.App.DataBinding.GenericBinding;
using BriveVik.WindowlessComponents.Special;
using BriveVik.Common;
using BriveVik.Easymap.App.DataManager;
using BindingDescriptorType = BriveVik.Maps.Analysis.Bindings.BindingDescriptorType;

namespace BriveVik.Easymap.App.Analysen.Bindings
{
    public static class EMBindingDescriptorConverter {

        public static IDataBinding CreateBindingForBindingDescriptor(Doc.EMDocument doc, BindingDescriptor bindingDescriptor) {

            if (bindingDescriptor is AnalysisBindingDescriptor) {
                var abd = (AnalysisBindingDescriptor)bindingDescriptor;
                var b = abd.GetDataBinding();

                b.Document = doc;
                return b;
            }

            // WeakBinding gives the weak variant and any other bdType gives the ordinary one. Both
            // take ToName before FromName, while the layer bindings below take FromName first.
            if (bindingDescriptor is AnalysisDataSourceBindingDescriptor) {
                if (bindingDescriptor.bdType == BindingDescriptorType.WeakBinding)
                    return new AnalysisDataSourceWeakBinding(doc, bindingDescriptor.ToName, bindingDescriptor.FromName);
                 else
                    return new AnalysisDataSourceBinding(doc, bindingDescriptor.ToName, bindingDescriptor.FromName);
            }

            if (bindingDescriptor is AnalysisLayerBindingDescriptor) {
                return new AnalysisLayerBinding(doc, bindingDescriptor.FromName, bindingDescriptor.ToName);
            }

            // Only DependentBinding and ForceFrom are handled here; a WeakBinding base-layer
            // descriptor skips both branches and falls back to a NodeGenericIndependentBinding.
            if (bindingDescriptor is AnalysisBaseLayerBindingDescriptor) {
                if (bindingDescriptor.bdType == BindingDescriptorType.DependentBinding)
                    return new DependendAnalysisBaseLayerBinding(doc, bindingDescriptor.FromName, bindingDescriptor.ToName);
                else if (bindingDescriptor.bdType == BindingDescriptorType.ForceFrom)
                    return new AnalysisBaseLayerBinding(doc, bindingDescriptor.FromName, bindingDescriptor.ToName);

            }

            return CreateGenericBindingForBindingDescriptor(doc, bindingDescriptor);
        }

        /// <summary>
        /// ForceFrom, DependentBinding and WeakBinding each map to one generic binding over the
        /// From and To name/property pairs, with Document set to doc.
        /// </summary>
        public static NodeGenericBinding CreateGenericBindingForBindingDescriptor(Doc.EMDocument doc, BindingDescriptor bindingDescriptor) {
            if (bindingDescriptor.bdType == BindingDescriptorType.ForceFrom)
                return new NodeGenericForceFromBinding(bindingDescriptor.FromName, bindingDescriptor.FromProp, bindingDescriptor.ToName, bindingDescriptor.ToProp) { Document = doc };
            if (bindingDescriptor.bdType == BindingDescriptorType.DependentBinding)
                return new NodeGenericDependentBinding(bindingDescriptor.FromName, bindingDescriptor.FromProp, bindingDescriptor.ToName, bindingDescriptor.ToProp) { Document = doc };
            if (bindingDescriptor.bdType == BindingDescriptorType.WeakBinding)
                return new NodeGenericIndependentBinding(bindingDescriptor.FromName, bindingDescriptor.FromProp, bindingDescriptor.ToName, bindingDescriptor.ToProp) { Document = doc };


            // Any other bdType throws.
            throw new InvalidOperationException("100620131045");
        }
    }


    /// <summary>
    /// Both ends are marked forceDeletion, not normal.
    /// </summary>
    [BoundProperty("BindFrom", BindingType.forceDeletion)]
    [BoundProperty("BindTo", BindingType.forceDeletion)]
    class HiddenAreatextAnalysisBinding : BaseDataBinder {

        EMGeographicAreatextLayer _Layer;
        AreatextAnalysis _Analysis;

        public HiddenAreatextAnalysisBinding() : base() {
            
        }

        /// <summary>
        /// The casts throw if a name resolves to a component of another type. A missing name leaves
        /// null and raises ObjectBindingException, with the layer checked first; any field already
        /// assigned stays set.
        /// </summary>
        public override void Bind() {
            _Analysis = (AreatextAnalysis)(LTComponentHelper.FindComponentByName(Document.AnalysisManager, this.BindFrom));
            _Layer = (EMGeographicAreatextLayer)(LTComponentHelper.FindComponentByName(Document.NodeManager, this.BindTo));

            if (_Layer == null) throw new ObjectBindingException(this.BindTo, "Layer");
            if (_Analysis == null) throw new ObjectBindingException(this.BindFrom, "Analysis");

            _Analysis.Layer = _Layer;
            _Layer.AreatextAnalysis = _Analysis;

        }

        /// <summary>
        /// The null checks let this run twice, or after a Bind that threw.
        /// </summary>
        public override void UnBind() {
            if (_Analysis != null) {
                _Analysis.Layer = null;
                _Analysis = null;
            }
            if (_Layer != null) {
                _Layer.AreatextAnalysis = null;
                _Layer = null;
            }
        }

        /// <summary>
        /// Unbinds first, so neither side keeps a reference to the other after disposal.
        /// </summary>
        public override void Dispose() {
            this.UnBind();
            base.Dispose();
        }
    }
}
