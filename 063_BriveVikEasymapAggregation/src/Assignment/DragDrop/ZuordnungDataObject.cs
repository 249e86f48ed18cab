/*
 * Drag-and-drop data object that carries a single IZuordnungData. It is reachable under the type
 * IZuordnungData or the string format constant. Other formats return null or false, and the
 * autoConvert flag is ignored. SetData rejects any other format and any value that is not an
 * IZuordnungData by throwing ArgumentException.
 */
namespace BriveVik.Easymap.Aggregation.Assignment.DragDrop
{
	using Data = System.Windows.Forms;

	public class ZuordnungDataObject : Data.IDataObject
	{
		/// <summary>
		/// This is the only format that GetFormats reports and that the string overloads accept.
		/// </summary>
		public const string ZuordnungDataFmt = "Lutum+Tappert DMZuordnungData";
		private IZuordnungData m_zd;

		#region IDataObject Members

		public object GetData(System.Type format)
		{
			if (format != typeof(IZuordnungData))
			{
				return null;
			}

			return m_zd;
		}

		public object GetData(string format)
		{
			if (format != ZuordnungDataFmt)
			{
				return null;
			}

			return m_zd;
		}

		public object GetData(string format, bool autoConvert)
		{
			return GetData(format);
		}

		public bool GetDataPresent(System.Type format)
		{
			if (format != typeof(IZuordnungData))
			{
				return false;
			}

			// True only when the format matches and data has been set.
			return (m_zd != null);
		}

		public bool GetDataPresent(string format)
		{
			if (format != ZuordnungDataFmt)
			{
				return false;
			}

			return (m_zd != null);
		}

		public bool GetDataPresent(string format, bool autoConvert)
		{
			return GetDataPresent(format);
		}

		public string[] GetFormats()
		{
			return new string[]
			{ZuordnungDataFmt};
		}

		public string[] GetFormats(bool autoConvert)
		{
			return GetFormats();
		}

		public void SetData(object data)
		{
			// A null value fails this test as well, so stored data can be replaced but never
			// cleared.
			if (!(data is IZuordnungData))
			{
				throw new System.ArgumentException("104123052011");
			}

			// Replaces any previously stored data.
			m_zd = data as IZuordnungData;
		}

		public void SetData(System.Type format, object data)
		{
			if (format != typeof(IZuordnungData))
			{
				throw new System.ArgumentException("104123052011");
			}

			this.SetData(data);
		}

		public void SetData(string format, object data)
		{
			if (format != ZuordnungDataFmt)
			{
				throw new System.ArgumentException("104123052011");
			}

			this.SetData(data);
		}

		public void SetData(string format, bool autoConvert, object data)
		{
			this.SetData(format, data);
		}

		#endregion
	}
}
