/*
 * Combines respondent records and variable metadata for one demographics file, with a settable
 * label for the respondent ID.
 */
using BRASATEC.Application;

namespace BRASATEC.Data {
	public interface IDemographicFileProvider : IDemographicProvider, IDemographicVariableInfo {
		string DemographicsFile { get; }
    bool SupportsVariableInfo { get; }
    string RespondentIDLabel { get; set; }
	}
}
