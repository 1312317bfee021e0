/*
 * Gives access to demographic records keyed by respondent ID, each record being a string-to-string
 * dictionary, with calls to read, write, rename and remove respondents.
 */
using System.Collections.Generic;

using BRASATEC.Application;

namespace BRASATEC.Data {
	public interface IDemographicProvider : IDemographicVariableInfo {
		IEnumerable<string> RespondentIDs { get; }
		
    Dictionary<string, string> GetRespondent(string id);
    void SetRespondent(string id, Dictionary<string, string> demographics);

    void RenameRespondent(string oldid, string newid);

    void RemoveRespondent(string id);
	}
}
