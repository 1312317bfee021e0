/*
 * The value of the FieldAdornerSettings attached property: the field adorners of a data presenter. Attach joins each
 * adorner that is an IXamDataPresenterFieldAdorner and not yet attached to the presenter; Detach lets it go.
 */
using Infragistics.Windows.DataPresenter;

namespace BRASATEC.Windows.InfragisticsExtensions
{
    public class FieldAdornerSettings
    {
        public FieldAdornerCollection Adorners { get; } = new FieldAdornerCollection();

        public DataPresenterBase Presenter { get; private set; }

        public void Attach(DataPresenterBase presenter)
        {
            Presenter = presenter;
            foreach (var adorner in Adorners)
            {
                if (adorner.Adorner is IXamDataPresenterFieldAdorner fieldAdorner && !fieldAdorner.IsAttached)
                {
                    fieldAdorner.Attach(presenter);
                }
            }
        }

        public void Detach()
        {
            foreach (var adorner in Adorners)
            {
                if (adorner.Adorner is IXamDataPresenterFieldAdorner fieldAdorner)
                {
                    fieldAdorner.IsAttached = false;
                }
            }
            Presenter = null;
        }
    }
}
