using System.Collections.Generic;

namespace BRASATEC.Analysis.Simulation.Conjoint
{
    /// <summary>
    /// The conjoint exercise that the caller hands in: its additional settings, saved with the exercise.
    /// </summary>
    public interface IConjointExerciseInfo
    {
        IDictionary<string, string> AdditionalSettings { get; }
    }
}
