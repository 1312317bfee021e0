/*
 * A checkable option for a bound list: name, index and enabled state are fixed at construction,
 * and only IsChecked changes, raising both PropertyChanged and IsDirtyChanged.
 */
using System;

namespace BRASATEC.Windows.Application
{
    /// <summary>
    /// A named option that can be checked; changing the check raises IsDirtyChanged.
    /// </summary>
    public class CheckBoxOption : ViewModelBase
    {
        private bool _isChecked;

        public CheckBoxOption(string name, bool isChecked, int index, bool isEnabled)
        {
            Name = name;
            // The field is set directly so the initial state raises no events.
            _isChecked = isChecked;
            Index = index;
            IsEnabled = isEnabled;
        }

        public string Name { get; }
        public int Index { get; }
        public bool IsEnabled { get; }

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                // Assigning the current value returns early, so no PropertyChanged or
                // IsDirtyChanged fires for a no-op assignment.
                if (_isChecked == value)
                    return;
                _isChecked = value;
                RaisePropertyChanged(nameof(IsChecked));
                IsDirtyChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler IsDirtyChanged;
    }
}
