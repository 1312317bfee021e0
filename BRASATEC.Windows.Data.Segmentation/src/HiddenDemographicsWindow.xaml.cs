namespace BRASATEC.Windows.Data.Segmentation
{
    /// <summary>
    /// The settings dialog of the segment and weighting menus: which variables are shown, and whether the choice is shared.
    /// </summary>
    public partial class HiddenDemographicsWindow
    {
        public HiddenDemographicsWindow()
        {
            InitializeComponent();
        }
    }
}
