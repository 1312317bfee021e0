/*
 * Builds and refreshes two option lists from a demographic provider. Segments hold one parent per
 * categorical variable with a child per category, and weights hold a leading None entry plus one
 * entry per continuous variable. Variables whose labels appear in the HiddenSegments or
 * HiddenWeights settings, stored as XML string arrays in the exercise's AdditionalSettings, are
 * left out. Create is the only way to build an instance and loads the first lists; the commands,
 * UpdateDemographicsSource and the settings dialogs then rebuild them through
 * UpdateSegmentAndWeightInfo, which carries check states over by label. Changes are announced on
 * the instance's own Events aggregator, including SegmentationDirtyEvent from options'
 * IsDirtyChanged handlers.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Windows;
using JetBrains.Annotations;
using Prism.Events;
using BRASATEC.Analysis.Simulation.Conjoint;
using BRASATEC.Application;
using BRASATEC.Data;
using BRASATEC.Windows.Application;
using UIServices = BRASATEC.Windows.Application.UIServices;

namespace BRASATEC.Windows.Data.Segmentation
{
    public class SegmentationViewModel : ViewModelBase
    {
        /// <summary>
        /// Created per instance, so subscribers must use this property; events published here reach
        /// no other aggregator.
        /// </summary>
        [NotNull] public IEventAggregator Events { get; } = new EventAggregator();
        private IConjointExerciseInfo _exercise;
        [CanBeNull] private IDemographicProvider _demographicProvider;

        [SuppressMessage("ReSharper", "RedundantAssignment", Justification = "This is a constructor with commands.")]
        private SegmentationViewModel()
        {
            ShowSegmentSettingsCommand = new BasicCommand(ShowSegmentSettings);
            SegmentsChangedCommand = new BasicCommand(SegmentsChanged);
            ShowWeightSettingsCommand = new BasicCommand(ShowWeightSettings);
            WeightsChangedCommand = new BasicCommand(WeightsChanged);
            // Maps the hidden-demographics window to SegmentSettingsViewModel under a key, so
            // WindowViewLoadService can show a window for the settings view model that the
            // settings methods create. This runs on every construction.
            WindowViewLoadService.Register(typeof(HiddenDemographicsWindow), typeof(SegmentSettingsViewModel), "HiddenDemographicsWindow");
        }

        public static SegmentationViewModel Create(IConjointExerciseInfo exercise, IDemographicProvider demographics)
        {
            // The initializer sets the fields after the private constructor runs and before
            // loading, which reads _exercise's settings and the provider. Demographics may be
            // null, which yields empty lists.
            var viewModel = new SegmentationViewModel { _exercise = exercise, _demographicProvider = demographics };
            viewModel.LoadSegmentAndWeightInfo();
            return viewModel;
        }

        /// <summary>
        /// Call this after the provider's variables change. The lists are rebuilt, and options
        /// whose labels survive keep their check states.
        /// </summary>
        public void UpdateDemographicsSource()
        {
            UpdateSegmentAndWeightInfo();
        }

        public ObservableCollection<SegmentsViewModel> SegmentOptions { get; set; }

        public BasicCommand ShowSegmentSettingsCommand { get; private set; }

        private void ShowSegmentSettings(object parameter)
        {
            UIServices.SetBusyState();

            try
            {
                // A missing ShareSegments setting reads as false.
                var shareSegments = _exercise.AdditionalSettings.GetValueAsType("ShareSegments", false);
                var hiddenSegments = GetHiddenSegments();

                var demoSettingsViewModel = SegmentSettingsViewModel.Create(_demographicProvider, shareSegments, hiddenSegments,
                VariableDataType.Categorical, VariableDataType.CategoricalLogic);
                // The parameter is expected to be the WindowAndMenuToolObject set by the menu
                // tool's settings click. With no owning Window, the dialog is owned by the native
                // handle of the HwndSource hosting the tool. Any failure here ends in the message
                // box below.
                var toolObject = parameter as WindowAndMenuToolObject;
                if (toolObject.Window != null)
                {
                    WindowViewLoadService.ShowWindow(demoSettingsViewModel, true, toolObject.Window);
                }
                else
                {
                    var source = PresentationSource.FromVisual(toolObject.Tool) as System.Windows.Interop.HwndSource;
                    WindowViewLoadService.ShowWindow(demoSettingsViewModel, true, source.Handle);
                }

                // IsDirty is read as soon as ShowWindow returns. Only a dirty result writes back
                // the share flag and hidden list and publishes SegmentationDirtyEvent.
                if (demoSettingsViewModel.IsDirty)
                {
                    // Written with the invariant culture so the stored text does not depend on the
                    // user's locale.
                    _exercise.AdditionalSettings["ShareSegments"] =
                        demoSettingsViewModel.ShareVariables.ToString(CultureInfo.InvariantCulture);
                    var hiddenvars = demoSettingsViewModel.GetHiddenVariables();

                    // Stored as an XML string array, the format GetHiddenSegments reads back.
                    _exercise.AdditionalSettings["HiddenSegments"] = XmlSerializer<string[]>.WriteToString(hiddenvars.AsArray());
                    Events.GetEvent<SegmentationDirtyEvent>().Publish();
                }

                // Runs even when nothing changed, so the lists reflect the current provider and
                // hidden settings after the dialog.
                UpdateSegmentAndWeightInfo();
            }
            catch (Exception ex)
            {
                // Exceptions raised inside the try are shown to the user and not rethrown.
                MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }

        public BasicCommand SegmentsChangedCommand { get; private set; }

        private void SegmentsChanged(object e)
        {
            UIServices.SetBusyState();

            try
            {
                // Subscribers run before the lists are rebuilt, while SegmentOptions still holds
                // the instances the user just clicked.
                Events.GetEvent<SegmentsChangedEvent>().Publish();
                UpdateSegmentAndWeightInfo();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }

        public ObservableCollection<CheckBoxOption> WeightOptions { get; set; }

        public BasicCommand ShowWeightSettingsCommand { get; private set; }

        private void ShowWeightSettings(object parameter)
        {
            UIServices.SetBusyState();

            try
            {
                var shareWeights = _exercise.AdditionalSettings.GetValueAsType("ShareWeights", false);
                var hiddenWeights = GetHiddenWeights();

                // Same flow as the segment settings, but over continuous variables and the
                // ShareWeights and HiddenWeights settings.
                var demoSettingsViewModel = SegmentSettingsViewModel.Create(_demographicProvider, shareWeights, hiddenWeights, VariableDataType.Continuous, VariableDataType.ContinuousLogic);
                var toolObject = parameter as WindowAndMenuToolObject;
                if (toolObject.Window != null)
                {
                    WindowViewLoadService.ShowWindow(demoSettingsViewModel, true, toolObject.Window);
                }
                else
                {
                    var source = PresentationSource.FromVisual(toolObject.Tool) as System.Windows.Interop.HwndSource;
                    WindowViewLoadService.ShowWindow(demoSettingsViewModel, true, source.Handle);
                }

                if (demoSettingsViewModel.IsDirty)
                {
                    _exercise.AdditionalSettings["ShareWeights"] =
                        demoSettingsViewModel.ShareVariables.ToString(CultureInfo.InvariantCulture);
                    var hiddenvars = demoSettingsViewModel.GetHiddenVariables();

                    _exercise.AdditionalSettings["HiddenWeights"] = XmlSerializer<string[]>.WriteToString(hiddenvars.AsArray());
                    Events.GetEvent<SegmentationDirtyEvent>().Publish();
                }

                UpdateSegmentAndWeightInfo();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }

        public BasicCommand WeightsChangedCommand { get; private set; }

        private void WeightsChanged(object e)
        {
            UIServices.SetBusyState();
            try
            {
                // Published before the rebuild, as in SegmentsChanged.
                Events.GetEvent<WeightingVariableChangedEvent>().Publish();
                UpdateSegmentAndWeightInfo();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }

        private string[] GetHiddenSegments()
        {
            // Returns an empty array when the setting is missing or empty, so callers can test
            // Contains without a null check.
            var hiddenSegments = new string[0];
            var hiddenSegsStr = _exercise.AdditionalSettings.GetValueAsType("HiddenSegments", (string)null);
            if (!string.IsNullOrEmpty(hiddenSegsStr))
            {
                hiddenSegments = XmlSerializer<string[]>.ReadFromString(hiddenSegsStr);
            }
            return hiddenSegments;
        }

        private string[] GetHiddenWeights()
        {
            var hiddenWeights = new string[0];
            var hiddenWeightsStr = _exercise.AdditionalSettings.GetValueAsType("HiddenWeights", (string)null);
            if (!string.IsNullOrEmpty(hiddenWeightsStr))
            {
                hiddenWeights = XmlSerializer<string[]>.ReadFromString(hiddenWeightsStr);
            }
            return hiddenWeights;
        }

        //Updating Segments and Weights for First Time
        private void LoadSegmentAndWeightInfo()
        {
            using (var timer = new TraceTimer("LoadSegmentAndWeightInfo"))
            {
                SegmentOptions = new ObservableCollection<SegmentsViewModel>();
                WeightOptions = new ObservableCollection<CheckBoxOption>();

                var hiddenSegments = GetHiddenSegments();
                var hiddenWeights = GetHiddenWeights();

                // Unlike the update path, None is added only when the provider has at least one
                // variable, so a null or empty provider leaves both lists empty.
                if (_demographicProvider != null && _demographicProvider.DemographicVariables != null &&
                    _demographicProvider.DemographicVariables.Any())
                {
                    // None starts checked, so no weighting variable is selected at first.
                    WeightOptions.Add(new CheckBoxOption("None", true, -1, true));
                    foreach (var weightingVar in _demographicProvider.DemographicVariables)
                    {
                        // Continuous variables become weight options and categorical ones become
                        // segments. Variables of any other type are skipped.
                        if (weightingVar.VariableType.IsOneOf(VariableDataType.Continuous, VariableDataType.ContinuousLogic))
                        {
                            if (!hiddenWeights.Contains(weightingVar.Label))
                            {
                                WeightOptions.Add(new CheckBoxOption(weightingVar.Label, false, -1, true));
                            }
                        }
                        else if (weightingVar.VariableType.IsOneOf(VariableDataType.Categorical, VariableDataType.CategoricalLogic))
                        {
                            if (!hiddenSegments.Contains(weightingVar.Label))
                            {
                                var segmentvm = new SegmentsViewModel(null) { Name = weightingVar.Label, IsChecked = false };
                                var subCategories =
                                    weightingVar.Categories.Select(v => new SegmentsViewModel(segmentvm) { Name = v.Label, IsChecked = false });
                                foreach (var subCategory in subCategories)
                                {
                                    // Each category and each parent publishes
                                    // SegmentationDirtyEvent when its dirty state changes.
                                    subCategory.IsDirtyChanged += (sender, e) => { Events.GetEvent<SegmentationDirtyEvent>().Publish(); };
                                    segmentvm.SubCategories.Add(subCategory);
                                }
                                segmentvm.IsDirtyChanged += (sender, e) => { Events.GetEvent<SegmentationDirtyEvent>().Publish(); };
                                if (!hiddenSegments.Contains(segmentvm.Name))
                                {
                                    SegmentOptions.Add(segmentvm);
                                }
                            }
                        }
                    }
                }

                // Both collections were replaced, so bindings need these change notices to pick
                // them up.
                RaisePropertyChanged(nameof(SegmentOptions));
                RaisePropertyChanged(nameof(WeightOptions));

                timer.Finish(bWriteToConsole: false);
            }
        }
        //Updating Segment and Weights after Initialisation
        private void UpdateSegmentAndWeightInfo()
        {
            using (var timer = new TraceTimer("UpdateSegmentAndWeightInfo"))
            {
                // Fresh collections are built and swapped in at the end. The old option instances
                // are only read for their check states.
                var newSegment = new ObservableCollection<SegmentsViewModel>();
                // None starts unchecked and is checked at the end only if no weighting variable
                // kept its check.
                var newWeightings = new ObservableCollection<CheckBoxOption> { new CheckBoxOption("None", false, -1, true) };
                var hiddenSegments = GetHiddenSegments();
                var hiddenWeights = GetHiddenWeights();

                if (_demographicProvider != null && _demographicProvider.DemographicVariables != null &&
                    _demographicProvider.DemographicVariables.Any())
                {
                    foreach (var segvar in _demographicProvider.DemographicVariables.Where(v => v.VariableType.IsOneOf(VariableDataType.Categorical, VariableDataType.CategoricalLogic)))
                    {
                        // Matching is by label. Two existing options with the same label make
                        // SingleOrDefault throw, which the command handlers report in their
                        // message box.
                        var oldsegmentvm = SegmentOptions.SingleOrDefault(v => v.Name == segvar.Label);
                        SegmentsViewModel newsegmentvm = null;
                        // A known segment copies each category's check by label. New categories
                        // start unchecked, and categories no longer in the provider are dropped.
                        if (oldsegmentvm != null)
                        {
                            newsegmentvm = new SegmentsViewModel(null)
                            {
                                IsChecked = oldsegmentvm.IsChecked,
                                Name = oldsegmentvm.Name
                            };
                            foreach (var cat in segvar.Categories.ToList())
                            {
                                var oldsubcat = oldsegmentvm.SubCategories.SingleOrDefault(v => v.Name == cat.Label);
                                var subCategory = new SegmentsViewModel(newsegmentvm)
                                {
                                    IsChecked = false,
                                    Name = cat.Label
                                };
                                if (oldsubcat != null)
                                {
                                    subCategory.IsChecked = oldsubcat.IsChecked;
                                }
                                newsegmentvm.SubCategories.Add(subCategory);
                            }
                        }
                        else
                        {
                            newsegmentvm = new SegmentsViewModel(null)
                            {
                                Name = segvar.Label,
                                IsChecked = false
                            };
                            var subCategories =
                                segvar.Categories.Select(
                                    v => new SegmentsViewModel(newsegmentvm) { Name = v.Label, IsChecked = false });
                            foreach (var subCategory in subCategories)
                            {
                                newsegmentvm.SubCategories.Add(subCategory);
                            }
                        }

                        // The parent's state is derived from its children and replaces any value
                        // copied above: all unchecked gives false, all checked gives true, and a
                        // mix gives null. For checks [true, false, true], the first test fails on
                        // true and the second on false, so IsChecked becomes null. With no
                        // categories, All is true on the empty list and the parent is false.
                        if (newsegmentvm.SubCategories.All(v => v.IsChecked == false))
                        {
                            newsegmentvm.IsChecked = false;
                        }
                        else
                        {
                            if (newsegmentvm.SubCategories.All(v => v.IsChecked == true))
                            {
                                newsegmentvm.IsChecked = true;
                            }
                            else
                            {
                                newsegmentvm.IsChecked = null;
                            }
                        }

                        // Hidden segments are built but not kept. When one is unhidden later it
                        // has no old entry, so it starts fully unchecked.
                        if (!hiddenSegments.Contains(newsegmentvm.Name))
                            newSegment.Add(newsegmentvm);
                    }

                    foreach (var label in _demographicProvider.DemographicVariables.Where(v => v.VariableType.IsOneOf(VariableDataType.Continuous, VariableDataType.ContinuousLogic)).Select(v => v.Label))
                    {
                        if (!hiddenWeights.Contains(label))
                        {
                            // A weight keeps its check only if an option with the same label
                            // existed before. Hidden weights are dropped.
                            var oldWeight = WeightOptions.SingleOrDefault(v => v.Name == label);
                            var check = oldWeight != null && oldWeight.IsChecked;
                            newWeightings.Add(new CheckBoxOption(label, check, -1, true));
                        }
                    }
                }
                // Makes sure at least one weight option is checked. If Age was checked before, it
                // stays checked and None stays false; with nothing checked, None becomes true. A
                // checked None from before is never carried over.
                if (!newWeightings.Any(v => v.IsChecked)) newWeightings[0].IsChecked = true;
                SegmentOptions = newSegment;
                WeightOptions = newWeightings;

                // Handlers are attached only after the lists are built, so any IsDirtyChanged
                // raised while IsChecked is set during the rebuild reaches no handler and
                // publishes nothing.
                foreach (var newseg in SegmentOptions)
                {
                    if (newseg.SubCategories != null)
                    {
                        foreach (var newsub in newseg.SubCategories)
                        {
                            newsub.IsDirtyChanged += (sender, e) => { Events.GetEvent<SegmentationDirtyEvent>().Publish(); };
                        }
                    }
                    newseg.IsDirtyChanged += (sender, e) => { Events.GetEvent<SegmentationDirtyEvent>().Publish(); };
                }
                foreach (var newwt in WeightOptions)
                {
                    newwt.IsDirtyChanged += (sender, e) => { Events.GetEvent<SegmentationDirtyEvent>().Publish(); };
                }

                RaisePropertyChanged(nameof(SegmentOptions));
                RaisePropertyChanged(nameof(WeightOptions));
                timer.Finish(bWriteToConsole: false);
            }
        }
    }
}
