/*
 * Contract for returning error query results; obj defaults to null when omitted.
 */
using System.Collections.Generic;

namespace BRASATEC.Application
{
    public interface ISupportErrorQueries
    {
        IEnumerable<ErrorQueryInfo> QueryErrors(object obj = null);
    }
}
