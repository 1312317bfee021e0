/*
 * Code-behind for a ribbon menu tool that holds segment check boxes, a text filter and a settings
 * button. Its dependency properties let the host bind the settings and segments-changed commands,
 * their parameters, an Exercise object and an item-enabled flag. Click handlers inside the menu
 * set IsOpen back to true, so the drop-down stays open while the user works in it. Only a click on
 * the tool itself closes it. Check-box clicks run the bound SegmentsChangedCommand, while the
 * settings click only fills SettingsCommandParameter for the command to use.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Infragistics.Windows.Ribbon;

namespace BRASATEC.Windows.Data.Segmentation
{
    public partial class SegmentMenuTool
    {
        public static readonly DependencyProperty SettingsCommandProperty = DependencyProperty.Register("SettingsCommand", typeof(ICommand), typeof(SegmentMenuTool));

        public static DependencyProperty SettingsCommandParameterProperty = DependencyProperty.Register("SettingsCommandParameter", typeof(object), typeof(SegmentMenuTool));

        public static readonly DependencyProperty SegmentsChangedCommandProperty = DependencyProperty.Register("SegmentsChangedCommand", typeof(ICommand), typeof(SegmentMenuTool));
        
        public static DependencyProperty SegmentsChangedCommandParameterProperty = DependencyProperty.Register("SegmentsChangedCommandParameter", typeof(object), typeof(SegmentMenuTool));

        public static DependencyProperty ExerciseProperty = DependencyProperty.Register("Exercise", typeof(object), typeof(SegmentMenuTool));

        /// <summary>
        /// Defaults to false, so the flag reads false until the host sets or binds it.
        /// </summary>
        public static DependencyProperty AreItemsEnabledProperty = DependencyProperty.Register("AreItemsEnabled", typeof(bool), typeof(SegmentMenuTool), new PropertyMetadata(false));

        #region Constructors
        
        public SegmentMenuTool()
        {
            this.InitializeComponent();
        }

        #endregion

        #region Dependency properties


        public ICommand SettingsCommand
        {
            get => (ICommand)GetValue(SettingsCommandProperty);
            set => SetValue(SettingsCommandProperty, value);
        }

        public object SettingsCommandParameter
        {
            get => GetValue(SettingsCommandParameterProperty);
            set => SetValue(SettingsCommandParameterProperty, value);
        }

        public ICommand SegmentsChangedCommand
        {
            get => (ICommand)this.GetValue(SegmentsChangedCommandProperty);
            set => this.SetValue(SegmentsChangedCommandProperty, value);
        }

        public object SegmentsChangedCommandParameter
        {
            get => GetValue(SegmentsChangedCommandParameterProperty);
            set => SetValue(SegmentsChangedCommandParameterProperty, value);
        }

        public object Exercise
        {
            get => GetValue(ExerciseProperty);
            set => SetValue(ExerciseProperty, value);
        }

        public bool AreItemsEnabled
        {
            get => (bool)GetValue(AreItemsEnabledProperty);
            set => SetValue(AreItemsEnabledProperty, value);
        }

        #endregion

        /// <summary>
        /// A click on the tool while its drop-down is open closes it. The other handlers reopen it,
        /// so clicks on the inner content do not dismiss the menu.
        /// </summary>
        void SegmentsMenuTool_OnClick(object sender, RoutedEventArgs e)
        {
            if (SegmentsMenuTool.IsOpen)
            {
                SegmentsMenuTool.IsOpen = false;
            }
        }

        private void ClearFilterButton_OnClick(object sender, RoutedEventArgs e)
        {
            SegmentsMenuTool.IsOpen = true;
            // The clear button's Tag must hold the filter TextBox it clears. Focus goes back to
            // that box so the user can type a new filter at once.
            var textbox = (sender as Button).Tag as TextBox;
            textbox.Text = string.Empty;
            textbox.Focus();
        }

        private void SettingsButton_Click(object sender, RoutedEventArgs e)
        {
            SegmentsMenuTool.IsOpen = true;
            // Handed on to the settings command, which opens its dialog over this window or tool.
            SettingsCommandParameter = new WindowAndMenuToolObject { Window = Window.GetWindow(this), Tool = this };
        }
        private void SegmentsCheckBox_OnClick(object sender, RoutedEventArgs e)
        {
            SegmentsMenuTool.IsOpen = true;
            // The command runs only when one is bound and CanExecute accepts the parameter;
            // otherwise the click changes just the check box.
            if (SegmentsChangedCommand != null && SegmentsChangedCommand.CanExecute(SegmentsChangedCommandParameter))
            {
                SegmentsChangedCommand.Execute(SegmentsChangedCommandParameter);
            }
        }
        private void SegmentsParentCheckBox_OnClick(object sender, RoutedEventArgs e)
        {
            SegmentsMenuTool.IsOpen = true;
            var checkBox = (CheckBox) sender;
            // A three-state check box can be clicked into the indeterminate null state. Turning
            // that into false means a user click only checks or unchecks the parent, which leaves
            // null for the mixed state the view model derives from the sub-categories.
            if (!checkBox.IsChecked.HasValue)
            {
                checkBox.IsChecked = false;
            }
            if (SegmentsChangedCommand != null && SegmentsChangedCommand.CanExecute(SegmentsChangedCommandParameter))
            {
                SegmentsChangedCommand.Execute(SegmentsChangedCommandParameter);
            }
        }
    }
}
