/*
 * Declares three Prism events without payload and a tree node for three-state check boxes. Setting
 * IsChecked on a node pushes a definite value down to its children, then has the parent recompute
 * itself from its children, so a change ripples both down and up the tree. Each actual change sets
 * IsDirty, which raises IsDirtyChanged. Clone copies a subtree without triggering any of this
 * propagation.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Prism.Events;

namespace BRASATEC.Windows.Data.Segmentation
{
    public class SegmentsChangedEvent : PubSubEvent { }

    public class WeightingVariableChangedEvent : PubSubEvent { }

    public class SegmentationDirtyEvent : PubSubEvent { }

    public class SegmentsViewModel : BRASATEC.Windows.Application.ViewModelBase
    {
        private readonly SegmentsViewModel _parent;
        /// <summary>
        /// Set while this node applies its own change. When a child updated by this node asks it to
        /// recompute, the request is dropped until this node has finished.
        /// </summary>
        private bool _reentrycheck = false;
        private ObservableCollection<SegmentsViewModel> _subcategories;
        private bool _isdirty;
        private bool? _ischecked = false;

        public string Name { get; set; }
        public bool? IsChecked
        {
            get
            {
                return _ischecked;
            }
            set
            {
                // Example: a parent with unchecked children A and B. Setting A to true makes the
                // parent recompute to null. Because null is not pushed down, B stays false, and
                // the grandparent recomputes next.
                if (_ischecked != value)
                {
                    if (_reentrycheck)
                        return;

                    _reentrycheck = true;
                    _ischecked = value;
                    UpdateCheckState();
                    RaisePropertyChanged("IsChecked");
                    // Set after propagation, so the node and its whole subtree are already
                    // consistent when handlers run.
                    IsDirty = true;
                    _reentrycheck = false;
                }
            }
        }

        public ObservableCollection<SegmentsViewModel> SubCategories
        {
            get { if (_subcategories == null) _subcategories = new ObservableCollection<SegmentsViewModel>(); return _subcategories; }
        }

        #region dirty state

        private event EventHandler isdirtychanged;

        /// <summary>
        /// Is called when dirty state changes.
        /// Signals that list of selected fields has changed.
        /// </summary>
        public event EventHandler IsDirtyChanged
        {
            // A handler already subscribed is not added a second time, so subscribing twice still
            // gives one call per change.
            add { if (isdirtychanged == null || !isdirtychanged.GetInvocationList().Contains(value)) isdirtychanged += value; }
            remove { isdirtychanged -= value; }
        }

        public bool IsDirty
        {
            get { return _isdirty; }
            private set
            {
                _isdirty = value;
                // Raised on every assignment, not only when the flag flips.
                isdirtychanged?.Invoke(this, EventArgs.Empty);
            }
        }

        #endregion

        public SegmentsViewModel(SegmentsViewModel parent)
        {
            _parent = parent;
        }

        public SegmentsViewModel Clone(SegmentsViewModel parent = null)
        {
            // The state is copied as it is: set through IsChecked, each cloned child would recompute
            // the half-built parent from the children added so far.
            var n = new SegmentsViewModel(parent)
            {
                Name = this.Name,
                _ischecked = this.IsChecked,
            };
            foreach (var child in SubCategories)
            {
                // Each child clone receives the new node as its parent. The copy starts with
                // IsDirty false and has no subscribers.
                n.SubCategories.Add(child.Clone(n));
            }
            return n;
        }

        /// <summary>
        /// Invoked when IsChecked has changed
        /// </summary>
        private void UpdateCheckState()
        {
            if (SubCategories.Count != 0)
                UpdateChildrenCheckState();
            if (_parent != null)
                _parent.IsChecked = _parent.DetermineCheckState();
        }

        /// <summary>
        /// Checks or unchecks children based on current state
        /// </summary>
        private void UpdateChildrenCheckState()
        {
            foreach (var subtreeitem in SubCategories)
            {
                // A mixed (null) state leaves the children as they are, since they are the source
                // of that state.
                if (IsChecked.HasValue)
                    subtreeitem.IsChecked = IsChecked;
            }
        }

        /// <summary>
        /// Determines this items check state based on children's check state
        /// </summary>
        private bool? DetermineCheckState()
        {
            // With no children both counts are zero and the result is true. It is only called on a
            // parent, which always has at least the child that triggered it.
            if (SubCategories.Count(x => x.IsChecked == true) == SubCategories.Count)
                return true;
            if (SubCategories.Count(x => x.IsChecked == false) == SubCategories.Count)
                return false;
            return null;
        }
    }
}
