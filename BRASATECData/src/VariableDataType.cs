/*
 * Lists variable data types, numbered from 0 in order, with Categorical fixed at 0.
 */
namespace BRASATEC.Data {
  public enum VariableDataType : int {
    Categorical = 0,
    Continuous,
    UserSpecifiedContinuous,
    Text,
    CategoricalLogic,
    ContinuousLogic
  }
}
