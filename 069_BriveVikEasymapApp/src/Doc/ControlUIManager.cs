using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Hierarchy;
using BriveVik.Common.Xml;
using BriveVik.Easymap.App.ControlUI;

namespace BriveVik.Easymap.App.Doc
{
	/// <summary>
	/// Holds the document's control UIs (IControlUI), the objects that tie a view or component
	/// (ControlName) to its menus and commands. After reading, the document binds them
	/// (InitControlUIsAfterRead).
	/// </summary>
	[HideNode]
	public class ControlUIManager : LTContainer
	{
		private EMDocument doc;

		public ControlUIManager(EMDocument Doc)
		{
			doc = Doc;
		}

		/// <summary>
		/// The control UIs (the container's items).
		/// </summary>
		public LTComponentCollection ControlUIs
		{
			get { return Items; }
		}

		/// <summary>
		/// The control UI bound to the named component; one that is not deleted wins. Null if none.
		/// </summary>
		public IControlUI FindByBoundControl(string controlName)
		{
			if (string.IsNullOrEmpty(controlName))
			{
				return null;
			}
			IControlUI[] found = Items.ToArray().OfType<IControlUI>().Where(ui => ui.ControlName == controlName).ToArray();
			return found.FirstOrDefault(ui => !ui.Deleted) ?? found.FirstOrDefault();
		}

		public List<T> FindByType<T>(bool bEnumDeletedOnes = false) where T : class
		{
			return LTComponentHelper.FindByType<T>(this, bEnumDeletedOnes);
		}

		public override void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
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
			foreach (IControlUI ui in Items.ToArray().OfType<IControlUI>())
			{
				ui.Document = doc;
			}
		}
	}
}
