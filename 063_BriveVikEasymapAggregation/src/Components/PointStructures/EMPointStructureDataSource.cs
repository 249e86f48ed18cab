/*
 * A data source for an EMPointStructure that reports the owning structure's document as its own;
 * the document can only be changed on the structure.
 */
using System;

using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Factories;
using BriveVik.Maps.Aggregation.Physical.Data;

namespace BriveVik.Easymap.Aggregation.Components.PointStructures
{
	/// <summary>
	/// 170313:
	///		Eine einfach EMPointStructureDataSource
	/// </summary>
	public class EMPointStructureDataSource:PointStructureDataSource, IEMDocumentProperty
	{
		public EMPointStructureDataSource(EMPointStructure ps):base(ps)
		{
			
		}
		public EMDocument Document 
		{ 
			get
			{
				// The cast holds for the structure passed to the constructor.
				return ((EMPointStructure)base.Struktur).Document;
			}
			set
			{
				// Every attempt to set the document throws NotSupportedException.
				throw new NotSupportedException("155114062012: Nein");
			}
		}
	}
}
