/*
 * A ribbon menu tool whose bindable settings are WPF dependency properties: two commands with
 * their parameters, an exercise object and a flag for enabling items. The click handlers decide
 * whether the dropdown stays open. A click on the menu tool closes it, while the clear-filter,
 * settings and radio-button clicks set it open again. The settings click also puts the host window
 * and this tool into SettingsCommandParameter.
 */
using Infragistics.Windows.Ribbon;
using System.CodeDom.Compiler;
using System.Linq.Expressions;
using System.Runtime.Versioning;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;

namespace BRASATEC.Windows.Data.Segmentation
{
    /// <summary>
    /// Pairs a window with a menu tool so both can travel as one command parameter. Being internal,
    /// only code in this assembly can read its members.
    /// </summary>
    internal class WindowAndMenuToolObject
    {
        public Window Window { get; set; }
        public MenuTool Tool { get; set; }
    }

    /// <summary>
    /// Interaction logic for WeightingMenuTool.xaml
    /// </summary>
    public partial class WeightingMenuTool : MenuTool
    {
        #region Command Properties

        /// <summary>
        /// Registered without metadata, so the value is null until a binding or setter supplies a
        /// command.
        /// </summary>
        public static readonly DependencyProperty SettingsCommandProperty =
            DependencyProperty.Register("SettingsCommand", typeof (ICommand), typeof (WeightingMenuTool));

        public ICommand SettingsCommand
        {
            get { return (ICommand) GetValue(SettingsCommandProperty); }
            set { SetValue(SettingsCommandProperty, value); }
        }

        public static DependencyProperty SettingsCommandParameterProperty =
            DependencyProperty.Register("SettingsCommandParameter", typeof (object), typeof (WeightingMenuTool));

        public object SettingsCommandParameter
        {
            get { return GetValue(SettingsCommandParameterProperty); }
            set { SetValue(SettingsCommandParameterProperty, value); }
        }

        public static readonly DependencyProperty WeightsChangedCommandProperty =
            DependencyProperty.Register("WeightsChangedCommand", typeof (ICommand), typeof (WeightingMenuTool));

        public ICommand WeightsChangedCommand
        {
            get { return (ICommand) GetValue(WeightsChangedCommandProperty); }
            set { SetValue(WeightsChangedCommandProperty, value); }
        }

        public static DependencyProperty WeightsChangedCommandParameterProperty =
            DependencyProperty.Register("WeightsChangedCommandParameter", typeof (object), typeof (WeightingMenuTool));

        public object WeightsChangedCommandParameter
        {
            get { return GetValue(WeightsChangedCommandParameterProperty); }
            set { SetValue(WeightsChangedCommandParameterProperty, value); }
        }

        /// <summary>
        /// Typed as object, so any value can be bound here and nothing in this class reads it.
        /// </summary>
        public static DependencyProperty ExerciseProperty = DependencyProperty.Register("Exercise", typeof (object),
            typeof (WeightingMenuTool));

        public object Exercise
        {
            get { return GetValue(ExerciseProperty); }
            set { SetValue(ExerciseProperty, value); }
        }

        /// <summary>
        /// Unlike the other properties, this one has metadata giving it a default of false.
        /// </summary>
        public static DependencyProperty AreItemsEnabledProperty = DependencyProperty.Register("AreItemsEnabled",
            typeof (bool), typeof (WeightingMenuTool), new PropertyMetadata(false));

        public bool AreItemsEnabled
        {
            get { return (bool) GetValue(AreItemsEnabledProperty); }
            set { SetValue(AreItemsEnabledProperty, value); }
        }

        #endregion


        public WeightingMenuTool()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Closes the dropdown only if it is open, so a click on an already closed tool changes
        /// nothing.
        /// </summary>
        private void WeightMenuTool_OnClick(object sender, RoutedEventArgs e)
        {
            //close on go to variable.  This occurs because once we select a variable we update the binding 
            //and go to page.  We really don't want to stay in the menu.
            if (WeightMenuTool.IsOpen)
            {
                WeightMenuTool.IsOpen = false;
            }
        }

        private void ClearFilterButton_OnClick(object sender, RoutedEventArgs e)
        {
            WeightMenuTool.IsOpen = true; // we want to stay open here
            // This needs the sender to be a Button whose Tag holds a TextBox. If it is not, the
            // as-casts yield null and a NullReferenceException follows on the next lines.
            var txtBox = (sender as Button).Tag as TextBox;
            txtBox.Text = string.Empty;
            // Focus goes back to the cleared box so the user can type a new filter at once.
            txtBox.Focus();
        }

        private void SettingsButton_Click(object sender, RoutedEventArgs e)
        {
            WeightMenuTool.IsOpen = true; // we want to stay open here
            // Handed on to the settings command, which opens its dialog over this window or tool.
            SettingsCommandParameter = new WindowAndMenuToolObject { Window = Window.GetWindow(this), Tool = this };
        }

        private void WeightRadioButton_OnClick(object sender, RoutedEventArgs e)
        {
            WeightMenuTool.IsOpen = true; // we want to stay open here
        }
    }
}
