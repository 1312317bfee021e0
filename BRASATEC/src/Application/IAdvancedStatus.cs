/*
 * Extends IStatus with one call that sets how errors are shown, with the error list optional.
 */
using System.Collections.Generic;

namespace BRASATEC.Application
{
    public interface IAdvancedStatus : IStatus
    {
        void SetShowErrors(ErrorDisplayStatus enumShowErrorInfo, IEnumerable<ErrorQueryInfo> colErrors = null);
    }
}
