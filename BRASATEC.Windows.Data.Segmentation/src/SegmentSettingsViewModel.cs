/*
 * Holds the state of the segmentation settings dialog. Create keeps only the provider's
 * demographic variables whose type is among the requested types, and turns each label into a check
 * item that starts checked unless its label is in the hidden list. Each item calls back into the
 * view model when toggled, which marks it dirty and recomputes the three-state select-all value.
 * Save can run only while at least one item is checked. Cancel clears IsDirty before closing, so
 * IsDirty and GetHiddenVariables are what remain to read once the window closes.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace BRASATEC.Windows.Data.Segmentation
{
    /// <summary>
    /// View model for segmentation settings dialog
    /// </summary>
    public class SegmentSettingsViewModel : BRASATEC.Windows.Application.ViewModelBase
    {
        /// <summary>
        /// One checkable row. Checked calls DirtyAction before raising its change, so the owning
        /// view model's select-all state is already current when bindings refresh.
        /// </summary>
        public class SelectionItem : BRASATEC.Windows.Application.ViewModelBase
        {
            public string Label { get; set; }
            public bool Checked
            {
                get { return _ischecked; }
                set
                {
                    _ischecked = value;
                    DirtyAction?.Invoke();
                    RaisePropertyChanged("Checked");
                }
            }
            internal System.Action DirtyAction { get; set; }
            public bool Enabled { get; set; }

            /// <summary>
            /// Items start checked, so a new item with no explicit value is shown.
            /// </summary>
            private bool _ischecked = true;
        }

        /// <summary>
        /// True when all items are checked, false when none are, null when they are mixed.
        /// </summary>
        private bool? _selectallstate;
        private bool _sharevariables;
        private ObservableCollection<SelectionItem> _selectedvariables = new ObservableCollection<SelectionItem>();

        #region construction

        /// <summary>
        /// Private so that instances come only from Create, which wires the item callbacks.
        /// </summary>
        private SegmentSettingsViewModel()
        {
            CloseWindowSaveCommand = new Application.BasicCommand(CloseWindowSave, CanCloseWindowSave);
            CloseWindowCancelCommand = new Application.BasicCommand(CloseWindowCancel);
        }

        public static SegmentSettingsViewModel Create(BRASATEC.Data.IDemographicProvider demographics, bool? sharevariables, string[] hiddenvariables, params BRASATEC.Data.VariableDataType[] vartypes)
        {
            var vm = new SegmentSettingsViewModel();

            // A null argument hides the share option and leaves ShareVariables false.
            if(sharevariables.HasValue)
            {
                vm._sharevariables = sharevariables.Value;
                vm.ShareVariablesVisibility = Visibility.Visible;
            }
            else
            {
                vm.ShareVariablesVisibility = Visibility.Collapsed;
            }

            // An empty vartypes array yields no items. Duplicate labels each become an item, and
            // the hidden-list match by label applies to all of them.
            foreach (var v in demographics.DemographicVariables.Where(v => vartypes.Contains(v.VariableType)).Select(v=>v.Label))
            {
                // DirtyAction is still null while the initializer sets Checked, so building the
                // list neither marks the view model dirty nor recomputes select-all per item.
                var item = new SelectionItem() { Label = v, Checked = !hiddenvariables.Contains(v), Enabled = true };
                item.DirtyAction = () =>
                {
                    vm.IsDirty = true;
                    vm.UpdateSelectAllState();
                };
                vm.SelectedVariables.Add(item);
            }
            // Select-all is computed once, after the whole list exists, and the view model then
            // starts out clean.
            vm.UpdateSelectAllState();
            vm.IsDirty = false;
            return vm;
        }

        #endregion

        private void UpdateSelectAllState()
        {
            // With an empty list both All calls are true and the first branch wins, giving true.
            // With three items of which two are checked, neither branch holds and the state is
            // null.
            if (SelectedVariables.All(x => x.Checked)) _selectallstate = true;
            else if(SelectedVariables.All(x=>!x.Checked)) _selectallstate = false;
            else _selectallstate = null;
            RaisePropertyChanged("SelectAllState");
        }

        #region outputs

        public bool IsDirty { get; private set; }

        #endregion

        #region public properties

        public string ErrorText { get; private set; }

        public bool? SelectAllState
        {
            get { return _selectallstate; }
            // True or false is pushed to every item, and each item's callback recomputes the state
            // along the way. A null from the control only stores null and leaves the items
            // untouched.
            set { if (value.HasValue) { if (value.Value) { foreach (var x in SelectedVariables) x.Checked = true; } else { foreach (var x in SelectedVariables) x.Checked = false; } } _selectallstate = value; RaisePropertyChanged("SelectAllState"); RaisePropertyChanged("SelectedVariables"); }
        }

        public Visibility ShareVariablesVisibility { get; private set; }
        public bool ShareVariables
        {
            get { return _sharevariables; }
            // Any assignment marks the view model dirty, even when the value is unchanged.
            set { _sharevariables = value; IsDirty = true; RaisePropertyChanged("ShareVariables"); }
        }

        public ObservableCollection<SelectionItem> SelectedVariables
        {
            get { return _selectedvariables; }
            set { _selectedvariables = value; RaisePropertyChanged("SelectedVariables"); }
        }

        /// <summary>
        /// Evaluated lazily, so the labels reflect the check states at the time of enumeration, not
        /// at the time of the call.
        /// </summary>
        public IEnumerable<string> GetHiddenVariables()
        {
            foreach (var v in SelectedVariables)
                if (!v.Checked) yield return v.Label;
        }

        #endregion

        #region dialog window commands

        public BRASATEC.Windows.Application.BasicCommand CloseWindowSaveCommand { get; private set; }
        /// <summary>
        /// Besides answering whether Save may run, this refreshes ErrorText, so the message follows
        /// each re-query of the command.
        /// </summary>
        private bool CanCloseWindowSave(object parameter)
        {
            int selectedcount = SelectedVariables.Count(x => x.Checked);


            if (selectedcount == 0) ErrorText = "Please select one or more variables to be shown as segments.";
            else ErrorText = string.Empty;
            RaisePropertyChanged("ErrorText");
            
            return (selectedcount > 0);
        }
        /// <summary>
        /// If the parameter is not a Window, nothing closes, but the busy state is still set.
        /// </summary>
        private void CloseWindowSave(object parameter)
        {
            //Set hourglass busy state
            BRASATEC.Windows.Application.UIServices.SetBusyState();

            //close window
            var w = parameter as Window;
            w?.Close();
        }

        public BRASATEC.Windows.Application.BasicCommand CloseWindowCancelCommand { get; private set; }
        private void CloseWindowCancel(object parameter)
        {
            // Only the dirty flag is reset. The items keep whatever was toggled, so
            // GetHiddenVariables still reflects those edits.
            IsDirty = false;
            //close window
            var w = parameter as Window;
            w?.Close();
        }
        #endregion
    
    }
}
