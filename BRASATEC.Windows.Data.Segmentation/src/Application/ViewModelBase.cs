using System.ComponentModel;

namespace BRASATEC.Windows.Application
{
    /// <summary>
    /// Base class of view models: raises PropertyChanged for bound properties.
    /// </summary>
    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
