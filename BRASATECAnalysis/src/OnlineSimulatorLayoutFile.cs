/*
 * Writes an XML layout that tells the Online Simulator which column of a utilities data file holds
 * each value. Columns are numbered from 1 in a fixed order: respondent ID, optional fit,
 * demographics, then attribute columns, then one column per interaction term, then the optional
 * none column. Linear and Piecewise attributes take one column each, and PartWorth attributes take
 * one per level. A single counter, iNextColumn, advances in exactly that order, so the order of
 * the writes must match the data file's column order. Excluded attributes are described with
 * labels but take no column.
 */
using System;
using System.Xml;
using System.Linq;

using Text = System.Text;
using BRASATEC.Data.Conjoint;

namespace BRASATEC.Analysis
{
    /// <summary>
    /// Generates an xml file that can be imported into the Online Simulator software.
    /// </summary>
    public class OnlineSimulatorLayoutFile
    {
        //Cannot construct
        private OnlineSimulatorLayoutFile() { }

        /// <summary>
        /// Generates an xml file that can be imported into the Online Simulator software.
        /// </summary>
        /// <param name="strFile">The name of the output file.</param>
        /// <param name="strCreator">The creator written to the layout file.</param>
        /// <param name="strProject">The project name.</param>
        /// <param name="strRespIDColumnHeader">The name of the column containing respondent IDs.</param>
        /// <param name="strFitColumnHeader">The name of the column containing fit values.</param>
        /// <param name="colDemographics">A collection of strings specifying the names of demographic variable columns to transfer to the Online Simulator.</param>
        /// <param name="modelinfo">A model specification (maineffects, piecewise, interactions, and none option).</param>
        /// <param name="bNoneOption">Specifies whether to include a "None" column in the output file.</param>
        public static void Create(string strFile, string strCreator, string strProject, string strRespIDColumnHeader, string strFitColumnHeader, System.Collections.Generic.IEnumerable<string> colDemographics, IAttributeModel modelinfo, bool bNoneOption)
        {
            // The using block disposes the writer even when an unsupported coding throws part-way
            // through.
            using (XmlTextWriter xtw = new XmlTextWriter(strFile, Text.Encoding.UTF8))
            {
                xtw.Formatting = Formatting.Indented;

                xtw.WriteStartDocument();
                xtw.WriteStartElement("sawtoothSoftwareLayout");
                xtw.WriteAttributeString("creator", strCreator);

                // A non-empty fit header claims column 2 and shifts every later column by one.
                bool bFitColumn = !string.IsNullOrEmpty(strFitColumnHeader);

                xtw.WriteStartElement("segmentationVariables");
                xtw.WriteStartElement("variable");
                // The respondent ID is always column 1.
                xtw.WriteAttributeString("column", "1");
                xtw.WriteAttributeString("isRespondentId", "true");
                xtw.WriteElementString("variableLabel", strRespIDColumnHeader);
                xtw.WriteEndElement();
                if (colDemographics != null)
                {
                    // Demographic i goes to column i + 3 with a fit column and to i + 2 without
                    // one, so the first two land in columns 3 and 4 when a fit header is given.
                    string[] strDemographics = colDemographics.ToArray();
                    for (int i = 0; i < strDemographics.Length; i++)
                    {
                        xtw.WriteStartElement("variable");
                        xtw.WriteAttributeString("column", (i + (bFitColumn ? 3 : 2)).ToString());
                        xtw.WriteAttributeString("variableType", "number");
                        xtw.WriteElementString("variableLabel", strDemographics[i]);
                        xtw.WriteEndElement();
                    }
                }
                xtw.WriteEndElement();

                xtw.WriteStartElement("utilities");
                xtw.WriteElementString("runName", strProject);
                if (bFitColumn)
                {
                    xtw.WriteStartElement("fit");
                    xtw.WriteAttributeString("column", "2");
                    xtw.WriteElementString("label", strFitColumnHeader);
                    xtw.WriteEndElement();
                }

                int iNextColumn = bFitColumn ? 3 : 2;
                if (colDemographics != null)
                {
                    // colDemographics is enumerated a second time here, so it must yield the same
                    // items as above for the attribute columns to follow the last demographic.
                    iNextColumn += colDemographics.Count();
                }
                // Example: a fit column and two demographics put iNextColumn at 5. A 3-level
                // PartWorth attribute 1 takes columns 5 to 7, a Linear attribute 2 takes 8, their
                // interaction takes 9 to 11 and the none column takes 12.
                for (int iAtt = 0; iAtt < modelinfo.AttributeCount; iAtt++)
                {
                    xtw.WriteStartElement("attribute");
                    // Attribute and level numbers in the file are 1-based.
                    xtw.WriteAttributeString("number", (iAtt + 1).ToString());

                    switch (modelinfo.GetAttributeCodingMethod(iAtt))
                    {
                        case AttributeCodingMethod.PartWorth:
                            xtw.WriteAttributeString("coding", "partworth");
                            break;
                        case AttributeCodingMethod.Linear:
                        case AttributeCodingMethod.Piecewise:
                            xtw.WriteAttributeString("coding", "linear");
                            // Linear and Piecewise attributes get one column for the whole
                            // attribute, written on the attribute element rather than on levels.
                            xtw.WriteAttributeString("column", (iNextColumn++).ToString());
                            break;
                        case AttributeCodingMethod.ReverseBrownsLinear:
                        case AttributeCodingMethod.FixedPriceSeries:
                            // These codings stop the whole export with an exception.
                            throw new Exception("This attribute coding is unsupported at this time.");
                        case AttributeCodingMethod.Excluded:
                            // Excluded attributes are listed but advance no column.
                            xtw.WriteAttributeString("coding", "excluded");
                            break;
                        default:
                            throw new Exception("Unknown attribute coding");
                    }

                    xtw.WriteElementString("label", modelinfo.GetAttributeLabel(iAtt));

                    switch (modelinfo.GetAttributeCodingMethod(iAtt))
                    {
                        case AttributeCodingMethod.PartWorth:
                            #region MultinomialEffectsCoding

                            // PartWorth: every level, including the last, gets its own column.
                            for (int iLev = 0; iLev < modelinfo.GetAttributeLevelCount(iAtt); iLev++)
                            {
                                xtw.WriteStartElement("level");
                                xtw.WriteAttributeString("number", (iLev + 1).ToString());
                                xtw.WriteAttributeString("column", (iNextColumn++).ToString());
                                xtw.WriteElementString("label", modelinfo.GetAttributeLevelLabel(iAtt, iLev));
                                xtw.WriteEndElement();
                            }

                            #endregion
                            break;
                        case AttributeCodingMethod.Linear:
                        case AttributeCodingMethod.Piecewise:
                            #region Linear

                            for (int iLev = 0; iLev < modelinfo.GetAttributeLevelCount(iAtt); iLev++)
                            {
                                xtw.WriteStartElement("level");
                                xtw.WriteAttributeString("number", (iLev + 1).ToString());
                                xtw.WriteElementString("label", modelinfo.GetAttributeLevelLabel(iAtt, iLev));
                                // Linear levels carry their value instead of a column.
                                xtw.WriteElementString("value", modelinfo.GetAttributeLevelValue(iAtt, iLev, false).ToString());
                                xtw.WriteEndElement();
                            }

                            #endregion
                            break;
                        case AttributeCodingMethod.ReverseBrownsLinear:
                        case AttributeCodingMethod.FixedPriceSeries:
                            throw new Exception("This attribute coding is unsupported at this time.");
                        case AttributeCodingMethod.Excluded:
                            #region Continuous

                            // Excluded attributes write only level labels.
                            for (int iLev = 0; iLev < modelinfo.GetAttributeLevelCount(iAtt); iLev++)
                            {
                                xtw.WriteStartElement("level");
                                xtw.WriteAttributeString("number", (iLev + 1).ToString());
                                xtw.WriteElementString("label", modelinfo.GetAttributeLevelLabel(iAtt, iLev));
                                xtw.WriteEndElement();
                            }

                            #endregion
                            break;
                        default:
                            throw new Exception("Unknown attribute coding");
                    }

                    xtw.WriteEndElement();
                }

                // Interaction terms are numbered after every attribute column.
                for (int iInter = 0; iInter < modelinfo.InteractionCount; iInter++)
                {
                    int iAtt1 = 0;
                    int iAtt2 = 0;
                    // GetInteraction fills the two zero-based attribute indices through the ref
                    // arguments.
                    modelinfo.GetInteraction(iInter, ref iAtt1, ref iAtt2);

                    int iNoTerms1 = 0;
                    int iNoTerms2 = 0;

                    // Term counts use every level for PartWorth and FixedPriceSeries and one for
                    // Linear-type codings. A pair involving an Excluded attribute is skipped
                    // without writing an element or using a column.
                    switch (modelinfo.GetAttributeCodingMethod(iAtt1))
                    {
                        case AttributeCodingMethod.Excluded:
                            continue; //Continuous does not make sense with interactions
                        case AttributeCodingMethod.PartWorth:
                        case AttributeCodingMethod.FixedPriceSeries:
                            iNoTerms1 = modelinfo.GetAttributeLevelCount(iAtt1);
                            break;
                        case AttributeCodingMethod.Linear:
                        case AttributeCodingMethod.Piecewise:
                        case AttributeCodingMethod.ReverseBrownsLinear:
                            iNoTerms1 = 1;
                            break;
                    }


                    switch (modelinfo.GetAttributeCodingMethod(iAtt2))
                    {
                        case AttributeCodingMethod.Excluded:
                            continue; //Continuous does not make sense with interactions
                        case AttributeCodingMethod.PartWorth:
                        case AttributeCodingMethod.FixedPriceSeries:
                            iNoTerms2 = modelinfo.GetAttributeLevelCount(iAtt2);
                            break;
                        case AttributeCodingMethod.Linear:
                        case AttributeCodingMethod.Piecewise:
                        case AttributeCodingMethod.ReverseBrownsLinear:
                            iNoTerms2 = 1;
                            break;
                    }

                    xtw.WriteStartElement("interaction");
                    xtw.WriteAttributeString("attribute1", (iAtt1 + 1).ToString());
                    xtw.WriteAttributeString("attribute2", (iAtt2 + 1).ToString());

                    // Writes one term per level pair, with the first attribute's levels as the
                    // outer loop, each taking the next column.
                    for (int iLev1 = 0; iLev1 < iNoTerms1; iLev1++)
                    {
                        for (int iLev2 = 0; iLev2 < iNoTerms2; iLev2++)
                        {
                            xtw.WriteStartElement("term");
                            xtw.WriteAttributeString("attribute1Level", (iLev1 + 1).ToString());
                            xtw.WriteAttributeString("attribute2Level", (iLev2 + 1).ToString());
                            xtw.WriteAttributeString("column", (iNextColumn++).ToString());
                            xtw.WriteEndElement();
                        }
                    }
                    xtw.WriteEndElement();
                }

                // The none column, when requested, is the last column.
                if (bNoneOption)
                {
                    xtw.WriteStartElement("none");
                    xtw.WriteAttributeString("column", (iNextColumn++).ToString());
                    xtw.WriteEndElement();
                }

                // Closes the utilities element; the next call closes the root element.
                xtw.WriteEndElement();

                xtw.WriteEndElement();
                xtw.WriteEndDocument();
            }
        }
    }
}
