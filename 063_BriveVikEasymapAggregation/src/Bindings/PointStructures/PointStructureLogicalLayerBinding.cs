/*
 * Links a geographic layer whose logical layer is a PointStructureLogicalLayer to a point
 * structure, and stores both only by name. The constructor takes the names from an existing link.
 * Bind later finds both objects in Document by those names and writes the point structure into the
 * layer's logical layer, so both names must still resolve when Bind runs.
 */
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.Maps.Aggregation.Layer.PointStructures;
using System;

namespace BriveVik.Easymap.Aggregation.Bindings.PointStructures;

/// <summary>
/// PointStructureLogicalLayerBinding bindet eine geographische Ebene an eine Punktstruktur.
/// </summary>
[BoundProperty("BindFrom", BindingType.Layer)]
[BoundProperty("BindTo", BindingType.LTDocument)]
public class PointStructureLogicalLayerBinding : BaseDataBinder
{
    /// <summary>
    /// These must match the property names given in the BoundProperty attributes on the class.
    /// </summary>
    private const string PROP_LAYER = "BindFrom";
    private const string PROP_STRUKTUR = "BindTo";

    /// <summary>
    /// Default-Konstruktor
    /// </summary>
    public PointStructureLogicalLayerBinding() { }

    /// <summary>
    /// Konstruktor mit Übergabe der zu bindenden Elemente.
    /// </summary>
    public PointStructureLogicalLayerBinding(BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer gl)
        : this()
    {
        // Only a layer already backed by a point-structure logical layer is accepted; any other
        // layer throws ArgumentException.
        var logicalLayer = gl.LogicalLayer as PointStructureLogicalLayer;
        if (logicalLayer == null)
        {
            throw new ArgumentException();
        }

        var punktstruktur = logicalLayer.PointStructure as BriveVik.Common.ComponentModel.ILTComponent;

        // Throws when the point structure is not a named component or its name is null, because
        // Bind could not find it again by name.
        BindTo = punktstruktur?.Name ?? throw new ArgumentException();
        BindFrom = gl.Name;
    }

    #region BaseDataBinding

    /// <summary>
    /// Implementation des Bindens.
    /// </summary>
    public override void Bind()
    {
        // Either name may fail to resolve; each failure throws an ObjectBindingException that
        // carries the missing name.
        var geographicLayer =
            Document.FindNamedObject(this.BindFrom) as BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer;
        var punktstruktur = Document.FindNamedObject(this.BindTo) as BriveVik.Maps.Aggregation.Physical.PointStructures.PointStructure;

        if (geographicLayer == null)
        {
            throw new ObjectBindingException(this.BindFrom, "PointStructureLogicalLayerBinding: Layer");
        }

        if (punktstruktur == null)
        {
            throw new ObjectBindingException(this.BindTo, "PointStructureLogicalLayerBinding: Punktstruktur");
        }

        // A layer that resolves by name but has a different kind of logical layer stops the
        // binding with a plain Exception.
        if (geographicLayer.LogicalLayer is not PointStructureLogicalLayer gl) 
            throw new Exception("69524567898");
        gl.PointStructure = punktstruktur;
    }

    /// <summary>
    /// Implementation des Entbindens
    /// </summary>
    public override void UnBind()
    {
    }

    #endregion


}
