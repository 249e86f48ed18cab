/*
 * Combines the component, XML serialization, disposal and analysis-layer contracts with per-key
 * lookups of an element's index, parallelogram location and outline path, plus the name of its
 * child entity.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Drawing;
using System.Xml.Serialization;

#pragma warning disable 1591

namespace BriveVik.Maps.Analysis.Layers.Elements
{
	public interface IGenericAnalysisLayerElementHost : ILTComponent, IXmlSerializable, System.IDisposable, IAnalysisLayer
	{
		int KeyToIndex(object key);
		BriveVik.Drawing.Drawing2D.ParallelogramF GetLocation(object key);
		BriveVik.Drawing.Drawing2D.IGraphicsPath GetElementOutline(object key);
		string GetChildEntityName();
	}
}
