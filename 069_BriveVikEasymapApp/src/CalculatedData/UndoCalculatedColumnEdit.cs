using System.IO;
using System.Xml;
using BriveVik.Data.Common;
using BriveVik.Undo;

namespace BriveVik.Easymap.App.CalculatedData
{
	/// <summary>
	/// Undo step for editing the settings of a calculated column. It keeps the column's settings
	/// (its XML form) from when it was created; undo puts them back and keeps the edited settings
	/// for redo.
	/// </summary>
	public class UndoCalculatedColumnEdit : IUndo
	{
		private Column m_Column;
		private string m_OtherState;

		public UndoCalculatedColumnEdit(Column column)
		{
			m_Column = column;
			m_OtherState = SaveState(column);
		}

		public void DoUndo()
		{
			SwapState();
		}

		public void DoRedo()
		{
			SwapState();
		}

		private void SwapState()
		{
			if (m_Column == null || m_OtherState == null)
				return;
			string current = SaveState(m_Column);
			RestoreState(m_Column, m_OtherState);
			m_OtherState = current;
		}

		private static string SaveState(Column column)
		{
			if (column == null)
				return null;
			StringWriter sw = new StringWriter();
			using (XmlWriter writer = XmlWriter.Create(sw, new XmlWriterSettings { OmitXmlDeclaration = true }))
			{
				writer.WriteStartElement("Column");
				column.WriteXml(writer);
				writer.WriteEndElement();
			}
			return sw.ToString();
		}

		private static void RestoreState(Column column, string state)
		{
			using (XmlReader reader = XmlReader.Create(new StringReader(state)))
			{
				reader.MoveToContent();
				column.ReadXml(reader);
			}
			column.Reset();
			column.FireColumnChanged();
		}

		public void Dispose()
		{
			m_Column = null;
			m_OtherState = null;
		}
	}
}
