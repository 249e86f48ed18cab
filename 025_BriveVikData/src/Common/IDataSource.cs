using System;
using System.Collections.Generic;
using System.ComponentModel;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.Utilities;
using BriveVik.Data.Common.Interfaces;
using BriveVik.Services;

namespace BriveVik.Data.Common
{
  /// <summary>
  /// Before, Commit and After members let listeners act around a change. Removal has no After
  /// member and added properties have no Commit member.
  /// </summary>
  public enum ExtendedListChangedType
  {
    BeforeItemAdded,
    CommitItemAdded,
    AfterItemAdded,
    BeforeRemove,
    CommitRemove,
    BeforeItemChanged,
    CommitItemChanged,
    AfterItemChanged,

    BeforePropertyAdded,
    AfterPropertyAdded,
    BeforePropertyChanged,
    AfterPropertyChanged,
    BeforePropertyRemoved,
    AfterPropertyRemoved,

    BeginBatchUpdate,
    EndBatchUpdate,

    Invalidate,
    RowStateChanged,

    // wird erzeugt, wenn die DataSource aus dem Datenbestand aktualisiert wird.
    DataRefresh,

    // Changes without a counterpart above.
    CurrentChanging,
    CurrentChanged,
    PreviewPropertyDescriptorChanged,
    DisplayDependentPropertiesUpdated,
    DataBatchUpdateCanceled,
    TransactionCommitted,
    TransactionRollback,

    // Other names used for the same changes.
    ItemAdding = BeforeItemAdded,
    ItemAdded = CommitItemAdded,
    ItemAddedCompleted = AfterItemAdded,
    ItemChanging = BeforeItemChanged,
    ItemChanged = AfterItemChanged,
    ItemDeleting = BeforeRemove,
    ItemDeleted = CommitRemove,
    BeforeItemDeleted = BeforeRemove,
    AfterItemDeleted = CommitRemove,
    AfterRemoveComplete = BeforeRemove,
    BeginDataBatchUpdate = BeginBatchUpdate,
    BeginDataTransfer = BeginBatchUpdate,
    EndDataBatchUpdate = EndBatchUpdate,
    EndBatchUpdated = EndBatchUpdate,
    DataBatchUpdateEnd = EndBatchUpdate,
    EndDataTransfer = EndBatchUpdate,
    ItemStateChanged = RowStateChanged,
    MultipleChanges = Invalidate,
    Complete = DataRefresh,
  }

  /// <summary>
  /// Interface für ByBind und Grid-Elemente
  /// ...Zurzeit implementieren das ByBind Interface ja auch Grid-Elemente, Grid implementiert
  /// dieses Interface für die anderen UI-Elemente; .IBindingList:AddNew muss für die Syncronisierung
  /// implementiert werden, wenn hier Services verwendet werden.
  /// </summary>
  public interface IDataSource : ILTComponent, IBindingList, ITypedList, IPrimaryKey, IColumnCollection, IExtendedBindingList, IExtendedListChanged
  {
    void Requery();
    void Reset();

    /// <summary>
    /// Pair with EndDataBatchUpdate; DataBatchUpdateRunning reports whether a batch is open.
    /// </summary>
    void BeginDataBatchUpdate();
    bool DataBatchUpdateRunning { get; }
    void EndDataBatchUpdate();

    bool CanGetData { get; }

    /// <summary>
    /// Gibt an, ob ein bestimmter Index am Ende der Liste eingefügt werden muss,
    /// weil dort ein neuer Datensatz für die Eingabe reserviert wurde.
    /// </summary>
    int AddNewRowIndex { get; }

    /// <summary>
    /// Wrapped sources, if any.
    /// </summary>
    IEnumerable<object> InnerDataSources { get; }
  }


}
