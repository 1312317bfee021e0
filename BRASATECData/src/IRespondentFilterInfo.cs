/*
 * Defines a list of respondent filters. Each filter compares one variable, chosen by integer
 * index, against a constant using one of six comparators. The list can be enabled and summarized,
 * and it tests whether a respondent's variable values qualify.
 */
using System.Collections.Generic;

using System.ComponentModel;

namespace BRASATEC.Data {
  /// <summary>
  /// The Description attributes hold the operator symbols shown to users, and the explicit values
  /// fix the integer for each comparator.
  /// </summary>
  public enum RespondentFilterComparator : int {
    [Description("=")]
    Equal = 0,
    [Description("!=")]
    NotEqual = 1,
    [Description(">")]
    GreaterThan = 2,
    [Description("<")]
    LessThan = 3,
    [Description(">=")]
    GreaterThanOrEqual = 4,
    [Description("<=")]
    LessThanOrEqual = 5
  }

	public interface IRespondentFilterInfo {
    bool Enabled { get; set; }

    IEnumerable<int> FilterVariables { get; }
    int FilterCount { get; }
    string GetFilterSummary(bool bIncludeHeader, IDemographicVariableInfo demographics);

    /// <summary>
    /// Returns the variable index, comparator and comparison value of the filter at iIdx through
    /// the ref arguments.
    /// </summary>
    void GetRespondentFilter(int iIdx, ref int iVariable, ref RespondentFilterComparator comparator, ref double dCompareValue);
    bool SetRespondentFilter(int iIdx, int iVariable, RespondentFilterComparator comparator, double dCompareValue);
    bool AddRespondentFilter(RespondentFilter filter);
    bool AddRespondentFilter(int iVariable, RespondentFilterComparator comparator, double dCompareValue);
    bool RemoveRespondentFilter(int iIdx);

    bool IsFilterValid(int idx);
    bool IsQualified(double[] adVariables);
	}
}
