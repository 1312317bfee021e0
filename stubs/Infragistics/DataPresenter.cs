// Stand-in for the Infragistics WPF data grid (Infragistics.Windows.DataPresenter), which is not served here. A plain
// stand-in with only the types and members this project uses, so that its code compiles and its logic can be followed:
// records, cells, selection and the events the behaviours handle. It renders nothing of its own.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Windows.Controls;
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.Editors.Events;

namespace Infragistics.Windows.Controls
{
    public enum SelectionType { Default, None, Single, Extended, ExtendedAutoDrag }
}

namespace Infragistics.Windows.Controls.Events
{
    public class CancelableRoutedEventArgs : RoutedEventArgs
    {
        public bool Cancel { get; set; }
    }
}

namespace Infragistics.Windows.Helpers
{
    // Named by the project's usings; nothing of it is used.
    internal static class NamespacePlaceholder
    {
    }
}

namespace Infragistics.Windows.DataPresenter
{
    public class Record
    {
        /// <summary>
        /// Setting this only stores the flag, so SelectedItems.Records does not change, unlike the
        /// Infragistics grid, where a selected record appears in SelectedItems.
        /// </summary>
        public bool IsSelected { get; set; }
        public virtual bool IsDataRecord => false;
    }

    public class Cell
    {
        public Cell(DataRecord record, string fieldName) { Record = record; FieldName = fieldName; }
        public DataRecord Record { get; }
        public string FieldName { get; }
        public object Value { get; set; }
    }

    public class DataRecord : Record
    {
        public override bool IsDataRecord => true;
        public bool? IsFilteredOut { get; set; }
        public List<Cell> Cells { get; } = new List<Cell>();
        public object DataItem { get; set; }
    }

    public class FieldLayoutSettings
    {
        public SelectionType SelectionTypeRecord { get; set; }
    }

    public class SelectedItemsCollection
    {
        public ObservableCollection<Record> Records { get; } = new ObservableCollection<Record>();
    }

    public class DataPresenterBase : Control
    {
        public ObservableCollection<Record> Records { get; } = new ObservableCollection<Record>();
        public Record ActiveRecord { get; set; }
        public Cell ActiveCell { get; set; }
        public FieldLayoutSettings FieldLayoutSettings { get; set; } = new FieldLayoutSettings();
        public SelectedItemsCollection SelectedItems { get; } = new SelectedItemsCollection();

        /// <summary>
        /// Nothing in this stub raises these events, since it has no editing or deleting of its
        /// own, whereas the Infragistics grid raises them when the user edits or deletes.
        /// </summary>
        public event EventHandler<EditModeStartedEventArgs> EditModeStarted;
        public event EventHandler<RecordsDeletingEventArgs> RecordsDeleting;
        public event EventHandler<CellUpdatedEventArgs> CellUpdated;

        protected virtual void OnEditModeStarted(EditModeStartedEventArgs e) => EditModeStarted?.Invoke(this, e);
        protected virtual void OnRecordsDeleting(RecordsDeletingEventArgs e) => RecordsDeleting?.Invoke(this, e);
        protected virtual void OnCellUpdated(CellUpdatedEventArgs e) => CellUpdated?.Invoke(this, e);
    }

    public class XamDataGrid : DataPresenterBase
    {
    }

    public class DataRecordPresenter : Control
    {
        public DataPresenterBase DataPresenter { get; set; }
        public Record Record { get; set; }
    }
}

namespace Infragistics.Windows.DataPresenter.Events
{
    public class RecordsDeletingEventArgs : Infragistics.Windows.Controls.Events.CancelableRoutedEventArgs
    {
        public RecordsDeletingEventArgs(IEnumerable<DataRecord> records) { Records = records; }
        public IEnumerable<DataRecord> Records { get; }
        public bool DisplayPromptMessage { get; set; } = true;
    }

    public class CellUpdatedEventArgs : EventArgs
    {
        public CellUpdatedEventArgs(Cell cell) { Cell = cell; }
        public Cell Cell { get; }
    }
}
