/*
 * Contract for attaching to a data presenter and recording that attachment.
 */
using Infragistics.Windows.DataPresenter;

namespace BRASATEC.Windows.InfragisticsExtensions
{
    public interface IXamDataPresenterFieldAdorner
    {
        bool IsAttached { get; set; }
        void Attach(DataPresenterBase presenter);
    }
}
