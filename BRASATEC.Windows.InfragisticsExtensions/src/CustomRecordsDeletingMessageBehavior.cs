/*
 * Replaces the grid's delete confirmation with a Yes/No message box whose wording comes from two
 * bindable strings. While attached it handles RecordsDeleting and turns off the grid's own prompt.
 * It picks the text by record count and cancels the deletion when the answer is No.
 */
using Infragistics.Windows.Controls.Events;
using Infragistics.Windows.DataPresenter.Events;
using System.Linq;
using System.Windows;
using System.Windows.Interactivity;

namespace BRASATEC.Windows.InfragisticsExtensions
{
    /// <summary>
    /// Provides a behavior that customizes the message displayed when an XamDataGrid deletes one or more records.
    /// </summary>
    public class CustomRecordsDeletingMessageBehavior : Behavior<XamDataGridEx>
    {
        /// <summary>
        /// Identifies the DeleteSingleRecordPrompt dependency property.
        /// </summary>
        public static readonly DependencyProperty DeleteSingleRecordPromptProperty = DependencyProperty.Register(nameof(DeleteSingleRecordPrompt), typeof(string), typeof(CustomRecordsDeletingMessageBehavior), new FrameworkPropertyMetadata("You have selected 1 record for deletion. Choose Yes to delete the record or No to exit."));
        /// <summary>
        /// Identifies the DeleteMultipleRecordsPrompt dependency property.
        /// </summary>
        public static readonly DependencyProperty DeleteMultipleRecordsPromptProperty = DependencyProperty.Register(nameof(DeleteMultipleRecordsPrompt), typeof(string), typeof(CustomRecordsDeletingMessageBehavior), new FrameworkPropertyMetadata("You have selected {0} records for deletion.\nChoose Yes to delete the records or No to exit."));

        /// <summary>
        /// Gets or sets the message displayed if removing a single record
        /// </summary>
        public string DeleteSingleRecordPrompt
        {
            get { return (string)GetValue(DeleteSingleRecordPromptProperty); }
            set { SetValue(DeleteSingleRecordPromptProperty, value); }
        }

        /// <summary>
        /// Gets or sets the message displayed if removing multiple record
        /// </summary>
        public string DeleteMultipleRecordsPrompt
        {
            // This is a composite format string whose {0} receives the record count. For example,
            // 3 records give "You have selected 3 records for deletion." followed by the second
            // line.
            get { return (string)GetValue(DeleteMultipleRecordsPromptProperty); }
            set { SetValue(DeleteMultipleRecordsPromptProperty, value); }
        }

        /// <summary>
        /// Called when the behavior is attached to the UI element.
        /// </summary>
        protected override void OnAttached()
        {
            AssociatedObject.RecordsDeleting += RecordsDeleting;
            base.OnAttached();
        }

        /// <summary>
        /// Called when the behavior is detached from the element.
        /// </summary>
        protected override void OnDetaching()
        {
            AssociatedObject.RecordsDeleting -= RecordsDeleting;
            base.OnDetaching();
        }

        // Shows the message to the user.
        private void RecordsDeleting(object sender, RecordsDeletingEventArgs e)
        {
            // Switched off before asking, so the user sees only this message box and not the
            // grid's prompt as well.
            e.DisplayPromptMessage = false;

            string promptMessage = DeleteSingleRecordPrompt;
            int count = e.Records.Count();
            // Zero or one record uses the single-record text as is, without formatting, so a {0}
            // in it would show literally.
            if (count > 1)
            {
                promptMessage = string.Format(DeleteMultipleRecordsPrompt, count);
            }

            // Only No sets Cancel; any other result lets the deletion go ahead.
            if (Infragistics.Windows.Utilities.ShowMessageBox(AssociatedObject, promptMessage, "Remove", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                e.Cancel = true;
        }
    }
}
