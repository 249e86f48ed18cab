/*
 * Defines two marker attributes and a command that reprojects a geographic area into another
 * spatial reference. The command collects the area's projectable layers, descending one level into
 * compound layers. It keeps only those predefined spatial references that every geographic layer
 * among them can project to, and caches that list. Updating sets visibility and enablement.
 * Executing reprojects either to a preset destination or to a reference the user picks from the
 * cached list.
 */
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Winforms;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Properties;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Projection;
using BriveVik.WindowlessComponents.Special.UI;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Raster;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;


namespace BriveVik.WindowlessComponents.Special.Predefined;

/// <summary>
/// Marker attribute without members; any meaning comes from code that checks for its presence.
/// </summary>
public class Ordereable : Attribute
{
    public Ordereable()
    {
    }
}
public class DisallowUIChangeCaption : Attribute
{
    public DisallowUIChangeCaption()
    {

    }
}
public class CmdProjectGeo : Command
{
    #region Data

    protected GeographicArea m_ga = null;
    private List<SpatialReference> m_supportedProjections = new List<SpatialReference>();

    #endregion Data

    #region Construction/Destruction/Create

    public CmdProjectGeo(string name, string text, GeographicArea ga)
        : base(text)
    {
        this.m_ga = ga;
    }
    #endregion Construction/Destruction/Create

    #region Properties

    public GeographicArea GeographicArea
    {
        get
        {
            return m_ga;
        }
    }

    /// <summary>
    /// Returns false when the area has no projection settings. The list is computed lazily only
    /// while empty, so an empty result is recalculated on every call.
    /// </summary>
    public bool IsAllowed()
    {
        if (m_ga.ProjectionSettings == null) 
            return false;

        if (m_supportedProjections.Count == 0)
        {
            CalcSupportedProjections();
        }

        return Destination != null || m_supportedProjections.Count > 0;
    }
    #endregion Properties

    #region Methods
    /// <summary>
    /// A layer that does not support projecting rules out every target; otherwise the helper
    /// decides from the layer's own settings and parent placement.
    /// </summary>
    private static bool CanProjectTo(GeographicLayer gl, SpatialReference srNew)
    {
        if (!gl.SupportsProjecting)
            return false;

        return GeoProjectionSupportHelper.CanProjectTo(gl.LogicalLayer.ProjectionSettings, srNew, gl.LogicalLayer.ParentPlacement);
    }

    /// <summary>
    /// Lazily yields each predefined reference that all geographic layers in the sequence accept.
    /// Example: with two geographic layers, a reference is yielded only if both CanProjectTo calls
    /// return true. Raster and other components never narrow the result this way.
    /// </summary>
    public IEnumerable<SpatialReference> GetAvailableSpatialReferences(IEnumerable<WindowlessComponent> components)
    {
        foreach (var sr in SpatialReference.PredefinedSpatialReferences)
        {
            var ok = true;
            foreach (var component in components)
            {
                // One component reporting no projection support ends the whole sequence. Because
                // this check runs while testing the first reference, nothing is yielded for a
                // stable component list.
                if (component is IGeoProjectionSupport isp && !isp.SupportsProjecting)
                {
                    yield break;
                }
                if (component is GeographicLayer gl)
                {
                    ok &= CanProjectTo(gl, sr);
                }
            }
            if (ok)
            {
                yield return sr;
            }
        }

    }
    /// <summary>
    /// Deleted children are skipped only at the top level. Inside compound layers only direct
    /// children that are geographic layers are yielded.
    /// </summary>
    private IEnumerable<WindowlessComponent> PossibleProjectableLayers
    {
        get
        {
            foreach (var x in m_ga.Childs)
            {
                if (x.IsNullOrDeleted())
                    continue;
                if (x is GeographicLayer
                    || x is RasterLayer
                    || x is IGeoProjectionSupport)
                    yield return x;
                else if (x is CompoundLayer cl)
                {
                    foreach (var xi in cl.Childs)
                    {
                        if (xi is GeographicLayer innerLayer)
                            yield return innerLayer;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Replaces the cached list with a fresh result under a wait cursor and reports whether at
    /// least one reference was found.
    /// </summary>
    protected bool CalcSupportedProjections()
    {
        using (new WaitCursor())
        {
            m_supportedProjections.Clear();
            m_supportedProjections = GetAvailableSpatialReferences(PossibleProjectableLayers).ToList();
            return m_supportedProjections.Count > 0;
        }
    }
    public SpatialReference Destination { get; set; }

    protected override void OnUpdate(CommandUpdateArgs updateArgs)
    {
        // The command stays visible with a preset destination even when the global reprojection
        // switch is off.
        Visible = (Destination != null || Maps.Providers.AssemblyGlobalProperties.AllowReprojectLayers);
        Enabled = Visible && IsAllowed();
    }
    protected override void OnExecute(CommandExecuteArgs executeArgs)
    {
        if (Destination != null)
        {
            Reproject(Destination);
        }
        else
        {
            // Recomputed here rather than relying on the cache, so the dialog reflects the current
            // layers.
            if (!CalcSupportedProjections() || m_supportedProjections.Count < 1)
            {
                // Without UI the failure surfaces as an exception instead of a message box.
                if (!executeArgs.AllowUI)
                {
                    throw new NotSupportedException(Properties.Resources.KeineGemeinsameProjektionGefunden);
                }
                MessageBox.Show(executeArgs.GetParentWindow(), Properties.Resources.KeineGemeinsameProjektionGefunden);
                return;
            }
            using DlgSelectProjection dlg = new(m_supportedProjections, m_ga.ProjectionSettings);
            if (dlg.ShowDialog() == DialogResult.Cancel) return;
            Reproject(dlg.Selected);
        }
    }

    /// <summary>
    /// Requires the area to have projection settings. The area's reprojection result is cast to a
    /// spatial reference.
    /// </summary>
    public virtual SpatialReference Reproject(SpatialReference projectionSettings)
    {
        if (m_ga.ProjectionSettings == null)
        {
            throw new InvalidOperationException(Properties.Resources.ErrKannNichtUmprojizieren);
        }
        return (SpatialReference)m_ga.Reproject(projectionSettings);
    }
    #endregion Methods

}
