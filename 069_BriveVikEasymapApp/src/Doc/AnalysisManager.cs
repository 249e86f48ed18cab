/*
 * Serves as the container for the document's analyses. Finds items by type or name through
 * LTComponentHelper, and reads and writes its XML by passing the base implementation through the
 * LT XML helpers.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Hierarchy;
using BriveVik.Common.Xml;

namespace BriveVik.Easymap.App.Doc
{
	/// <summary>
	/// Holds the document's analyses (saved as "AnalysisManager" with the document).
	/// </summary>
	[HideNode]
	public class AnalysisManager : LTContainer
	{
		private EMDocument doc;

		public AnalysisManager(EMDocument Doc)
		{
			doc = Doc;
		}

		/// <summary>
		/// With bEnumDeletedOnes set to true, the search also covers items marked deleted.
		/// </summary>
		public List<T> FindByType<T>(bool bEnumDeletedOnes = false) where T : class
		{
			return LTComponentHelper.FindByType<T>(this, bEnumDeletedOnes);
		}

		public ILTComponent FindComponentByName(string name)
		{
			return LTComponentHelper.FindComponentByName(this, name);
		}

		public override void Dispose()
		{
			base.Dispose();
		}

		public override void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
			// The base class content is written through the helper, not directly by base.WriteXml.
			helper.WriteBaseClass(new XmlWriterDelegate(base.WriteXml));
		}

		public override XmlSchema GetSchema()
		{
			return null;
		}

		public override void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
			helper.ReadElements(new XmlReaderDelegate(base.ReadXml));
		}
	}
}
