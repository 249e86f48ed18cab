/*
 * Contract for named, captioned components that are XML-serializable and disposable. They raise
 * Changed with a ChangeCategory, and the interface also defines the delete and error-state
 * interfaces. ChangeCategory is a bit-flag enum in which many names are aliases of one base bit or
 * of a combination of bits, so several names can share a single value. ErrorSeverity likewise maps
 * several names onto Information and Critical.
 */
using System;
using System.Xml.Serialization;

using BriveVik.Common.Collections;
using static BriveVik.Common.Resources;
using BriveVik.Common.CommandSupport;

namespace BriveVik.Common.ComponentModel
{
	public interface ILTComponent : IXmlSerializable, IDisposable
	{
		string Name { get; set; }
		string Caption { get; set; }
		event LTComponentChangedEventHandler Changed;

		/// <summary>
		/// Marks a component as deleted, separately from disposal, which IsDisposed and the
		/// Disposed event report.
		/// </summary>
		bool Deleted { get; set; }

		event EventHandler Disposed;
		bool IsDisposed { get; }
	}


	/// <summary>
	/// Test membership with a mask, for example (c &amp; StructuralChange) != 0.
	/// HasFlag(NothingChanged) is true for any value, because the mask is zero.
	/// </summary>
	[Flags]
	public enum ChangeCategory : int
	{
		NothingChanged         = 0x00000000,
		NameChanged            = 0x00000001,
		CaptionChanged         = 0x00000002,
		DeleteStateChanged     = 0x00000004,
		VisibilityChanged      = 0x00000008,
		SelectionChanged       = 0x00000010,
		/// <summary>
		/// 0x0000FF00 covers the bits from InsertChange 0x100 to UnspecificStructuralChange 0x1000,
		/// so any one of them counts as structural.
		/// </summary>
		StructuralChange       = 0x0000FF00,
		InsertChange           = 0x00000100,
		RemoveChange           = 0x00000200,
		MovedChange            = 0x00000400,
		ChildInsertChange      = 0x00000800,
		UnspecificStructuralChange = 0x00001000,
		IconChanged            = 0x00010000,
		VisualOutputChanged    = 0x00020000,
		PropertyChanged        = 0x00040000,
		ReadyStateChenged      = 0x00080000,
		ProgrammaticChange     = 0x00100000,
		ErrorStateChanged      = 0x00200000,
		UnspecificChange       = 0x10000000,
		ExtendedChange         = 0x20000000,
		/// <summary>
		/// 0x0FFFFFFF holds every bit below 0x10000000, so it excludes UnspecificChange and
		/// ExtendedChange.
		/// </summary>
		AllChanged             = 0x0FFFFFFF,

		// Further kinds of change the callers raise.
		Data                   = 0x00400000,
		ConnectionChanged      = 0x00800000,

		// Other names the callers use for the values above.
		Deleted                = DeleteStateChanged,
		Visibility             = VisibilityChanged,
		Property               = PropertyChanged,
		/// <summary>
		/// DisplayInfo is 0x2 | 0x10000 = 0x10002.
		/// </summary>
		DisplayInfo            = CaptionChanged | IconChanged,
		Visual                 = VisualOutputChanged,
		Geometry               = VisualOutputChanged,
		DataSettings           = PropertyChanged,
		Mandatory              = PropertyChanged,
		Run                    = PropertyChanged,
		Modified               = UnspecificChange,
		All                    = AllChanged,
		Everything             = AllChanged,
		Delete                 = DeleteStateChanged,
		VisibilityFlag         = VisibilityChanged,
		Selection              = SelectionChanged,
		ComponentInserted      = InsertChange,
		ComponentRemoved       = RemoveChange,
		ReorderComponents      = MovedChange,
		Error                  = ErrorStateChanged,
		WhcInvalidate          = VisualOutputChanged,
		Host                   = VisualOutputChanged,
		HostDisplay            = SelectionChanged,

