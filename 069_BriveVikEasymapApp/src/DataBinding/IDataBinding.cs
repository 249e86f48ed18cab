/*
 * Contracts for document bindings. A binding names its two ends through BindFrom and BindTo,
 * connects them in Bind, releases them in UnBind, and can compare itself with another binding.
 * IContentComponentBinding adds queries about component and master relations.
 */
using System;
using System.Xml.Serialization;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.Doc;

namespace BriveVik.Easymap.App.DataBinding {

    public interface IDataBinding : ILTComponent, IXmlSerializable, IDisposable {

        EMDocument Document { get; set; }

        string BindFrom { get; set; }

        string BindTo { get; set; }

        void Bind();
        void UnBind();

        bool IsEqualTo(IDataBinding b);
    }

    public interface IContentComponentBinding : IDataBinding {

        bool IsComponentOf(ILTComponent obj);
        bool IsMasterOf(ILTComponent obj);

        bool BoundToContentComponent { get; set; }
    }
}
