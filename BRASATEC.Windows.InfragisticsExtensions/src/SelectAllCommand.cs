/*
 * Provides a command that takes a XamDataGrid as its parameter, selects each record in its Records
 * collection that is a data record and not filtered out, and deselects the rest. It switches
 * record selection to Extended while doing so, then restores the grid's previous setting.
 */
using Infragistics.Windows;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.Editors;
using Infragistics.Windows.Helpers;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;
using UI = Infragistics.Windows.Utilities;

namespace BRASATEC.Windows.InfragisticsExtensions
{
    public class SelectAllCommand : ICommand
    {
        public bool CanExecute(object parameter)
        {
            return true;
        }

        /// <summary>
        /// The command is always executable, so no change is ever signalled and subscribers are
        /// discarded.
        /// </summary>
        public event EventHandler CanExecuteChanged { add { } remove { } }

        public void Execute(object parameter)
        {
            IterateRecords(parameter);
        }

        public void IterateRecords(object sender)
        {
            XamDataGrid grid = (XamDataGrid)sender;
            // With no active record, the first record, and its first cell when it is a data record
            // (not a group header), become active before selection starts.
            if (grid.ActiveRecord == null && grid.Records.Count > 0)
            {
                grid.ActiveRecord = grid.Records[0];
                if (grid.Records[0] is DataRecord first)
                    grid.ActiveCell = first.Cells[0];
            }
            var recordSelectionType = grid.FieldLayoutSettings.SelectionTypeRecord;
            if (recordSelectionType != Infragistics.Windows.Controls.SelectionType.Extended)
            {
                grid.FieldLayoutSettings.SelectionTypeRecord = Infragistics.Windows.Controls.SelectionType.Extended;
            }

            foreach (var rec in grid.Records)
            {
                // Non-data records are deselected; a null IsFilteredOut does not equal true, so
                // such a record is selected.
                rec.IsSelected = rec.IsDataRecord && ((DataRecord)rec).IsFilteredOut != true;
            }
            // Restores the selection type captured before the switch.
            grid.FieldLayoutSettings.SelectionTypeRecord = recordSelectionType;
        }
    }

}
