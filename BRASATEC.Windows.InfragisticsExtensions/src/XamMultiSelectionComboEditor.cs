/*
 * Shows a collection value in a grid cell as delimited text and edits it through an inner combo
 * editor's selection. When the field type implements IEnumerable, string included, OnCoerceValue
 * adopts the incoming list as SelectedItemsInternal and watches it. Otherwise OnCoerceValue maps
 * Value to one item of ItemsSource, and SelectedItemChanged maps a chosen item back to Value.
 * Entering edit mode copies SelectedItemsInternal into the combo's SelectedItems, and leaving it
 * copies them back into that list, or into a new list of the field type if there was none.
 * ResolveNonEditableContent redraws the text after each coercion and list change, once the
 * template part exists.
 */
using Infragistics.Controls.Editors;
using Infragistics.Controls.Editors.Primitives;
using Infragistics.Windows.Editors;
using Infragistics.Windows.Editors.Events;
using BRASATEC.Windows.InfragisticsExtensions.Properties;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using XamComboEditor = Infragistics.Controls.Editors.XamComboEditor;

namespace BRASATEC.Windows.InfragisticsExtensions
{
    /// <summary>
    /// MultiSelection ComboEditor editor which both renders and provides edit mode for data types that implement IEnurmerable. It is meant to
    /// be written to a strictly typed collection but can be written to string, objects, etc., for binding to columns of all types.
    /// </summary>
    public class XamMultiSelectionComboEditor : ValueEditor, INotifyPropertyChanged
    {
        /// <summary>
        /// Contains the ContentControl in the none edit mode so we can programmatically alter it.
        /// </summary>
        private ContentControl _noneditcontainer;

        /// <summary>
        /// Identifies the <see cref="ItemsSource"/> dependency property
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource",
            typeof(IEnumerable), typeof(XamMultiSelectionComboEditor), new UIPropertyMetadata(null));

        /// <summary>
        /// Identifies the <see cref="DisplayMemberPath"/> dependency property
        /// </summary>
        public static readonly DependencyProperty DisplayMemberPathProperty = DependencyProperty.Register("DisplayMemberPath",
            typeof(string), typeof(XamMultiSelectionComboEditor), new UIPropertyMetadata(null));

        /// <summary>
        /// Identifies the <see cref="SelectedValuePath"/> dependency property
        /// </summary>
        public static readonly DependencyProperty SelectedValuePathProperty = DependencyProperty.Register("SelectedValuePath",
            typeof(string), typeof(XamMultiSelectionComboEditor), new UIPropertyMetadata(null));

        /// <summary>
        /// Identifies the <see cref="SelectedItem"/> dependency property
        /// </summary>
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register("SelectedItem",
            typeof(object), typeof(XamMultiSelectionComboEditor), new UIPropertyMetadata(null, SelectedItemChanged));

        /// <summary>
        /// Identifies the <see cref="ContentTemplate"/> dependency property
        /// </summary>
        public static readonly DependencyProperty ContentTemplateProperty = DependencyProperty.Register("ContentTemplate",
            typeof(DataTemplate), typeof(XamMultiSelectionComboEditor), new PropertyMetadata(null, ContentTemplateChanged));

