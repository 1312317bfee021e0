/*
 * The data grid that the behaviours and the record activation action attach to: a XamDataGrid whose
 * RecordsDeleting and CellUpdated events they handle.
 */
using Infragistics.Windows.DataPresenter;

namespace BRASATEC.Windows.InfragisticsExtensions
{
    public class XamDataGridEx : XamDataGrid
    {
    }
}
