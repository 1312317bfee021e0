/*
 * Defines read and write access to a set of conjoint attributes and their levels, addressed by
 * integer index. Each attribute has a label, a data type, a rank order and a price flag, and each
 * level has a label and a numeric value. Setters return a bool, and changes are announced through
 * events that carry the attribute index, or the attribute and level indexes.
 */
using System;
using System.Collections.Generic;

namespace BRASATEC.Data.Conjoint {
  /// <summary>
  /// Handlers receive the index of the attribute whose property changed.
  /// </summary>
  public delegate void AttributeEventHandler(int att);
  public delegate void AttributeLevelEventHandler(int att, int level);

	public interface IAttributeInfo {
    /// <summary>
    /// Gets the number of attributes.
    /// </summary>
    int AttributeCount { get; }

    string GetAttributeLabel(int iAtt);
    bool SetAttributeLabel(int iAtt, string strLabel);

    VariableDataType GetAttributeVariableType(int iAtt);
    bool SetAttributeVariableType(int iAtt, VariableDataType vartype);

    AttributeRankOrder GetAttributeRankOrder(int iAtt);
    bool SetAttributeRankOrder(int iAtt, AttributeRankOrder order);

    bool GetAttributeIsPrice(int iAtt);
    bool SetAttributeIsPrice(int iAtt, bool isprice);

    /// <summary>
    /// One overload adds an existing Attribute object; the other builds an attribute from its
    /// separate properties.
    /// </summary>
    bool AddAttribute(Attribute att);
    bool AddAttribute(string label, VariableDataType vartype, AttributeRankOrder order, bool isprice);
    bool RemoveAttribute(int iAtt);

    event AttributeEventHandler AttributeLabelChanged;
    event AttributeEventHandler AttributeVariableTypeChanged;
    event AttributeEventHandler AttributeRankOrderChanged;
    event AttributeEventHandler AttributeIsPriceChanged;

    int GetAttributeLevelCount(int iAtt);
    IEnumerable<string> GetAttributeLevelLabels(int iAtt);
    IEnumerable<double> GetAttributeLevelValues(int iAtt, bool bCenter = false);
    string GetAttributeLevelLabel(int iAtt, int iLev);
    bool SetAttributeLevelLabel(int iAtt, int iLev, string strLabel);
    double GetAttributeLevelValue(int iAtt, int iLev, bool bCenter = false);
    bool SetAttributeLevelValue(int iAtt, int iLev, double dValue);

    bool AddAttributeLevel(int iAtt, string strLabel, double dValue);
    bool RemoveAttributeLevel(int iAtt, int iLev);

    event AttributeLevelEventHandler AttributeLevelLabelChanged;
    event AttributeLevelEventHandler AttributeLevelValueChanged;
  }
}