        /// <summary>
        /// Identifies the <see cref="DropDownWidth"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty DropDownWidthProperty = DependencyProperty.Register("DropDownWidth",
            typeof(double), typeof(XamMultiSelectionComboEditor), new UIPropertyMetadata(-1d));

        /// <summary>
        /// Identifies the <see cref="AllowMultipleSelection"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty AllowMultipleSelectionProperty = DependencyProperty.Register("AllowMultipleSelection",
            typeof(bool), typeof(XamMultiSelectionComboEditor), new PropertyMetadata(true, AllowMultipleSelectionChanged));

        /// <summary>
        /// Identifies the <see cref="IsEditable"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty IsEditableProperty = DependencyProperty.Register("IsEditable",
            typeof(bool), typeof(XamMultiSelectionComboEditor), new PropertyMetadata(false, IsEditableChanged));

        /// <summary>
        /// Identifies the <see cref="CheckBoxVisibility"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty CheckBoxVisibilityProperty = DependencyProperty.Register("CheckBoxVisibility",
            typeof(Visibility), typeof(XamMultiSelectionComboEditor), new PropertyMetadata(Visibility.Visible, CheckBoxVisibilityChanged));
        
        /// <summary>
        /// Identifies the <see cref="NoneSelectedText"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty NoneSelectedTextProperty = DependencyProperty.Register("NoneSelectedText",
            typeof(string), typeof(XamMultiSelectionComboEditor), new UIPropertyMetadata(null));

        /// <summary>
        /// Identifies the <see cref="MultiSelectValueDelimiter"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty MultiSelectValueDelimiterProperty = DependencyProperty.Register("MultiSelectValueDelimiter",
            typeof(char), typeof(XamMultiSelectionComboEditor), new UIPropertyMetadata('|'));

        /// <summary>
        /// Internal SelectedItems collection
        /// </summary>
        private IEnumerable _selecteditemsinternal;

        /// <summary>
        /// The inner combo's DropDownOpened handler added at edit start, kept so edit end removes it.
        /// </summary>
        private EventHandler _dropdownopened;

        /// <summary>
        /// Initializes static members of the <see cref="XamMultiSelectionComboEditor"/> class.
        /// </summary>
        static XamMultiSelectionComboEditor()
        {
            // Override the style key so we don't need to define styles.  If they're defined
            // in the application theme, they will be used.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(XamMultiSelectionComboEditor), new FrameworkPropertyMetadata(typeof(XamMultiSelectionComboEditor)));
        }

        public XamMultiSelectionComboEditor()
        {
            // Repeats on the instance the key that the static constructor sets as default; either
            // one alone makes the default style resolve by this type.
            DefaultStyleKey = typeof(XamMultiSelectionComboEditor);
        }

        #region Properties

        /// <summary>
        /// Gets/sets items source of the combo editor's list.
        /// </summary>
        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)this.GetValue(ItemsSourceProperty); }
            set { this.SetValue(ItemsSourceProperty, value); }
        }

        /// <summary>
        /// Gets/sets display member path of the combo editor's list.
        /// </summary>
        public string DisplayMemberPath
        {
            // Names a public property, read by reflection from each selected item, whose value is
            // shown in the delimited text. When it is empty, the item's ToString is shown instead.
            get { return (string)this.GetValue(DisplayMemberPathProperty); }
            set { this.SetValue(DisplayMemberPathProperty, value); }
        }

        /// <summary>
        /// Gets/sets selected value path of the combo editor's list.
        /// </summary>
        public string SelectedValuePath
        {
            // For a non-collection field, names the public property of an ItemsSource item that
            // holds the cell's Value, e.g. "Id". When it is empty, the item itself is the value.
            get { return (string)this.GetValue(SelectedValuePathProperty); }
            set { this.SetValue(SelectedValuePathProperty, value); }
        }

        /// <summary>
        /// Called when the selected item value is changed.
        /// </summary>
        private static void SelectedItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var multiselectioncombo = d as XamMultiSelectionComboEditor;

            // A null SelectedItem changes nothing, so clearing the selection never clears Value.
            if (e.NewValue != null)
            {
                // If the value being sent is not a collection but the editor type is, we need to add it to the list of selected items
                if (multiselectioncombo.ValueType.GetInterface("IEnumerable") == null)
                {
                    // Runs only when the field type does not implement IEnumerable. For a
                    // collection field, selections reach Value through the edit-mode copy instead.
                    if (string.IsNullOrEmpty(multiselectioncombo.SelectedValuePath))
                    {
                        multiselectioncombo.Value = e.NewValue;
                    }
                    else
                    {
                        // The named property is looked up on the item's runtime type. For example,
                        // with SelectedValuePath "Id", choosing an item whose Id is 7 sets Value
                        // to 7.
                        multiselectioncombo.Value = e.NewValue.GetType().GetProperty(multiselectioncombo.SelectedValuePath).GetValue(e.NewValue, null);
                    }
                }
            }
        }

        /// <summary>
        /// Gets/sets selected item of the combo editor's list.
        /// </summary>
        public object SelectedItem
        {
            // Setting this runs SelectedItemChanged, which may write Value, and coercing Value in
            // turn sets this, so the two are kept in step in both directions.
            get { return this.GetValue(SelectedItemProperty); }
            set { this.SetValue(SelectedItemProperty, value); }
        }

        /// <summary>
        /// Called when the content template value is changed.
        /// </summary>
        private static void ContentTemplateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var multieditor = d as XamMultiSelectionComboEditor;
            // The dependency property already notifies WPF bindings; this call also tells
            // subscribers of the class's own PropertyChanged event. The other change callbacks
            // below do the same for their properties.
            multieditor.RaisePropertyChanged("ContentTemplate");
        }

        /// <summary>
        /// DataTemplate property determines how each item in the collection will be rendered.
        /// <remarks>If not set, string.Concat will be used to render each item on a new line.</remarks>
        /// </summary>
        public DataTemplate ContentTemplate
        {
            get { return (DataTemplate)this.GetValue(ContentTemplateProperty); }
            set { this.SetValue(ContentTemplateProperty, value); }
        }

        /// <summary>
        /// Gets/Sets the width of the drop down pop up.
        /// </summary>
        public double DropDownWidth
        {
            // The default -1, like any value under 1, leaves the drop-down at its template width;
            // see the DropDownOpened handler in OnEditModeStarted.
            get { return (double)this.GetValue(DropDownWidthProperty); }
            set { this.SetValue(DropDownWidthProperty, value); }
        }

        /// <summary>
        /// Called when the allow multi value selection property changes.
        /// </summary>
        private static void AllowMultipleSelectionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var editor = d as XamMultiSelectionComboEditor;
            editor.RaisePropertyChanged("AllowMultipleSelection");
        }

        /// <summary>
        /// Gets/Sets whether or not the editor allows multiple items to be selected.
        /// </summary>
        public bool AllowMultipleSelection
        {
            get { return (bool)this.GetValue(AllowMultipleSelectionProperty); }
            set { this.SetValue(AllowMultipleSelectionProperty, value); }
        }

        /// <summary>
        /// Called when the IsEditable flag is changed.
        /// </summary>
        private static void IsEditableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var editor = d as XamMultiSelectionComboEditor;
            editor.RaisePropertyChanged("IsEditable");
        }

        /// <summary>
        /// Gets/sets a value indicating whether or not this editor is editable
        /// </summary>
        public bool IsEditable
        {
            get { return (bool)this.GetValue(IsEditableProperty); }
            set { this.SetValue(IsEditableProperty, value); }
        }

        /// <summary>
        /// Called when the CheckBoxVisibility property is changed.
        /// </summary>
        private static void CheckBoxVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var editor = d as XamMultiSelectionComboEditor;
            editor.RaisePropertyChanged("CheckBoxVisibility");
        }

        /// <summary>
        /// Gets/sets a value indicating the visibility of the CheckBox
        /// </summary>
        public Visibility CheckBoxVisibility
        {
            get { return (Visibility)this.GetValue(CheckBoxVisibilityProperty); }
            set { this.SetValue(CheckBoxVisibilityProperty, value); }
        }

        /// <summary>
        /// Gets/sets the text to be displayed when no values are selected in the multi-select.
        /// </summary>
        public string NoneSelectedText
        {
            // Shown at 0.3 opacity when the rendered list text is empty, which includes a null
            // value or an empty list. When this is unset, the cell shows an empty string.
            get { return (string)this.GetValue(NoneSelectedTextProperty); }
            set { this.SetValue(NoneSelectedTextProperty, value); }
        }

        /// <summary>
        /// Gets/sets the character used to separate the selected values in the multi-select.
        /// </summary>
        public char MultiSelectValueDelimiter
        {
            // The default is '|'; the displayed separator is derived from it by
            // NonEditMultiSelectValueDelimiter.
            get { return (char)this.GetValue(MultiSelectValueDelimiterProperty); }
            set { this.SetValue(MultiSelectValueDelimiterProperty, value); }
        }

        /// <summary>
        /// Returns a string version of the MultiSelectValueDelimiter to make sure there are blanks before and after it, if needed.
        /// </summary>
        public string NonEditMultiSelectValueDelimiter
        {
            get
            {
                // Pads the character for display: '|' gives " | ", and any other character gives
                // itself plus one space, e.g. ',' gives ", " and ';' gives "; ".
                switch (MultiSelectValueDelimiter)
                {
                    case '|':
                        return " | ";
                    default:
                        return MultiSelectValueDelimiter.ToString() + " ";
                }
            }
        }

        /// <summary>
        /// Internal use property to access the selected items list.
        /// </summary>
        internal IEnumerable SelectedItemsInternal
        {
            get { return _selecteditemsinternal; }
            set
            {
                // OnCoerceValue assigns this together with moving the CollectionChanged
                // subscription. Assigning it anywhere else would skip that move, leaving the old
                // list's handler attached and the new list unwatched.
                _selecteditemsinternal = value;
                RaisePropertyChanged(nameof(SelectedItemsInternal));
            }
        }

        #endregion // Properties

        #region Base Class Overrides

        /// <summary>
        /// The editor supports any valid data type, the form of the data sent is checked in OnCoerceValue.
        /// </summary>
        /// <param name="type">The data type in question.</param>
        /// <returns>Return value is always true</returns>
        public override bool CanEditType(Type type)
        {
            // Returning true for every type lets the grid host this editor on any field.
            // OnCoerceValue later chooses single-item or list handling from ValueType.
            return true;
        }

        /// <summary>
        /// The renderer supports any valid data type, the form of the data sent is checked in OnCoerceValue.
        /// </summary>
        /// <param name="type">The data type in question.</param>
        /// <returns>Return value is always true</returns>
        public override bool CanRenderType(Type type)
        {
            return true;
        }

        /// <summary>
        /// Sets the control's template.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The template part is looked up by name. If the template has no ContentControl with
            // that name, the display text is still computed but has nowhere to go.
            ContentControl noneditcontainer = GetTemplateChild("xammultiselectioncomboeditor_noneditcontent") as ContentControl;
            if (noneditcontainer != null)
            {
                _noneditcontainer = noneditcontainer;
                // Values coerced before the template existed were never shown, so the text is
                // rebuilt as soon as the container is known.
                ResolveNonEditableContent();
            }
        }

        /// <summary>
        /// A valid read-only list of ValueItems that should be selected.
        /// </summary>
        protected override object OnCoerceValue(object val)
        {
            // Set up list if this is a multi-select editor (there should be no loss of data if it is not a multi-select editor)
            if (ValueType.GetInterface("IEnumerable") != null)
            {
                // Unregister the existing collection - this will only be done once when bundled into a grid because the value will already be a list
                if (val != SelectedItemsInternal)
                {
                    // Remove old listener
                    if (SelectedItemsInternal as INotifyCollectionChanged != null)
                    {
                        (SelectedItemsInternal as INotifyCollectionChanged).CollectionChanged -= SelectedItemsInternal_CollectionChanged;
                    }

                    // Assign new list
                    SelectedItemsInternal = val as IEnumerable;

                    // Add new listener
                    if (SelectedItemsInternal as INotifyCollectionChanged != null)
                    {
                        (SelectedItemsInternal as INotifyCollectionChanged).CollectionChanged += SelectedItemsInternal_CollectionChanged;
                    }
                }
            }
            else
            {
                // For a single-value field without SelectedValuePath, or without an ItemsSource to
                // search, the value itself is taken as the selected item.
                if (string.IsNullOrEmpty(this.SelectedValuePath) || this.ItemsSource == null)
                {
                    this.SelectedItem = val;
                }
                else
                {
                    // A linear search compares each item's SelectedValuePath property to val with
                    // Equals. For example, items with Id 1, 2 and 3 and val 2 select the second
                    // item; if several items match, the first wins.
                    object selecteditem = this.ItemsSource.Cast<object>().Where(obj => object.Equals(obj.GetType().GetProperty(this.SelectedValuePath).GetValue(obj, null), val)).FirstOrDefault();

                    // With no match, SelectedItem keeps its previous item rather than being
                    // cleared.
                    if (selecteditem != null)
                    {
                        this.SelectedItem = selecteditem;
                    }
                }
            }
            
            // Runs on both branches, so a newly assigned list or single value is redrawn at once.
            // Later in-place changes to an observable list redraw through
            // SelectedItemsInternal_CollectionChanged.
            ResolveNonEditableContent();

            // val is passed on to the base coercion as is; the selection and display updates above
            // are side effects of coercing.
            return base.OnCoerceValue(val);
        }

        /// <summary>
        /// Called when the edit mode is started.
        /// </summary>
        protected override void OnEditModeStarted(EditModeStartedEventArgs args)
        {
            base.OnEditModeStarted(args);
            // The inner combo is found by walking this editor's visual descendants. If none is
            // found, no selection copy, width setting or focusing happens.
            XamComboEditor combo = Infragistics.Windows.Utilities.GetDescendantFromType(this, typeof(XamComboEditor), false) as XamComboEditor;
            if (combo != null)
            {
                // Transfer any pre-existing selections
                if (SelectedItemsInternal != null)
                {
                    // Makes the combo's selection hold the same items as the bound list. A list
                    // that does not implement IList becomes null here, and nothing is copied.
                    TransferItems(SelectedItemsInternal as IList, combo.SelectedItems);
                }

                // Need to set the combo editor width to the desired override.
                combo.DropDownOpened += _dropdownopened = new EventHandler((s, e) =>
                {
                    // Runs on every opening. It finds the popup by name inside the combo, then its
                    // RootPopupElement border, which may be the popup's direct child or further
                    // down.
                    var popup = Infragistics.Windows.Utilities.GetDescendantFromName(s as DependencyObject, "Popup") as Popup;
                    if (popup != null)
                    {
                        Border rootpopupelement;
                        if ((popup.Child as FrameworkElement).Name == "RootPopupElement")
                        {
                            rootpopupelement = popup.Child as Border;
                        }
                        else
                        {
                            rootpopupelement = Infragistics.Windows.Utilities.GetDescendantFromName(popup.Child, "RootPopupElement") as Border;
                        }

                        if (rootpopupelement != null)
                        {
                            // The default -1, or any width under 1, keeps the width the template
                            // gives the drop-down.
                            if (this.DropDownWidth < 1)
                            {
                                return;
                            }
                            else
                            {
                                rootpopupelement.Width = this.DropDownWidth;
                            }
                        }
                    }
                });

                // This will help to focus the editor
                SpecializedTextBox textbox = Infragistics.Windows.Utilities.GetDescendantFromType(combo, typeof(SpecializedTextBox), false) as SpecializedTextBox;
                if (textbox != null)
                {
                    // Queued at Background priority, below layout and rendering, so the text box
                    // is focused only after pending layout work has run. SelectAll then lets
                    // typing replace the current text.
                    textbox.Dispatcher.BeginInvoke(DispatcherPriority.Background,
                           new System.Action(() =>
                           {
                               // Trigger a Focus Event on the specialized textbox to focus on the control for the user.
                               textbox.Focus();
                               textbox.SelectAll();
                           }));
                }
            }
        }

        /// <summary>
        /// Called when the edit mode is ending.
        /// </summary>
        protected override void OnEditModeEnding(EditModeEndingEventArgs args)
        {
            base.OnEditModeEnding(args);
            XamComboEditor combo = Infragistics.Windows.Utilities.GetDescendantFromType(this, typeof(XamComboEditor), false) as XamComboEditor;
            if (combo != null)
            {
                combo.DropDownOpened -= _dropdownopened;

                if (SelectedItemsInternal != null)
                {
                    // Copies the combo's picks back into the existing list in place, keeping the
                    // bound instance. Value is not reassigned, and an observable list redraws the
                    // text through its CollectionChanged event.
                    TransferItems(combo.SelectedItems, SelectedItemsInternal as IList);
                    return;
                }

                // If the pre-existing selection was null, then we need to just pass back the new selected items
                // We need a valid instance
                var list = this.ValueType != null && !this.ValueType.IsAbstract && this.ValueType.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(this.ValueType, new object[] { }) : null;
                // The field type is created through its public parameterless constructor, where it
                // has one. Only an instance that implements IList is filled and stored; otherwise
                // the combo's picks are dropped.
                if (list != null && list is IList)
                {
                    TransferItems(combo.SelectedItems, list as IList);
                    // Assigning Value goes through OnCoerceValue, which adopts this list as
                    // SelectedItemsInternal and redraws the text.
                    this.Value = list;
                }
            }
        }

        /// <summary>
        /// Updates the non-editable representation of the value.
        /// </summary>
        private void ResolveNonEditableContent()
        {
            // Render new value.
            string valuestring = string.Empty;

            // A null list keeps the empty string, which then falls through to NoneSelectedText
            // when that is set.
            if (SelectedItemsInternal != null)
            {
                valuestring = string.Empty;
                foreach (var item in this.SelectedItemsInternal)
                {
                    if (string.IsNullOrEmpty(this.DisplayMemberPath))
                    {
                        // Every item is followed by the separator, and a null item adds only the
                        // separator. With ',' and items "A" and "B" this builds "A, B, ".
                        valuestring += (item != null ? item.ToString() : null) + NonEditMultiSelectValueDelimiter;
                    }
                    else
                    {
                        // DisplayMemberPath is resolved on each item's runtime type, so items of
                        // different types are each read by their own property.
                        valuestring += item.GetType().GetProperty(this.DisplayMemberPath).GetValue(item, null) + NonEditMultiSelectValueDelimiter;
                    }
                }

                // Cut off the trailing chars.
                if (valuestring.Length > 2)
                {
                    // Drops the last two characters, which with ',' is exactly the ", " suffix:
                    // "A, B, " becomes "A, B".
                    valuestring = valuestring.Substring(0, valuestring.Length - 2);
                }
            }

            // Determine if we should change this to the none text form
            bool isnoneselected = false;
            // NoneSelectedText replaces only an empty result; if it is unset, the container is
            // given an empty string.
            if (valuestring.Length == 0 && !string.IsNullOrEmpty(this.NoneSelectedText))
            {
                valuestring = this.NoneSelectedText;
                isnoneselected = true;
            }

            // Replace the content in the container with the new value
            if (this._noneditcontainer != null)
            {
                // The container is null until OnApplyTemplate finds it, and OnApplyTemplate calls
                // this again once it does. The placeholder gets its own TextBlock so it can be
                // styled apart from real text, which stays a plain string.
                if (!isnoneselected)
                {
                    this._noneditcontainer.Content = valuestring;
                }
                else
                {
                    // If none is selected, we want to display blank and at .3 opacity
                    TextBlock tb = new TextBlock() { Text = valuestring, Opacity = .3 };
                    this._noneditcontainer.Content = tb;
                }
            }
        }

        /// <summary>
        /// Transfers selected items from one collection to the other.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="target"></param>
        private void TransferItems(IList source, IList target)
        {
            // A null list on either side leaves target unchanged.
            if (source == null || target == null)
            {
                return;
            }

            // Remove non-matching.
            Stack remove = new Stack();
            // Items to drop are gathered first and removed after the loop, so target is not
            // modified while it is being enumerated.
            foreach (object item in target)
            {
                if (!source.Contains(item))
                {
                    remove.Push(item);
                }
            }

            while (remove.Count > 0)
            {
                target.Remove(remove.Pop());
            }

            // Add new items.
            foreach (object item in source)
            {
                // Only missing items are added, so target ends with the same members as source but
                // not always in its order. Source [A, B] and target [B, C] end as [B, A], and a
                // value repeated in source is added once.
                if (!target.Contains(item))
                {
                    target.Add(item);
                }
            }
        }

        /// <summary>
        /// Updated the display if the internal list changes.
        /// </summary>
        private void SelectedItemsInternal_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Fires only while the current SelectedItemsInternal implements
            // INotifyCollectionChanged. Other lists are redrawn only when a new value is coerced.
            ResolveNonEditableContent();
        }

        #endregion // Base Class Overrides

        #region INotifyPropertyChanged

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Implementation of the INotifyPropertyChanged.PropertyChanged.
        /// </summary>
        /// <param name="property">Property that changes.</param>
        public void RaisePropertyChanged([CallerMemberName] string property = null)
        {
            // With no subscribers nothing is raised. Callers that pass no name get their own
            // member name through CallerMemberName.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
        }

        #endregion // INotifyPropertyChanged
    }
}
