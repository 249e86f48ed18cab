using System;
using System.ComponentModel;
using System.Xml;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Xml;
using BriveVik.Data;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Columns;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.Layers.PendingUpdateSyncSupport;
using BriveVik.Classify;

namespace BriveVik.Maps.Analysis.Data.ResultTables.Columns
{
	/// <summary>
	/// Calculated column that runs a source column's value through the classification of one
	/// EditedFeature; subclasses decide what the result is.
	/// </summary>
	public abstract class BaseKlassifizierungColumn : CalculatedColumn
	{
		private int m_nEditedFeatureIndex = 0;
		private IKlassifizierteAnalyseImplementationProvider m_kaip;

		private string m_dataColumnName = null;

		protected abstract object GetResultValue(Klassifizierung k, object wert);
		protected abstract Type GetResultType();

		public BaseKlassifizierungColumn(Type initialType)
			: base(null, null, initialType)
		{
			HasSettings = true;
			HasIdentity = true;
			ReadOnly = true;
		} // init

		/// <summary>
		/// Returns the EditedFeature value related to this column object.
		/// </summary>
		/// <value>Returns 0 if this column is invalid (not initialized) or if it was initialized
		/// with an invalid EditedFeature-Index.</value>
		public EditedFeature EditedFeature
		{
			get
			{
				// Undefined covers a missing provider, a missing implementation and an
				// out-of-range index.
				if (m_kaip == null)
					return EditedFeature.Undefined;
				var ai = m_kaip.AnalysisImplementation;
				if (ai == null)
					return EditedFeature.Undefined;
				if (EditedFeatureIndex < 0 || EditedFeatureIndex >= ai.Count)
					return EditedFeature.Undefined;
				return ai.GetEditedFeature(EditedFeatureIndex);
			} // get
		} // EditedFeature

		/// <summary>
		/// Returns the 0-based EditedFeature-index. The value is only useful in conjunction
		/// with a IKlassifizierteAnalyseImplementationProvider, because the index refers
		/// to it's collection of EditedFeatures.
		/// 
		/// By implementing this property we generate a column to which a formatting
		/// can be attached.
		/// </summary>
		/// <value>the 0-based index of the edited feature, related to a
		/// IKlassifizierteAnalyseImplementationProvider.</value>
		public int EditedFeatureIndex
		{
			get { return m_nEditedFeatureIndex; }
			set
			{
				m_nEditedFeatureIndex = value;
				// DataType depends on GetResultType, so it is refreshed and bound lists reset
				// whenever index or provider change.
				InitTypeConverter();
				this.FireResetList();
			}
		} // EditedFeatureIndex

		/// <summary>
		/// The value provider used to track edited features.
		/// </summary>
		public IKlassifizierteAnalyseImplementationProvider KlassifizierteAnalyseImplementationProvider
		{
			get { return m_kaip; }
			set
			{
				m_kaip = value;
				InitTypeConverter();
				this.FireResetList();
			}
		} // KlassifizierteAnalyseImplementationProvider

		public string DataColumnName
		{
			get { return m_dataColumnName; }
			set { m_dataColumnName = value; }
		} // DataColumnName

		protected override CalculatedColumnPropertyDescriptor CreateCalculatedColumnPropertyDescriptor()
		{
			return new KlassifizierungColumnPropertyDescriptor(this, this.DataType);
		} // CreateCalculatedColumnPropertyDescriptor

		#region Value code behind

		internal object GetValue(object component)
		{
			return InternalGetValue(component);
		} // GetValue


		/// <summary>
		/// Bei der Quellspalte für den Wert wird geprüft ob es eine Verwaltung für dynamische Klassifizierungen
		/// gibt (IUpdateDynamicKlassifizierung). Wenn ja dann wird geprüft ob Updates anstehen. Wenn ja wird
		/// das vor dem Holen der Werte durchgeführt.
		/// </summary>
		private void CheckAnalysis()
		{
			var ids = this.DataSource as IAnalysisProperty;
			var analyse = ids?.Analyse;

			// Pending dynamic classification updates are run first so values are not read from
			// outdated classes.
			if (analyse is IUsePendingUpdateDynamicKlassifizierung ud && ud.IsUpdateDynamicKlassifizierungPending)
				ud.ForcePendingUpdateDynamicKlassifizierung();
		} // CheckAnalysis

		// this is the code behind for the PropertyDescriptor created in CreateCalculatedColumnPropertyDescriptor
		protected virtual object InternalGetValue(object component)
		{
			CheckAnalysis();
			return GetValueSimple(component);
		} // InternalGetValue

		protected object GetValueSimple(object component)
		{
			if (m_kaip == null || DataSource == null || DataSource[DataColumnName] == null)
				return DBNull.Value;
			object wert = DataSource[DataColumnName].PropertyDescriptor.GetValue(component);
			var ai = m_kaip.AnalysisImplementation;
			if (ai == null)
				return DBNull.Value;
			if (EditedFeatureIndex < 0 || EditedFeatureIndex >= ai.Count)
				return DBNull.Value;

			var k = ai.GetKlassifizierung(EditedFeatureIndex);
			// A single open class with no bounds accepts any value, so the type check is skipped.
			bool bKlassenAreAllObjectType = k.Klassen.Count == 1 && k.GenerateOpenBounds && k[0].von == null && k[0].bis == null;
			// A one-element array is unwrapped, e.g. {5.0} becomes 5.0; longer arrays stay arrays.
			if ((wert is object[]) && (((object[]) wert).Length == 1))
				wert = ((object[]) wert)[0];
			bool checkType = wert != null && !(wert is DBNull) && !bKlassenAreAllObjectType;
			// Values of a type the classification cannot take give DBNull instead of a wrong
			// class.
			if (checkType && !k.DataType.IsAssignableFrom(wert.GetType()))
				return DBNull.Value;
			var result = GetResultValue(k, wert);
			return result;
		} // GetValueSimple

		public Type CustomType
		{
			get
			{
				return m_kaip?.AnalysisImplementation?.TagType;
			}
		} // CustomType

		#endregion

		#region types, formats and FormatSettings

		public virtual void InitTypeConverter()
		{
			DataType = GetResultType();
		} // InitTypeConverter

		#endregion

		#region Persistance support

		//needed by DataSource-Container
		public override void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper xh = new LTXmlReaderHelper(reader);
			// Fields are set directly so reading does not trigger InitTypeConverter or list
			// resets.
			m_nEditedFeatureIndex = xh.GetAttribute("EditedFeatureIndex", m_nEditedFeatureIndex);
			m_dataColumnName = xh.GetAttribute("DataColumnName", m_dataColumnName);
			xh.ReadElements(base.ReadXml);
		} // ReadXml

		public override void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper xh = new LTXmlWriterHelper(writer);
			xh.WriteAttributeString("EditedFeatureIndex", m_nEditedFeatureIndex);
			xh.WriteAttributeString("DataColumnName", m_dataColumnName);
			xh.WriteBaseClass(base.WriteXml);
		} // WriteXml


		#endregion Persistance support
	} // class BaseKlassifizierungColumn
} // namespace BriveVik.Maps.Analysis.Data.ResultTables.Columns
