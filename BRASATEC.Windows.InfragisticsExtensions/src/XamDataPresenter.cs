/*
 * Lets a data presenter carry adorner settings through an attached property, and supplies a
 * content control shown over a cell while it is edited. Assigning the property detaches the old
 * settings and attaches the new ones to that presenter. The control must be attached to a
 * presenter before it is used: each time editing starts or its data context changes, it becomes
 * visible again, and the Close command or Close method collapses it.
 */
using Infragistics.Windows;
using Infragistics.Windows.DataPresenter;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;



namespace BRASATEC.Windows.InfragisticsExtensions
{
    public class XamDataPresenterExtensions
    {
        public static readonly DependencyProperty FieldAdornerSettingsProperty =
        DependencyProperty.RegisterAttached("FieldAdornerSettings", typeof(FieldAdornerSettings),
        typeof(XamDataPresenterExtensions), new UIPropertyMetadata(null,
        new PropertyChangedCallback(OnFieldAdornerSettingsChanged)));

        public static FieldAdornerSettings GetFieldAdornerSettings(DependencyObject target)
        {
            return (FieldAdornerSettings)target.GetValue(FieldAdornerSettingsProperty);
        }

        public static void SetFieldAdornerSettings(DependencyObject target, FieldAdornerSettings value)
        {
            target.SetValue(FieldAdornerSettingsProperty, value);
        }

        private static void OnFieldAdornerSettingsChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            // Because of this cast, the property can only be set on a DataPresenterBase; on any
            // other element the change throws InvalidCastException.
            OnFieldAdornerSettingsChanged((DataPresenterBase)o, (FieldAdornerSettings)e.OldValue, (FieldAdornerSettings)e.NewValue);
        }

        private static void OnFieldAdornerSettingsChanged(DataPresenterBase presenter, FieldAdornerSettings oldvalue, FieldAdornerSettings newvalue)
        {
            // Detaches the old settings before attaching the new ones; either value is null when
            // the property is first set or is cleared.
            oldvalue?.Detach();
            newvalue?.Attach(presenter);
        }

    }

    public class XamDataPresenterFieldAdorner : ContentControl, IXamDataPresenterFieldAdorner
    {
        static XamDataPresenterFieldAdorner()
        {
            // Makes the control take its default template from a style keyed by its own type.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(XamDataPresenterFieldAdorner), new FrameworkPropertyMetadata(typeof(XamDataPresenterFieldAdorner)));
        }
        public XamDataPresenterFieldAdorner()
        {
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Close, Close, CanClose));
            DataContextChanged += XamDataPresenterFieldAdorner_DataContextChanged;
        }

        public DataPresenterBase Presenter { get; private set; }
        public Cell AdornedCell { get; private set; }
        /// <summary>
        /// Closed simply means not Visible, so Hidden also counts as closed; closing collapses the
        /// control, so it takes no layout space.
        /// </summary>
        public bool IsClosed
        {
            get { return Visibility != Visibility.Visible; }
            private set
            {
                Visibility = value ? Visibility.Collapsed : Visibility.Visible;
                // Hands keyboard focus back to the grid when the panel disappears while holding
                // it; this reads Presenter, so Attach must have run.
                if (value && IsKeyboardFocusWithin)
                {
                    Presenter.Focus();
                }
            }
        }
        public void Close()
        {
            IsClosed = true;
        }
        public bool IsAttached { get; set; }
        public void Attach(DataPresenterBase presenter)
        {
            Presenter = presenter ?? throw new ArgumentNullException("presenter");

            // Every new edit in the presenter reopens a closed adorner.
            Presenter.EditModeStarted +=
            (sender, e) =>
            {
                if (IsClosed) IsClosed = false;
            };
            IsAttached = true;
        }

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            // Walks up from the clicked element, stopping at this control, to find a TextBox the
            // click landed in.
            if (Utilities.GetAncestorFromType(e.OriginalSource as DependencyObject, typeof(TextBox), false, this) is TextBox textBox)
            {
                if (!textBox.IsFocused)
                {
                    textBox.Focus();
                    textBox.SelectAll();
                    // Marking the event handled keeps the same click from placing the caret and
                    // clearing the selection; once the box has focus, later clicks pass through
                    // normally.
                    e.Handled = true;
                }
            }
            base.OnPreviewMouseDown(e);
        }

        private void XamDataPresenterFieldAdorner_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (IsClosed) IsClosed = false;
            // Reads Presenter, so Attach must come before any data context change; records the
            // cell that is active when the new data arrives.
            AdornedCell = Presenter.ActiveCell;
        }

        private void CanClose(object sender, CanExecuteRoutedEventArgs e)
        {
            // Always executable and handled here, so a Close command raised inside the panel stops
            // at it and does not reach outer handlers.
            e.CanExecute = true;
            e.Handled = true;
        }
        private void Close(object sender, ExecutedRoutedEventArgs e)
        {
            IsClosed = true;
        }
    }
}
