/*
 * Flags the grid's data context as changed whenever a cell is updated, by setting a public IsDirty
 * property through reflection. Any view model with such a property works without sharing an
 * interface. The handler is subscribed on attach and removed on detach.
 */
using Infragistics.Windows.DataPresenter.Events;
using System.Reflection;
using System.Windows;
using System.Windows.Interactivity;

namespace BRASATEC.Windows.InfragisticsExtensions
{
    /// <summary>
    /// Provides a behavior that sets a view model to the dirty state when a cell is updated.
    /// </summary>
    public class CellUpdateDirtyBehavior : Behavior<XamDataGridEx>
    {
        /// <summary>
        /// Called when the behavior is attached to the UI element.
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.CellUpdated += CellUpdated;
        }

        /// <summary>
        /// Called when the behavior is detached from the element.
        /// </summary>
        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.CellUpdated -= CellUpdated;
        }

        /// <summary>
        /// Updates a view model to the dirty state when a cell is updated.
        /// </summary>
        private void CellUpdated(object sender, CellUpdatedEventArgs e)
        {
            object model = (AssociatedObject as FrameworkElement).DataContext;
            // The DataContext is read at each update, so a context swapped in later is still
            // flagged. A null context, or one without a public writable instance IsDirty, is left untouched.
            PropertyInfo info = model?.GetType().GetProperty("IsDirty", BindingFlags.Instance | BindingFlags.Public);
            if (null != info && info.CanWrite)
            {
                info.SetValue(model, true, null);
            }
        }
    }
}
