/*
 * Base class for district naming algorithms. Init binds an instance to an aggregation structure
 * and a naming source; StartGetNames prepares it, and GetNameFor is then called per district key.
 * Init rejects sources that CanUseFor declines, and the base CanUseFor accepts every source. Clone
 * creates a fresh instance of the runtime type and binds it to the same pair when the original was
 * bound.
 */
using System;
using BriveVik.Easymap.Aggregation.Commands.Internal;
using BriveVik.Common.Collections;
using BriveVik.Maps.Providers;
using BriveVik.Common.Interfaces;
using BriveVik.Maps.Aggregation.Physical;

namespace BriveVik.Easymap.Aggregation.Commands
{
  public abstract class IDistrictNamingAlgorithm : ICloneable
  {
    protected AggregationStructure m_ast;
    protected IGeographicStructure m_namingSource;

    public virtual void Init(AggregationStructure ast, IGeographicStructure namingSource)
    {
      if (!CanUseFor(ast, namingSource))
        throw new ArgumentException("CanUseFor liefert für diese Namensquelle 'false'");
      m_namingSource = namingSource;
      m_ast = ast;
    }

    public AggregationStructure Struktur
    {
      get { return this.m_ast; }
    }

    public IGeographicStructure NamingSource
    {
      get { return this.m_namingSource; }
    }

    /// <summary>
    /// A null result means no name for that key; the naming command records such elements as
    /// failed.
    /// </summary>
    public abstract string GetNameFor(object key);

    public virtual string Description
    {
      get { return null; }
    }

    public virtual bool CanUseFor(AggregationStructure ast, IGeographicStructure namingSource)
    {
      return true;
    }

    public virtual void StartGetNames(IProgressReporterEx pr)
    {
      // Overrides that call the base get this check that Init ran before names are prepared.
      if (m_ast == null || m_namingSource == null)
        throw new Exception("Init wurde nicht aufgerufen.");
    }

    protected string GetElementName(ILayerElement lel)
    {
      return lel.GetElementName();
    }

    public virtual object Clone()
    {
      // Needs a public parameterless constructor on the concrete type; only the bound pair is
      // carried over, not other subclass state.
      IDistrictNamingAlgorithm corr = Activator.CreateInstance(this.GetType())
        as IDistrictNamingAlgorithm;
      // Unbound prototypes yield unbound clones, which the naming command then binds with Init.
      if (m_ast != null || m_namingSource != null)
        corr.Init(m_ast, m_namingSource);
      return corr;
    }
  }
}
