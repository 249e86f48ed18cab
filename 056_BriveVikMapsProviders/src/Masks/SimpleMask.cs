/*
 * Represents a mask area as a poly-polygon with an optional spatial reference, where a null
 * polygon stands for the infinite mask. UnionWith, IntersectWith and Exclude build their result as
 * a new SimpleMask. They reproject the other mask's polygons through ProjectionCache into this
 * mask's reference when both have polygons and the references differ. Every read of Mask first
 * passes through the OnRequestMask hook. Clone creates an instance of the runtime type and copies
 * state through the virtual CloneMembers, and ReadXml and WriteXml persist the same fields under
 * matching names.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BriveVik.Common.Logging;
using BriveVik.Common.Xml;
using BriveVik.Geometry;
using BriveVik.Projection;

namespace BriveVik.Maps.Providers.Masks
{
	public class SimpleMask : IMask, ICloneable, IXmlSerializable
	{
		/// <summary>
		/// Null stands for the infinite mask; see IsInfinite.
		/// </summary>
		private PolyPolygonF m_mask;
		private SpatialReference m_htProj;
		private string m_definedBy;
		private string m_description;

		/// <summary>
		/// Clone needs a parameterless constructor in the runtime type, because it creates its
		/// copies through Activator.
		/// </summary>
		public SimpleMask()
		{
			m_mask = null;
			m_htProj = null;
		}

		/// <summary>
		/// Mask without spatial reference (e.g. in screen coordinates).
		/// </summary>
		public SimpleMask(PolyPolygonF mask) : this(mask, null)
		{
		}

		public SimpleMask(PolyPolygonF mask, SpatialReference ht)
		{
			m_mask = mask;
			m_htProj = ht;
		}

		/// <summary>
		/// Reprojects the other mask's polygons when both references are set and differ; otherwise
		/// copies them as they are. An infinite mask stays infinite.
		/// </summary>
		public SimpleMask(IMask other, SpatialReference htNewProj)
		{
			m_htProj = htNewProj;
			m_definedBy = other.DefinedBy;
			m_description = other.Description;
			// The suffix is appended only once, so reprojecting an already reprojected mask does
			// not stack it.
			if (m_description != null && !m_description.EndsWith(" umprojiziert"))
				m_description += " umprojiziert";
			if (other.Mask != null && other.ProjectionSettings != null && htNewProj != null && !ProjectionComparer.Instance.Equals(other.ProjectionSettings, htNewProj))
			{
				BriveVik.Projection.Projection projection = ProjectionCache.Instance.Get(other.ProjectionSettings, m_htProj);
				m_mask = BriveVik.Maps.Providers.Geometry.GeometricFuncs.Project(other.Mask, projection);
			}
			else if (other.Mask != null)
				m_mask = (PolyPolygonF)other.Mask.Clone();
		}

		/// <summary>
		/// Runs on every read of Mask, including the reads inside IsInfinite, cloning and the set
		/// operations, so a subclass can fill m_mask lazily here.
		/// </summary>
		protected virtual void OnRequestMask()
		{
		}

		public PolyPolygonF Mask
		{
			get
			{
				OnRequestMask();
				return m_mask;
			}
			set { m_mask = value; }
		}

		public SpatialReference ProjectionSettings
		{
			get { return m_htProj; }
			set { m_htProj = value; }
		}

		/// <summary>
		/// Decides whether the other mask's coordinates need reprojecting. Two missing references
		/// mean no. A single missing reference is reported as an error and is also treated as no.
		/// Otherwise, only unequal references mean yes.
		/// </summary>
		private static bool MustProjectOtherMask(SpatialReference sr1, SpatialReference sr2)
		{
			if (sr1 == null && sr2 == null)
				return false;
			if (sr1 == null || sr2 == null)
			{
				TraceHelper.TraceAndReportError(new InvalidOperationException("Kombination einer Maske mit SpatialReference mit einer ohne SpatialReference !"), true, true);
				return false;
			}
			bool mustProject = !ProjectionComparer.Instance.Equals(sr1, sr2);
			return mustProject;
		}

		/// <summary>
		/// If only one mask has polygons, the result is a copy of that mask. Otherwise the other
		/// mask is reprojected into this mask's reference when needed, and the temporary projected
		/// copy is disposed once the union is built.
		/// </summary>
		public virtual IMask UnionWith(IMask otherMask)
		{
			if (otherMask == null)
				throw new ArgumentNullException("otherMask");
			SpatialReference projectionSettings = m_htProj;
			PolyPolygonF result = null;
			if (Mask == null && otherMask.Mask == null)
			{
				result = null;
			}
			else if (Mask == null)
			{
				result = (PolyPolygonF)otherMask.Mask.Clone();
				// The copied polygons are in the other mask's coordinates, so its reference goes
				// with them.
				projectionSettings = otherMask.ProjectionSettings;
			}
			else if (otherMask.Mask == null)
			{
				result = (PolyPolygonF)Mask.Clone();
			}
			else if (!MustProjectOtherMask(ProjectionSettings, otherMask.ProjectionSettings))
			{
				result = PolyPolygonF.Union(Mask, otherMask.Mask);
			}
			else
			{
				BriveVik.Projection.Projection projection = ProjectionCache.Instance.Get(otherMask.ProjectionSettings, ProjectionSettings);
				using (PolyPolygonF projected = GeometryProjectionExtensions.Transform(otherMask.Mask, projection))
				{
					result = PolyPolygonF.Union(Mask, projected);
				}
			}
			return new SimpleMask(result, projectionSettings);
		}

		/// <summary>
		/// Follows the same order of cases as UnionWith, with intersection in place of union.
		/// </summary>
		public virtual IMask IntersectWith(IMask otherMask)
		{
			if (otherMask == null)
				throw new ArgumentNullException("otherMask");
			SpatialReference projectionSettings = m_htProj;
			PolyPolygonF result = null;
			if (Mask == null && otherMask.Mask == null)
			{
				result = null;
			}
			else if (Mask == null)
			{
				result = (PolyPolygonF)otherMask.Mask.Clone();
				projectionSettings = otherMask.ProjectionSettings;
			}
			else if (otherMask.Mask == null)
			{
				result = (PolyPolygonF)Mask.Clone();
			}
			else if (!MustProjectOtherMask(ProjectionSettings, otherMask.ProjectionSettings))
			{
				result = PolyPolygonF.Intersection(Mask, otherMask.Mask);
			}
			else
			{
				BriveVik.Projection.Projection projection = ProjectionCache.Instance.Get(otherMask.ProjectionSettings, ProjectionSettings);
				using (PolyPolygonF projected = GeometryProjectionExtensions.Transform(otherMask.Mask, projection))
				{
					result = PolyPolygonF.Intersection(Mask, projected);
				}
			}
			return new SimpleMask(result, projectionSettings);
		}

		/// <summary>
		/// Unlike the other two operations, the null cases here are not symmetric: excluding an
		/// infinite mask gives an empty result, while removing a finite mask from an infinite one
		/// throws.
		/// </summary>
		public virtual IMask Exclude(IMask otherMask)
		{
			if (otherMask == null)
				throw new ArgumentNullException("otherMask");
			SpatialReference projectionSettings = m_htProj;
			PolyPolygonF result = null;
			if (otherMask.Mask == null)
			{
				result = new PolyPolygonF();
			}
			else
			{
				if (Mask == null)
					throw new NotImplementedException("Alles-Maske ist nicht z.Zt. definiert");
				if (!MustProjectOtherMask(ProjectionSettings, otherMask.ProjectionSettings))
				{
					result = PolyPolygonF.Without(Mask, otherMask.Mask);
				}
				else
				{
					BriveVik.Projection.Projection projection = ProjectionCache.Instance.Get(otherMask.ProjectionSettings, ProjectionSettings);
					using (PolyPolygonF projected = GeometryProjectionExtensions.Transform(otherMask.Mask, projection))
					{
						result = PolyPolygonF.Without(Mask, projected);
					}
				}
			}
			return new SimpleMask(result, projectionSettings);
		}

		/// <summary>
		/// The clone keeps the description and source, and an infinite mask stays null; besides the
		/// polygons, only the reference is replaced.
		/// </summary>
		public IMask GetTransformedInstance(PointArrayFTransformation trans, SpatialReference newProjectionSettings)
		{
			SimpleMask copy = (SimpleMask)Clone();
			if (Mask != null)
				copy.Mask = PolyPolygonF.Transform(Mask, trans);
			copy.ProjectionSettings = newProjectionSettings;
			return copy;
		}

		public virtual bool IsInfinite
		{
			get { return Mask == null; }
		}

		public virtual IMask GetAlternativeMask(ILogicalLayer l)
		{
			return null;
		}

		protected virtual void CloneMembers(SimpleMask copySrc)
		{
			// The polygons are cloned so the copy and its source can be changed or disposed
			// independently; the reference object is shared.
			Mask = copySrc.Mask == null ? null : (PolyPolygonF)copySrc.Mask.Clone();
			Description = copySrc.Description;
			DefinedBy = copySrc.DefinedBy;
			m_htProj = copySrc.ProjectionSettings;
		}

		public object Clone()
		{
			SimpleMask copy = Activator.CreateInstance(GetType()) as SimpleMask;
			if (copy == null)
				throw new Exception("Clone failed");
			copy.CloneMembers(this);
			return copy;
		}

		public XmlSchema GetSchema()
		{
			return null;
		}

		/// <summary>
		/// Attributes and the spatial reference are read first. The Mask handler must be registered
		/// before ReadElements runs, so that the polygon child element reaches the Mask setter.
		/// </summary>
		public virtual void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
			DefinedBy = helper.GetAttribute("DefinedBy", DefinedBy);
			Description = helper.GetAttribute("Description", Description);
			m_htProj = helper.ReadSpatialReference("ProjectionSettings");
			helper.AddReadPolygonHandler("Mask", poly => Mask = poly);
			helper.ReadElements((XmlReaderDelegate)null);
		}

		/// <summary>
		/// Attributes are written before any child element, as XmlWriter requires, using the same
		/// names that ReadXml expects.
		/// </summary>
		public virtual void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
			helper.WriteAttributeString("DefinedBy", DefinedBy);
			helper.WriteAttributeString("Description", Description);
			helper.WriteSpatialReference("ProjectionSettings", m_htProj);
			helper.WriteBaseClass((XmlWriterDelegate)null);
			helper.WritePolygon("Mask", Mask, null);
		}

		public string DefinedBy
		{
			get { return m_definedBy; }
			set { m_definedBy = value; }
		}

		public string Description
		{
			get { return m_description; }
			set { m_description = value; }
		}

		public event EventHandler Changed;

		public void RaiseChanged()
		{
			if (Changed != null)
				Changed(this, EventArgs.Empty);
		}

		public bool HasChangedHandler()
		{
			return Changed != null;
		}
	}
}
