/*
 * Exposes a single utility array plus the inherited data and model providers.
 */
namespace BRASATEC.Analysis
{
    public interface IAggregateUtilities : IUtilityDataProvider, IUtilityAttributeModelProvider
    {
        double[] Utilities { get; }
    }
}
