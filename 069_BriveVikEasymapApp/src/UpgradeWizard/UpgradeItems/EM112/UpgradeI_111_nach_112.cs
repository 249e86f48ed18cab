/*
 * Brings a document in line with changed type editors, a changed texture brush layout and moved
 * reader and provider classes. UpgradeXMLDoc runs three passes over one navigator. The editor
 * renames come from a mapping file, while the others are fixed in code.
 */
using System;
using System.Xml;
using System.Xml.XPath;

using BriveVik.Easymap.App.CalculatedData.Geographic;
using BriveVik.Easymap.App.UpgradeWizard.UpgradeItems.InternalData;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.LegendComponents.WindowlessControls;

using BriveVik.Common.Xml;
using System.Windows.Forms;

namespace BriveVik.Easymap.App.UpgradeWizard.UpgradeItems.EM112
{
	internal class UpgradeI_111_nach_112 : XmlDocUpgradeItem
	{

	  public UpgradeI_111_nach_112()
			: base(new Version(9,0,0), new Version(11,1,999), new Version(11,2,0))
		{ }

		protected override UpgradeResult UpgradeXMLDoc(IWin32Window wnd, XmlDocument doc)
		{
			int startTicks = Environment.TickCount;
			XPathNavigator nav = doc.CreateNavigator();

			ApplyChangedTypeEditors(nav);
			UpdateTextureBrushEx(nav);
			UpdateSerializedDmpReaderClasses(nav);

			return UpgradeResult.UpgradeOK;
		}

		private void ApplyChangedTypeEditors(XPathNavigator nav)
		{
			// Each mapping carries an old type, a new type and search patterns. Every pattern,
			// with its attribute name, is passed to ChangeAttribute together with OldType and
			// NewType.
			foreach (_TypeConversion mapping in UpdateXmlDef.GetEditorTypeConversions("UpgradeI_111_nach_112_TypeEditors.xml"))
			{
				foreach (_SearchPattern pattern in mapping.SearchPatterns)
				{
					UpgradeHelper.ChangeAttribute(nav, pattern.Pattern, pattern.AttributName, mapping.OldType, mapping.NewType);
				}
			}
		}

		/// <summary>
		/// Updates the TextureBrushEx xml, as the serialized output was changed in this easymap version.
		/// </summary>
		/// <param name="nav">XML Navigator</param>
		private void UpdateTextureBrushEx(XPathNavigator nav)
		{
			// BrushType="Xml" marks the old layout. Converted nodes get TextureEx below, so a
			// later run does not select them again.
			string path = @"/EMDocument//*[@BrushType=""Xml""]";

			XPathNodeIterator nodeIterator = nav.Select(path);
			while (nodeIterator.MoveNext())
			{
				XPathNavigator emBrushNavigator = nodeIterator.Current;
				XPathNavigator tempNavigator = emBrushNavigator.Clone();

				// test for wrong xml structure, we will ignore correct node structures
				XPathNavigator serializableBrushNavigator = emBrushNavigator.SelectSingleNode("SerializableBrush");
				// Nodes without a SerializableBrush child are skipped, even if their BrushType is
				// Xml.
				if (serializableBrushNavigator != null)
				{
					// copy stored attributes to root node

					UpgradeHelper.CopyAttributes(serializableBrushNavigator, emBrushNavigator);
					// Attributes and children are copied before the child is deleted, because the
					// copy reads from that child.
					UpgradeHelper.CopyChildNodes(serializableBrushNavigator, emBrushNavigator);

					// delete the serialized node
					serializableBrushNavigator.DeleteSelf();
					serializableBrushNavigator = null;
					// BrushType is set last, after the copy, so the node ends up as TextureEx.
					UpgradeHelper.ChangeAttributeValue(emBrushNavigator, "BrushType", "TextureEx");
				}
			}
		}
		/// <summary>
		/// Since these classes were moved, we have to update them.
		/// </summary>
		private void UpdateSerializedDmpReaderClasses(XPathNavigator nav)
		{
			string oldTypeValue = "BriveVik.Easymap.DMPReader.DistManKeyColumnHandler, BriveVik.Easymap.DMPReader";

			string newTypeValue = "BriveVik.Easymap.Aggregation.Conversion.Legacy.DistManKeyColumnHandler, BriveVik.Easymap.Aggregation";

			string path = "/EMDocument/NodeManager";
			// The key column handler is renamed only under NodeManager, and the clipboard provider
			// below only under DataManager.
			UpgradeHelper.ChangeType(nav, path, oldTypeValue, newTypeValue);


			oldTypeValue = "BriveVik.Easymap.App.Data.Providers.DMClipboardProvider, BriveVik.Easymap.App";

			newTypeValue = "BriveVik.Data.Providers.ClipboardDataProvider.ClipboardDataProvider, BriveVik.Data.Providers";

			path = "/EMDocument/DataManager";
			UpgradeHelper.ChangeType(nav, path, oldTypeValue, newTypeValue);
		}


	}
}
