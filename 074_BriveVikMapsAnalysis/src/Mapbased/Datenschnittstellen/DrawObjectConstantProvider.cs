/*
 * Supplies the one value given to the constructor as WertFarbe, WertGroesse and WertForm alike, so
 * every drawn object using it gets identical inputs for all three.
 */
using Lt = BriveVik;

namespace BriveVik.Maps.Analysis.Mapbased.Datenschnittstellen
{
	internal class DrawObjectConstantProvider: Lt.Maps.Analysis.Common.IDrawObjectDataProvider
	{
		object m_konstante;

		public DrawObjectConstantProvider(object konstante)
		{
			m_konstante = konstante;
		}

		#region IDrawObjectDataProvider Members
		public object WertFarbe
		{
			get { return m_konstante; }
		}
		public object WertGroesse
		{
			get { return m_konstante; }
		}
		public object WertForm
		{
			get { return m_konstante; }
		}
		#endregion
	}
}
