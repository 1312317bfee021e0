/*
 * Manages the list of demographic variables, addressed by label through the indexer and through
 * the rename, add and remove calls.
 */
using System.Collections.Generic;

namespace BRASATEC.Data {
	public interface IDemographicVariableInfo {
    IEnumerable<DemographicVariable> DemographicVariables { get; set; }
    DemographicVariable this[string label] { get; set; }

    void RenameVariable(string oldlabel, string newlabel);

    void AddVariable(DemographicVariable variable);
    void RemoveVariable(string label);
	}
}
