/*
 * Chooses a weighting variable by index and derives a respondent's weight from their variable
 * values.
 */
namespace BRASATEC.Data {
	public interface IRespondentWeightInfo {
    int WeightingVariable { get; set; }
    double GetRespondentWeight(double[] adVariables);
	}
}
