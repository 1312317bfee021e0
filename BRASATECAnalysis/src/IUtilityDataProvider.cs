using System.Collections.Generic;
using System.Linq;
using BRASATEC.Data.Conjoint;

namespace BRASATEC.Analysis
{
    /// <summary>
    /// IUtilityDataProvider provides attributed information about stored utilities.
    /// This provides the basis for analysis tools operating on utilities.
    /// </summary>
    public interface IUtilityDataProvider
    {
        /// <summary>
        /// A name for the utilities stored herein.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Source of the utilities, such as File or Interface
        /// </summary>
        UtilityProviderType ProviderType { get; }

        /// <summary>
        /// Denotes the contents of this provider, such as individual-level, aggregate, or
        /// collection of posterior draws.
        /// </summary>
        UtilityType UtilityType { get; }

        /// <summary>
        /// Returns true if this augmented utility class supports fit statistics.
        /// </summary>
        bool SupportsFitStatistic { get; }

        /// <summary>
        /// Total number of utilities stored in this provider.
        /// </summary>
        int UtilityCount { get; }
    }

    /// <summary>
    /// Defines an interface for those augmented utility classes that can provide their utilities
    /// from a text data file, which is manifested by a filter and a file.
    /// </summary>
    public interface IUtilityFileDataProvider : IUtilityDataProvider
    {
        /// <summary>
        /// A filter string for the source file, i.e. "Excel File (*.xlsx)|*.xlsx|Excel File 97-2013 (*.xls)|*.xls"
        /// </summary>
        string FileFilter { get; }

        /// <summary>
        /// Returns the path to a source file, or null if there is no file available.
        /// </summary>
        string DataFile { get; }
    }

    /// <summary>
    /// IUtilityAttributeModelProvider defines an interface supported by those utility data   
    /// providers that indicate their structure by a conjoint attribute model.
    /// </summary>
    public interface IUtilityAttributeModelProvider
    {
        /// <summary>
        /// True if the attributes have names
        /// </summary>
        bool SupportsAttributeLabels { get; }

        /// <summary>
        /// True if the levels have names
        /// </summary>
        bool SupportsLevelLabels { get; }

        /// <summary>
        /// True if the levels have a numeric value (not necessarily distinct)
        /// </summary>
        bool SupportsLevelValues { get; }

        /// <summary>
        /// True if this object can provide an attribute model, which may not 
        /// be available until analysis is done.
        /// </summary>
        bool ContainsModelInfo { get; }

        /// <summary>
        /// Returns the attribute model of the underlying conjoint model.
        /// </summary>
        /// <returns>The attribute model</returns>
        IAttributeModel GetAttributeModel();

        /// <summary>
        /// True if the utilities include a None parameter.
        /// </summary>
        bool ContainsNoneParameter { get; }  
    }

    /// <summary>
    /// Defines the kind of augmented utility class provider
    /// </summary>
    public enum UtilityProviderType
    {
        /// <summary>
        /// This provider contains utility estimates from a file.
        /// </summary>
        File,

        /// <summary>
        /// This provider contains utility estimates from an object defining 
        /// specific interfaces, namely IUtilityInterface.
        /// </summary>
        Interface
    }

    /// <summary>
    /// IUtilityDraws can contain one or more posterior draws for each stored utility.
    /// This interface is exclusive to utility type UtilityType.Draws.
    /// </summary>
    public interface IUtilityDraws : IUtilityDataProvider, IUtilityAttributeModelProvider
    {
        /// <summary>
        /// Returns the number of respondents containing draws available in this augmented
        /// utility class.
        /// </summary>
        int RespondentCount { get; }

        /// <summary>
        /// Returns the number of draws available in this augmented utility class for each
        /// respondent.  The number of draws is uniform among all respondents.
        /// </summary>
        int DrawCount { get; }
        /// <summary>
        /// A sequence of available respondent identifiers.
        /// </summary>
        IEnumerable<string> RespondentIDs { get; }
        /// <summary>
        /// Returns true if the draws exist for the respondent specified, by identifier.
        /// </summary>
        /// <param name="strID">Identifier</param>
        /// <returns>True if the draws exist for the identifier strID</returns>
        bool IsRespondentAvailable(string strID);
        /// <summary>
        /// Fetches the utilities and metadata for the respondent and draw specified, by respondent identifier.
        /// The respondent identifier must exist.
        /// </summary>
        /// <param name="strID">Respondent identifier</param>
        /// <param name="draw">Zero-based index to the draw</param>
        /// <returns></returns>
        UtilityRecord GetDraw(string strID, int draw);
        /// <summary>
        /// Fetches the utilities and metadata for the respondent and draw specified, by index.
        /// This is the mechanism to get all available draws confined to a single respondent,
        /// i.e. use the loop: for draw = 0 to DrawCount - 1, GetDraw(0, draw).
        /// </summary>
        /// <param name="idx">Zero-based index of Respondent ID</param>
        /// <param name="draw">Zero-based index of the draw</param>
        /// <returns></returns>
        UtilityRecord GetDraw(int idx, int draw);
    }
}
