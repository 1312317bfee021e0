/*
 * Extends the attribute set with a coding method for each attribute, pairwise interactions between
 * attributes, and counts of coded parameters. Interactions are kept in an indexed list and can be
 * looked up either by index or by their pair of attribute indexes.
 */
using System.Collections.Generic;

namespace BRASATEC.Data.Conjoint {
  public interface IAttributeModel : IAttributeInfo {
    AttributeCodingMethod GetAttributeCodingMethod(int iAtt);
    bool SetAttributeCodingMethod(int iAtt, AttributeCodingMethod coding);

    /// <summary>
    /// This overload also takes a coding method. Rank order defaults to None and the price flag to
    /// false.
    /// </summary>
    bool AddAttribute(string strLabel, VariableDataType vartype, AttributeCodingMethod coding, AttributeRankOrder order = AttributeRankOrder.None, bool isprice = false);

    string GetAttributeSummary(int iAtt);

    event AttributeEventHandler AttributeCodingMethodChanged;

    int InteractionCount { get; }

    /// <summary>
    /// Returns the two attribute indexes of the interaction at iIdx through the ref arguments.
    /// </summary>
    void GetInteraction(int iIdx, ref int iAtt1, ref int iAtt2);
    bool SetInteraction(int iIdx, int iAtt1, int iAtt2);
    bool AddInteraction(int iAtt1, int iAtt2);
    bool RemoveInteraction(int iIdx);

    bool DoesInteractionExist(int iAtt1, int iAtt2);
    int GetInteractionIdx(int iAtt1, int iAtt2);
    int GetInteractionTermCount(int iIdx);
    int GetInteractionTermCount(int iAtt1, int iAtt2);
    int GetTotalInteractionTerms();
    IEnumerable<string> GetInteractionLabels(int idx);

    IEnumerable<AttributeCodingMethod> AvailableCodingMethods { get; set; }

    int GetCodedParameterCount(int iAtt, VariableCodingMethod varcoding, bool bExpanded);
    int GetCodedParameterCount(VariableCodingMethod varcoding, bool bExpanded, bool bIncludeNone = false);
  }
}