		// Kinds of change raised by the analyses, layers and elements.
		LegendEntries          = 0x00000020,
		EditingState           = 0x00000040,
		TransactionRecommended = 0x00000080,
		RefreshLinkedLayers    = 0x01000000,
		ExtendExpiration       = 0x02000000,
		LayoutDataHolder       = 0x04000000,
		PointObjectInteractionExpiration = 0x08000000,

		// Further names the callers use for the values above.
		None                   = NothingChanged,
		Name                   = NameChanged,
		comp                   = CaptionChanged,
		ProjectionVisible      = VisibilityChanged,
		Structural             = StructuralChange,
		StructureOfChilds      = StructuralChange,
		AllStructural1         = StructuralChange,
		LayerSet               = UnspecificStructuralChange,
		OptionsHierarchyChanged = UnspecificStructuralChange,
		Changed                = PropertyChanged,
		Value                  = PropertyChanged,
		RuntimeValue           = PropertyChanged,
		ObjectState            = PropertyChanged,
		General                = PropertyChanged,
		Normal                 = PropertyChanged,
		Special                = PropertyChanged,
		User                   = PropertyChanged,
		LayerConfiguration     = PropertyChanged,
		Display                = VisualOutputChanged,
		Appearance             = VisualOutputChanged,
		/// <summary>
		/// VisualAppearance is 0x20000 | 0x400000 = 0x420000, the same value as RefreshContent
		/// below.
		/// </summary>
		VisualAppearance       = VisualOutputChanged | Data,
		DisplayAspects         = VisualOutputChanged,
		ThemeDraw              = VisualOutputChanged,
		FeatureRendering       = VisualOutputChanged,
		Color                  = VisualOutputChanged,
		Image                  = VisualOutputChanged,
		ForegroundImageChanged = VisualOutputChanged,
		Moving                 = VisualOutputChanged,
		/// <summary>
		/// LayoutAndDisplay is 0x40000 | 0x20000 = 0x60000, equal to Classification and
		/// Klassifizierung.
		/// </summary>
		LayoutAndDisplay       = PropertyChanged | VisualOutputChanged,
		Classification         = PropertyChanged | VisualOutputChanged,
		Klassifizierung        = Classification,
		DataRepresentation     = Data,
		Metric                 = Data,
		Datum                  = Data,
		DataDisplayRange       = Data,
		TableObject            = Data,
		TemporaryData          = Data,
		RefreshContent         = Data | VisualOutputChanged,
		ReadyState             = ReadyStateChenged,
		ErrorState             = ErrorStateChanged,
		Internal               = ProgrammaticChange,
		Unknown                = UnspecificChange,
		External               = ExtendedChange,
		Any                    = AllChanged,

		// Names the territory planning (063) tests for.
		Created                = InsertChange,
		RenameItem             = CaptionChanged,
		/// <summary>A change that decides which commands a structure offers: it was deleted or restored.</summary>
		CommandRelevant        = DeleteStateChanged,
	}

	/// <summary>
	/// Reports whether a component may be deleted.
	/// </summary>
	public interface IAllowDelete
	{
		bool CanDelete { get; }
	}

	/// <summary>
	/// Performs deletion itself, using the given CustomizedDeleteArgs.
	/// </summary>
	public interface ICustomizedDelete
	{
		void DoDelete( CustomizedDeleteArgs a );
	}

	/// <summary>
	/// HasErrors answers quickly, and GetErrors lists the individual ErrorStateItem entries.
	/// </summary>
	public interface IErrorState
	{
		bool HasErrors();
		System.Collections.Generic.IEnumerable<ErrorStateItem> GetErrors();
	}

	/// <summary>
	/// Values rise from None 0 to Critical 4, so severities can be compared numerically. Error,
	/// Fatal, FatalError and Stop all equal Critical, and Info equals Information.
	/// </summary>
	public enum ErrorSeverity
	{
		None,
		Success,
		Information,
		Warning,
		Critical,
		Info = Information,
		Error = Critical,
		Fatal = Critical,
		FatalError = Critical,
		Stop = Critical
	}
}
