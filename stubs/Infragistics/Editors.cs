// Stand-in for the Infragistics WPF editors (Infragistics.Windows.Editors, Infragistics.Controls.Editors), which are
// not served here. A plain stand-in with only the members this project uses: a value editor with a coerced Value and
// edit-mode events, a combo editor with a multiple selection, and its text box.
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Infragistics.Windows.Editors.Events;

[assembly: XmlnsDefinition("http://infragistics.com/Editors", "Infragistics.Controls.Editors")]

namespace Infragistics.Windows.Editors.Events
{
    public class EditModeStartedEventArgs : RoutedEventArgs
    {
    }

    public class EditModeEndingEventArgs : RoutedEventArgs
    {
        public bool Cancel { get; set; }
        public bool AcceptChanges { get; set; } = true;
    }
}

namespace Infragistics.Windows.Editors
{
    public abstract class ValueEditor : Control
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(object), typeof(ValueEditor),
            new FrameworkPropertyMetadata(null, null, (d, v) => ((ValueEditor)d).OnCoerceValue(v)));

        public static readonly DependencyProperty ValueTypeProperty = DependencyProperty.Register("ValueType", typeof(Type), typeof(ValueEditor),
            new FrameworkPropertyMetadata(typeof(object)));

        public static readonly DependencyProperty IsInEditModeProperty = DependencyProperty.Register("IsInEditMode", typeof(bool), typeof(ValueEditor),
            new FrameworkPropertyMetadata(false));

        public object Value
        {
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public Type ValueType
        {
            get { return (Type)GetValue(ValueTypeProperty); }
            set { SetValue(ValueTypeProperty, value); }
        }

        public bool IsInEditMode
        {
            get { return (bool)GetValue(IsInEditModeProperty); }
            private set { SetValue(IsInEditModeProperty, value); }
        }

        public void StartEditMode()
        {
            IsInEditMode = true;
            OnEditModeStarted(new EditModeStartedEventArgs());
        }

        public void EndEditMode()
        {
            // Cancel and AcceptChanges set by a handler are ignored and edit mode always ends
            // here, whereas Infragistics keeps the editor in edit mode after a cancelled ending.
            OnEditModeEnding(new EditModeEndingEventArgs());
            IsInEditMode = false;
        }

        public abstract bool CanEditType(Type type);
        public abstract bool CanRenderType(Type type);
        protected virtual object OnCoerceValue(object val) => val;
        protected virtual void OnEditModeStarted(EditModeStartedEventArgs args) { }
        protected virtual void OnEditModeEnding(EditModeEndingEventArgs args) { }
    }
}

namespace Infragistics.Controls.Editors
{
    public class XamComboEditor : ComboBox
    {
        public static readonly DependencyProperty AllowMultipleSelectionProperty = DependencyProperty.Register("AllowMultipleSelection",
            typeof(bool), typeof(XamComboEditor), new FrameworkPropertyMetadata(false));

        public static readonly DependencyProperty CheckBoxVisibilityProperty = DependencyProperty.Register("CheckBoxVisibility",
            typeof(Visibility), typeof(XamComboEditor), new FrameworkPropertyMetadata(Visibility.Collapsed));

        /// <summary>
        /// SelectedItems is not kept in step with the ComboBox selection, and
        /// AllowMultipleSelection only stores a value, unlike the Infragistics combo editor, which
        /// fills SelectedItems from the user's picks.
        /// </summary>
        public ObservableCollection<object> SelectedItems { get; } = new ObservableCollection<object>();

        public bool AllowMultipleSelection
        {
            get { return (bool)GetValue(AllowMultipleSelectionProperty); }
            set { SetValue(AllowMultipleSelectionProperty, value); }
        }

        public Visibility CheckBoxVisibility
        {
            get { return (Visibility)GetValue(CheckBoxVisibilityProperty); }
            set { SetValue(CheckBoxVisibilityProperty, value); }
        }
    }
}

namespace Infragistics.Controls.Editors.Primitives
{
    public class SpecializedTextBox : TextBox
    {
    }
}
