/*
 * Selects and activates the grid record under a mouse click. Invoke climbs the visual tree from
 * the clicked element to its DataRecordPresenter. It then queues the selection change at
 * ApplicationIdle priority, which runs only after the click's own handling has finished.
 */
using Infragistics.Windows.DataPresenter;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Threading;

namespace BRASATEC.Windows.InfragisticsExtensions
{
    /// <summary>
    /// Provides an action that is executed when a record is activated.
    /// </summary>
    public class RecordActivationAction : TargetedTriggerAction<XamDataGridEx>
    {
        /// <summary>
        /// Invokes the action when a record is activated.
        /// </summary>
        protected override void Invoke(object parameter)
        {
            // Get the DataRecordPresenter
            DependencyObject drpParent = Infragistics.Windows.Utilities.GetAncestorFromType((parameter as MouseButtonEventArgs).OriginalSource as DependencyObject, typeof(DataRecordPresenter), true);
            // The trigger must pass MouseButtonEventArgs. When the click did not land inside a
            // record presenter, drp is null and the click is ignored.
            DataRecordPresenter drp = drpParent as DataRecordPresenter;

            if (drp != null)
            {
                // Need to do this after the event is done - at the application idle level because the event may need to cancel the edit from the click
                Dispatcher.BeginInvoke(
                    new System.Action(
                        () =>
                        {
                            // If the record is already selected, don't do anything as it may have been part of a multi-select
                            if (!drp.DataPresenter.SelectedItems.Records.Contains(drp.Record))
                            {
                                // Clicking an unselected record drops the other selections, while
                                // clicking a selected one keeps the group. Either way the clicked
                                // record becomes active and selected.
                                drp.DataPresenter.SelectedItems.Records.Clear();
                            }
                            drp.DataPresenter.ActiveRecord = drp.Record;
                            drp.DataPresenter.ActiveRecord.IsSelected = true;
                        }
                    ),
                    DispatcherPriority.ApplicationIdle, null);
            }
        }
    }
}
