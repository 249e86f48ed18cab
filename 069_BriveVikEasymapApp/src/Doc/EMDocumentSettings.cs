/*
 * Holds document-level copies of several GlobalSettings values, each overriding a base property.
 * Reading a property returns the document copy. Setting or resetting it asks the user through
 * DlgAskModifyGlobalSetting whether to change the global value, the document copy or both, and
 * then marks the document modified. The ShouldSerialize methods report a value when the base does
 * or when the document copy differs from the global one, and ReadXml and WriteXml store the
 * document copies as attributes. Document may be null, and every use of it checks for that first.
 */
using BriveVik.Common;
using BriveVik.Common.Attributes;
using BriveVik.Common.Collections;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Xml;
using BriveVik.Easymap.App.Dialogs;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Special.Zoomautomatik;
using System;
using System.ComponentModel;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
namespace BriveVik.Easymap.App.Doc
{
	[DefaultResourceClass("BriveVik.Easymap.App.Document.EMDocumentSettings_Resources")]
	public sealed class EMDocumentSettings : GlobalSettings, IXmlSerializable, IDisposable
	{
		private bool _UseUndo;
		private bool _AutoInsertContentLegends;
		private float _SignatureScaleAdaptionWeight;
		private ScaleCalculationModes _ScaleCalculationMode;
		private bool _EnableZoomDependentVisibilities;
		private bool _ContentWindowVisiblityTriState;
		/// <summary>
		/// Runs once, before the first instance is created or a static member is used, so the type
		/// description provider is registered in time.
		/// </summary>
		static EMDocumentSettings()
		{
			LtPropertySpecTypeDescriptionProvider.Register(typeof(EMDocumentSettings));
		}
		/// <summary>
		/// Starts from fixed defaults, not from the global values; ReadXml or the ResetDocument
		/// methods replace them with global values later.
		/// </summary>
		internal EMDocumentSettings(EMDocument document)
		{
			Document = document;
			_UseUndo = true;
			_AutoInsertContentLegends = true;
			_SignatureScaleAdaptionWeight = 0f;
			_ScaleCalculationMode = ScaleCalculationModes.Scale;
			_EnableZoomDependentVisibilities = false;
			_ContentWindowVisiblityTriState = true;
		}
		public EMDocument Document { get; set; }
		/// <summary>
		/// Copies the global values into the document copies without asking the user and without
		/// marking the document modified.
		/// </summary>
		public void Clear()
		{
			ResetDocumentUseUndo();
			ResetDocumentEnableZoomDependentVisibilities();
			ResetDocumentScaleCalculationMode();
			ResetDocumentSignatureScaleAdaptionWeight();
			ResetDocumentContentWindowVisiblityTriState();
		}
		public override void Reset()
		{
			base.Reset();
		}
		/// <summary>
		/// Settings without a document change only their own state.
		/// </summary>
		private void SetDocumentModified()
		{
			if (Document != null)
			{
				Document.Modified = true;
			}
		}
		[LTPropertyRes("PreserveAnalysisFilter", Condition = "ShowPreserveAnalysisFilter")]
		[CategoryRes("Cat_Tabellen")]
		[GlobalSettingsTab(GlobalSettingsTabs.TabTabellen)]
		[ExtendedProperty]
		[TypeConverter(typeof(Common.TypeConverter.BoolDefaultTypeConverter))]
		[DefaultValue(false)]
		public bool PreserveAnalysisFilter { get; set; }
		/// <summary>
		/// Serves the LTPropertyRes Condition of PreserveAnalysisFilter and returns 1 only when
		/// GlobalConfig.DebugFeatures is set, otherwise 0.
		/// </summary>
		private int ShowPreserveAnalysisFilter {
			get {
				return GlobalConfig.DebugFeatures ? 1 : 0;
			}
		}
		public override bool UseUndo {
			get {
				return _UseUndo;
			}
			// The old value shows whether the document copy really changed. Only then is the
			// document's undo state refreshed, so a global-only choice never calls
			// UpdateUndoEnabled.
			set {
				bool oldValue = _UseUndo;
				ApplyMethod applyMethod = DlgAskModifyGlobalSetting.AskModify(ParentWindow);
				// The dialog result is a flag set. Global and Document are tested separately, so
				// both, one or neither value may change, but the document is marked modified in
				// every case.
				if ((applyMethod & ApplyMethod.Global) == ApplyMethod.Global)
				{
					base.UseUndo = value;
				}
				if ((applyMethod & ApplyMethod.Document) == ApplyMethod.Document)
				{
					_UseUndo = value;
				}
				SetDocumentModified();
				if (oldValue != _UseUndo && Document != null)
				{
					Document.UpdateUndoEnabled();
				}
			}
		}
		/// <summary>
		/// Resets follow the setter pattern. For Global the base value is reset first; for Document
		/// the document copy then takes the global value, which may have just been reset.
		/// </summary>
		protected override void ResetUseUndo()
		{
			ApplyMethod applyMethod = DlgAskModifyGlobalSetting.AskModify(ParentWindow);
			if ((applyMethod & ApplyMethod.Global) == ApplyMethod.Global)
			{
				base.ResetUseUndo();
			}
			if ((applyMethod & ApplyMethod.Document) == ApplyMethod.Document)
			{
				ResetDocumentUseUndo();
			}
			SetDocumentModified();
		}
		private void ResetDocumentUseUndo()
		{
			_UseUndo = base.UseUndo;
		}
		/// <summary>
		/// A document copy that differs from the global value must be saved even when the base has
		/// nothing to write.
		/// </summary>
		protected override bool ShouldSerializeUseUndo()
		{
			return base.ShouldSerializeUseUndo() || !(_UseUndo == base.UseUndo);
		}
		public override bool AutoInsertContentLegends {
			get {
				return _AutoInsertContentLegends;
			}
			set {
				bool oldValue = _AutoInsertContentLegends;
				ApplyMethod applyMethod = DlgAskModifyGlobalSetting.AskModify(ParentWindow);
				if ((applyMethod & ApplyMethod.Global) == ApplyMethod.Global)
				{
					base.AutoInsertContentLegends = value;
				}
				if ((applyMethod & ApplyMethod.Document) == ApplyMethod.Document)
				{
					_AutoInsertContentLegends = value;
				}
				SetDocumentModified();
			}
		}
		protected override bool ShouldSerializeAutoInsertContentLegends()
		{
			return base.ShouldSerializeAutoInsertContentLegends() || !(_AutoInsertContentLegends == base.AutoInsertContentLegends);
		}
		private void ResetDocumentAutoInsertContentLegends()
		{
			_AutoInsertContentLegends = base.AutoInsertContentLegends;
		}
		public override float SignatureScaleAdaptionWeight {
			get {
				return _SignatureScaleAdaptionWeight;
			}
			set {
				// The property reads as the new value while the dialog is shown. The old value is
				// restored before the user's choice is applied, so the document copy changes only
				// when Document is picked.
				float signatureScaleAdaptionWeight = _SignatureScaleAdaptionWeight;
				_SignatureScaleAdaptionWeight = value;
				ApplyMethod applyMethod = DlgAskModifyGlobalSetting.AskModify(ParentWindow);
				_SignatureScaleAdaptionWeight = signatureScaleAdaptionWeight;
				if ((applyMethod & ApplyMethod.Global) == ApplyMethod.Global)
				{
					base.SignatureScaleAdaptionWeight = value;
				}
				if ((applyMethod & ApplyMethod.Document) == ApplyMethod.Document)
				{
					_SignatureScaleAdaptionWeight = value;
				}
				SetDocumentModified();
			}
		}
		protected override bool ShouldSerializeSignatureScaleAdaptionWeight()
		{
			return base.ShouldSerializeSignatureScaleAdaptionWeight() || !(_SignatureScaleAdaptionWeight == base.SignatureScaleAdaptionWeight);
		}
		protected override void ResetSignatureScaleAdaptionWeight()
		{
			ApplyMethod applyMethod = DlgAskModifyGlobalSetting.AskModify(ParentWindow);
			if ((applyMethod & ApplyMethod.Global) == ApplyMethod.Global)
			{
				base.ResetSignatureScaleAdaptionWeight();
			}
			if ((applyMethod & ApplyMethod.Document) == ApplyMethod.Document)
			{
				ResetDocumentSignatureScaleAdaptionWeight();
			}
			SetDocumentModified();
		}
		private void ResetDocumentSignatureScaleAdaptionWeight()
		{
			_SignatureScaleAdaptionWeight = base.SignatureScaleAdaptionWeight;
		}
		public override ScaleCalculationModes ScaleCalculationMode {
			get {
				return _ScaleCalculationMode;
			}
			set {
				ApplyMethod applyMethod = DlgAskModifyGlobalSetting.AskModify(ParentWindow);
				if ((applyMethod & ApplyMethod.Global) == ApplyMethod.Global)
				{
					base.ScaleCalculationMode = value;
				}
				if ((applyMethod & ApplyMethod.Document) == ApplyMethod.Document)
				{
					_ScaleCalculationMode = value;
				}
				SetDocumentModified();
			}
		}
		protected override bool ShouldSerializeScaleCalculationMode()
		{
			return base.ShouldSerializeScaleCalculationMode() || !(_ScaleCalculationMode == base.ScaleCalculationMode);
		}
		protected override void ResetScaleCalculationMode()
		{
			ApplyMethod applyMethod = DlgAskModifyGlobalSetting.AskModify(ParentWindow);
			if ((applyMethod & ApplyMethod.Global) == ApplyMethod.Global)
			{
				base.ResetScaleCalculationMode();
			}
			if ((applyMethod & ApplyMethod.Document) == ApplyMethod.Document)
			{
				ResetDocumentScaleCalculationMode();
			}
			SetDocumentModified();
		}
		private void ResetDocumentScaleCalculationMode()
		{
			_ScaleCalculationMode = base.ScaleCalculationMode;
		}
		public override bool EnableZoomDependentVisibilities {
			get {
				return _EnableZoomDependentVisibilities;
			}
			set {
				ApplyMethod applyMethod = DlgAskModifyGlobalSetting.AskModify(ParentWindow);
				if ((applyMethod & ApplyMethod.Global) == ApplyMethod.Global)
				{
					base.EnableZoomDependentVisibilities = value;
				}
				if ((applyMethod & ApplyMethod.Document) == ApplyMethod.Document)
				{
					_EnableZoomDependentVisibilities = value;
				}
				SetDocumentModified();
			}
		}
		protected override bool ShouldSerializeEnableZoomDependentVisibilities()
		{
			return base.ShouldSerializeEnableZoomDependentVisibilities() || !(_EnableZoomDependentVisibilities == base.EnableZoomDependentVisibilities);
		}
		protected override void ResetEnableZoomDependentVisibilities()
		{
			ApplyMethod applyMethod = DlgAskModifyGlobalSetting.AskModify(ParentWindow);
			if ((applyMethod & ApplyMethod.Global) == ApplyMethod.Global)
			{
				base.ResetEnableZoomDependentVisibilities();
			}
			if ((applyMethod & ApplyMethod.Document) == ApplyMethod.Document)
			{
				ResetDocumentEnableZoomDependentVisibilities();
			}
			SetDocumentModified();
		}
		private void ResetDocumentEnableZoomDependentVisibilities()
		{
			_EnableZoomDependentVisibilities = base.EnableZoomDependentVisibilities;
		}
		public override bool ContentWindowVisiblityTriState {
			get {
				return _ContentWindowVisiblityTriState;
			}
			set {
				ApplyMethod applyMethod = DlgAskModifyGlobalSetting.AskModify(ParentWindow);
				if ((applyMethod & ApplyMethod.Global) == ApplyMethod.Global)
				{
					base.ContentWindowVisiblityTriState = value;
				}
				if ((applyMethod & ApplyMethod.Document) == ApplyMethod.Document)
				{
					_ContentWindowVisiblityTriState = value;
				}
				SetDocumentModified();
				// Of the settings here, only this one notifies listeners through
				// FireSettingsChanged after a change.
				FireSettingsChanged();
			}
		}
		protected override bool ShouldSerializeContentWindowVisiblityTriState()
		{
			return base.ShouldSerializeContentWindowVisiblityTriState() || !(_ContentWindowVisiblityTriState == base.ContentWindowVisiblityTriState);
		}
		protected override void ResetContentWindowVisiblityTriState()
		{
			ApplyMethod applyMethod = DlgAskModifyGlobalSetting.AskModify(ParentWindow);
			if ((applyMethod & ApplyMethod.Global) == ApplyMethod.Global)
			{
				base.ResetContentWindowVisiblityTriState();
			}
			if ((applyMethod & ApplyMethod.Document) == ApplyMethod.Document)
			{
				ResetDocumentContentWindowVisiblityTriState();
			}
			SetDocumentModified();
			FireSettingsChanged();
		}
		/// <summary>
		/// Fires its own notification, so Clear also informs listeners of this value; on a Document
		/// reset the outer method fires a second time.
		/// </summary>
		private void ResetDocumentContentWindowVisiblityTriState()
		{
			_ContentWindowVisiblityTriState = base.ContentWindowVisiblityTriState;
			FireSettingsChanged();
		}
		public XmlSchema GetSchema()
		{
			return null;
		}
		/// <summary>
		/// Attributes missing from the XML fall back to the global value, except
		/// PreserveAnalysisFilter and ContentWindowVisiblityTriState, which keep their current
		/// value. Fields are set directly, so loading asks nothing and does not mark the document
		/// modified.
		/// </summary>
		public void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper readerHelper = new LTXmlReaderHelper(reader);
			PreserveAnalysisFilter = readerHelper.GetAttribute("PreserveAnalysisFilter", PreserveAnalysisFilter);
			_UseUndo = readerHelper.GetAttribute("UseUndo", base.UseUndo);
			_SignatureScaleAdaptionWeight = readerHelper.GetAttribute("SignatureScaleAdaptionWeight", base.SignatureScaleAdaptionWeight);
			_EnableZoomDependentVisibilities = readerHelper.GetAttribute("EnableZoomDependentVisibilities", base.EnableZoomDependentVisibilities);
			// The enum is read with the current global value as default and cast back.
			_ScaleCalculationMode = (ScaleCalculationModes)readerHelper.GetAttribute("ScaleCalculationMode", base.ScaleCalculationMode);
			_ContentWindowVisiblityTriState = readerHelper.GetAttribute("ContentWindowVisiblityTriState", _ContentWindowVisiblityTriState);
			_AutoInsertContentLegends = readerHelper.GetAttribute("AutoInsertContentLegends", base.AutoInsertContentLegends);
			// The undo state follows the loaded UseUndo. A failure is traced and not rethrown, so
			// the child elements are still read.
			try
			{
				if (Document != null)
				{
					Document.UpdateUndoEnabled();
				}
			}
			catch (Exception exc)
			{
				TraceHelper.TraceError("UpdateUndoEnabled", exc, true);
			}
			// Child elements are read after all attributes, with no handler given.
			readerHelper.ReadElements(null);
		}
		/// <summary>
		/// Writes every document copy regardless of the ShouldSerialize methods, then calls
		/// WriteBaseClass with no writer callback.
		/// </summary>
		public void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper writerHelper = new LTXmlWriterHelper(writer);
			writerHelper.WriteAttributeString("PreserveAnalysisFilter", PreserveAnalysisFilter);
			writerHelper.WriteAttributeString("UseUndo", _UseUndo);
			writerHelper.WriteAttributeString("SignatureScaleAdaptionWeight", _SignatureScaleAdaptionWeight);
			writerHelper.WriteAttributeString("EnableZoomDependentVisibilities", _EnableZoomDependentVisibilities);
			writerHelper.WriteAttributeString("ScaleCalculationMode", _ScaleCalculationMode);
			writerHelper.WriteAttributeString("ContentWindowVisiblityTriState", _ContentWindowVisiblityTriState);
			writerHelper.WriteAttributeString("AutoInsertContentLegends", _AutoInsertContentLegends);
			writerHelper.WriteBaseClass(null);
		}
		public override void Dispose()
		{
			base.Dispose();
		}
	}
}
