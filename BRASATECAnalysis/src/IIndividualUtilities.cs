/*
 * Gives per-respondent utility records by string ID or by position, with a respondent count, the
 * list of IDs and an availability check.
 */
using System.Collections.Generic;

namespace BRASATEC.Analysis
{
    public interface IIndividualUtilities : IUtilityDataProvider, IUtilityAttributeModelProvider
    {
        int RespondentCount { get; }
        IEnumerable<string> RespondentIDs { get; }
        bool IsRespondentAvailable(string strID);

        UtilityRecord GetRespondent(string strID);
        UtilityRecord GetRespondent(int idx);
    }
}
