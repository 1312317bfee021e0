/*
 * Converts conjoint utility vectors between a compact effects-coded form and an expanded form, and
 * builds labels for both forms. Each method walks the model in the same order: attributes, then
 * interactions, then an optional none value. Expand copies the compact values and fills in the
 * cells that part-worth coding leaves out, so each cluster sums to zero. Compress walks the same
 * layout and keeps only the copied slots. Because every position is derived from the model's
 * attribute order, coding methods and level counts, the same model and none flag must be used for
 * an array's expansion, compression and labelling.
 */
using System.Collections.Generic;
using System.Linq;
using BRASATEC.Data;

namespace BRASATEC.Analysis
{
    /// <summary>
    /// Provides conversion methods for utilities using dummy and effects coding schemes
    /// </summary>
    public static class EffectsCodingHelpers
    {
        #region Member Functions

        /// <summary>
        /// Given a list of utilities (one for each level of each attribute and a none option),
        /// this method will add in another value for each attribute at the end of that attribute's cluster of values.
        /// This allows for a compact utility matrix to be used in other functions.
        /// </summary>
        public static double[] Expand(this double[] adUtilities, Data.Conjoint.IAttributeModel model, bool bNonePresent)
        {
            // Sized by the model's effects-coded parameter count for the given none flag. Every
            // slot written below must fall inside it, and slots not yet written hold 0.
            double[] adExpanded = new double[model.GetCodedParameterCount(VariableCodingMethod.Effects,true, bNonePresent)];

            // Two cursors: one reads the compact input and the other writes the expanded output.
            // They drift apart by one for each part-worth attribute and by the derived cells of
            // each interaction.
            int iUtilityIndex = 0;
            int iExpandedUtilityIndex = 0;
            for (int iAttribute = 0; iAttribute < model.AttributeCount; iAttribute++)
            {
                switch (model.GetAttributeCodingMethod(iAttribute))
                {
                    // A part-worth attribute with L levels has L - 1 compact values, and its
                    // missing last level is minus their sum, so the cluster sums to zero. For 0.5
                    // and -0.2 on a three-level attribute, the expanded cluster is 0.5, -0.2,
                    // -0.3.
                    case Data.Conjoint.AttributeCodingMethod.PartWorth:
                        double dRemainder = 0.0;
                        for (int iLevel = 0; iLevel < model.GetAttributeLevelCount(iAttribute) - 1; iLevel++)
                        {
                            adExpanded[iExpandedUtilityIndex] = adUtilities[iUtilityIndex];
                            dRemainder -= adUtilities[iUtilityIndex++];
                            iExpandedUtilityIndex++;
                        }
                        adExpanded[iExpandedUtilityIndex++] = dRemainder;
                        break;
                    // Linear kinds carry a single value, which is copied unchanged.
                    case Data.Conjoint.AttributeCodingMethod.Linear:
                    case Data.Conjoint.AttributeCodingMethod.LinearCountNonzero:
                    case Data.Conjoint.AttributeCodingMethod.LinearCoded:
                        adExpanded[iExpandedUtilityIndex++] = adUtilities[iUtilityIndex++];

                        break;
                    // Any other coding method advances neither cursor; continue leaves the switch
                    // and moves to the next attribute.
                    default:
                        // This variable has no utility in the compact matrix
                        continue;

                }
            }

            // Each interaction occupies its own block after all the main effects, in the model's
            // interaction order.
            for (int iInteraction = 0; iInteraction < model.InteractionCount; iInteraction++)
            {
                int iAttributeA = 0;
                int iAttributeB = 0;

                model.GetInteraction(iInteraction, ref iAttributeA, ref iAttributeB);

                // A linear attribute counts as one level, so each interaction block has LA * LB
                // slots, where LA and LB are the level counts after this adjustment.
                int iLevelCountA = model.GetAttributeLevelCount(iAttributeA);
                if (model.GetAttributeCodingMethod(iAttributeA) == Data.Conjoint.AttributeCodingMethod.Linear || model.GetAttributeCodingMethod(iAttributeA) == Data.Conjoint.AttributeCodingMethod.LinearCountNonzero || model.GetAttributeCodingMethod(iAttributeA) == Data.Conjoint.AttributeCodingMethod.LinearCoded)
                {
                    iLevelCountA = 1;
                }

                int iLevelCountB = model.GetAttributeLevelCount(iAttributeB);
                if (model.GetAttributeCodingMethod(iAttributeB) == Data.Conjoint.AttributeCodingMethod.Linear || model.GetAttributeCodingMethod(iAttributeB) == Data.Conjoint.AttributeCodingMethod.LinearCountNonzero || model.GetAttributeCodingMethod(iAttributeB) == Data.Conjoint.AttributeCodingMethod.LinearCoded)
                {
                    iLevelCountB = 1;
                }

                // Marks the start of this interaction's block; the second and third passes return
                // to it.
                int offset = iExpandedUtilityIndex;
                for (int iLevelA = 0; iLevelA < iLevelCountA; iLevelA++)
                {
                    for (int iLevelB = 0; iLevelB < iLevelCountB; iLevelB++)
                    {
                        // Cells in the last level of a part-worth attribute are derived rather
                        // than read. The compact input therefore holds only the other cells, in
                        // the same row-major order with A outer and B inner.
                        bool bCopyVariable = true;
                        if (model.GetAttributeCodingMethod(iAttributeA) == Data.Conjoint.AttributeCodingMethod.PartWorth && iLevelA == iLevelCountA - 1) bCopyVariable = false;
                        if (model.GetAttributeCodingMethod(iAttributeB) == Data.Conjoint.AttributeCodingMethod.PartWorth && iLevelB == iLevelCountB - 1) bCopyVariable = false;

                        if (bCopyVariable)
                        {
                            adExpanded[iExpandedUtilityIndex] = adUtilities[iUtilityIndex];
                            iUtilityIndex++;
                        }

                        iExpandedUtilityIndex++;
                    }
                }

                // Second pass, run while the derived cells still hold 0. It makes adOffsetsA[a]
                // minus the sum of row a, adOffsetsB[b] minus the sum of column b, and
                // dInteraction the sum of all copied cells.
                double[] adOffsetsA = new double[iLevelCountA];
                double[] adOffsetsB = new double[iLevelCountB];

                double dInteraction = 0.0;
                iExpandedUtilityIndex = offset;

                for (int iLevelA = 0; iLevelA < iLevelCountA; iLevelA++)
                {
                    for (int iLevelB = 0; iLevelB < iLevelCountB; iLevelB++)
                    {
                        adOffsetsA[iLevelA] -= adExpanded[iExpandedUtilityIndex];
                        adOffsetsB[iLevelB] -= adExpanded[iExpandedUtilityIndex];
                        dInteraction += adExpanded[iExpandedUtilityIndex];

                        iExpandedUtilityIndex++;
                    }
                }

                iExpandedUtilityIndex = offset;
                // The last cell of each row gets that row's offset and each cell of the last row
                // gets its column's offset, so every row and column sums to zero. The corner must
                // then equal the total of the copied cells. A 2 x 2 block read as 0.4 becomes 0.4,
                // -0.4, -0.4, 0.4.
                if (model.GetAttributeCodingMethod(iAttributeA) == Data.Conjoint.AttributeCodingMethod.PartWorth && model.GetAttributeCodingMethod(iAttributeB) == Data.Conjoint.AttributeCodingMethod.PartWorth)
                {
                    int iLastLevelA = iLevelCountA - 1;
                    int iLastLevelB = iLevelCountB - 1;

                    for (int iLevelA = 0; iLevelA < iLevelCountA; iLevelA++)
                    {
                        for (int iLevelB = 0; iLevelB < iLevelCountB; iLevelB++)
                        {
                            if (iLevelB == iLastLevelB && iLevelA == iLastLevelA)
                            {
                                adExpanded[iExpandedUtilityIndex] = dInteraction;
                            }
                            else if (iLevelB == iLastLevelB)
                            {
                                adExpanded[iExpandedUtilityIndex] = adOffsetsA[iLevelA];
                            }
                            else if (iLevelA == iLastLevelA)
                            {
                                adExpanded[iExpandedUtilityIndex] = adOffsetsB[iLevelB];
                            }

                            iExpandedUtilityIndex++;
                        }
                    }
                }
                else if (model.GetAttributeCodingMethod(iAttributeB) == Data.Conjoint.AttributeCodingMethod.PartWorth)
                {
                    adExpanded[iExpandedUtilityIndex + iLevelCountB - 1] = adOffsetsA[0];
                }
                else if (model.GetAttributeCodingMethod(iAttributeA) == Data.Conjoint.AttributeCodingMethod.PartWorth)
                {
                    adExpanded[iExpandedUtilityIndex + iLevelCountA - 1] = adOffsetsB[0];
                }
                // Moves the write cursor past the whole block whichever branch ran, because the
                // single-side branches write by offset without advancing it.
                iExpandedUtilityIndex = offset + iLevelCountA * iLevelCountB;
            }


            // Get none level

            if (bNonePresent)
            {
                // The none utility is the last compact value and lands directly after the
                // interaction blocks.
                adExpanded[iExpandedUtilityIndex] = adUtilities[iUtilityIndex];
            }

            return adExpanded;
        }

        /// <summary>
        /// Given a utility matrix which contains a value for each level of each attribute, and a value at the end of that attribute's cluseter
        /// which represents that attribute's offset, this function will return the compact utility matrix
        /// </summary>
        public static double[] Compress(this double[] adExpandedUtilities, Data.Conjoint.IAttributeModel model, bool bNonePresent)
        {
            // Reads the layout Expand writes and keeps only the slots Expand copied from its
            // input, skipping the derived ones, so the result has the compact order.
            List<double> adUtilities = new List<double>();

            int iExpandedUtilityIndex = 0;

            for (int iAttribute = 0; iAttribute < model.AttributeCount; iAttribute++)
            {
                switch (model.GetAttributeCodingMethod(iAttribute))
                {
                    // Takes the first L - 1 level values and skips the derived last one.
                    case Data.Conjoint.AttributeCodingMethod.PartWorth:
                        for (int iLevel = 0; iLevel < model.GetAttributeLevelCount(iAttribute) - 1; iLevel++)
                        {
                            adUtilities.Add(adExpandedUtilities[iExpandedUtilityIndex++]);
                        }
                        iExpandedUtilityIndex++;
                        break;
                    case Data.Conjoint.AttributeCodingMethod.Linear:
                    case Data.Conjoint.AttributeCodingMethod.LinearCountNonzero:
                    case Data.Conjoint.AttributeCodingMethod.LinearCoded:
                        adUtilities.Add(adExpandedUtilities[iExpandedUtilityIndex++]);
                        break;
                    // No slot is read or skipped for this attribute, matching Expand, which writes
                    // none for it.
                    default:
                        // This variable is dropped from the analysis
                        continue;
                }
            }

            for (int iInteraction = 0; iInteraction < model.InteractionCount; iInteraction++)
            {
                int iAttributeA = 0;
                int iAttributeB = 0;

                model.GetInteraction(iInteraction, ref iAttributeA, ref iAttributeB);

                // An interaction involving an excluded attribute is skipped without moving the
                // read cursor.
                if (model.GetAttributeCodingMethod(iAttributeA) == Data.Conjoint.AttributeCodingMethod.Excluded || model.GetAttributeCodingMethod(iAttributeB) == Data.Conjoint.AttributeCodingMethod.Excluded) continue;

                // Part-worth by part-worth: each of the first LA - 1 rows yields LB - 1 values and
                // skips its last column, then the whole last row of LB cells is skipped. This
                // consumes LA * LB slots, so a 3 x 3 block gives 4 values from 9 slots.
                if (model.GetAttributeCodingMethod(iAttributeA) == Data.Conjoint.AttributeCodingMethod.PartWorth && model.GetAttributeCodingMethod(iAttributeB) == Data.Conjoint.AttributeCodingMethod.PartWorth)
                {
                    for (int iLevelA = 0; iLevelA < model.GetAttributeLevelCount(iAttributeA) - 1; iLevelA++)
                    {
                        for (int iLevelB = 0; iLevelB < model.GetAttributeLevelCount(iAttributeB) - 1; iLevelB++)
                        {
                            adUtilities.Add(adExpandedUtilities[iExpandedUtilityIndex++]);
                        }
                        iExpandedUtilityIndex++;
                    }
                    iExpandedUtilityIndex += model.GetAttributeLevelCount(iAttributeB);
                }
                else if (model.GetAttributeCodingMethod(iAttributeA) == Data.Conjoint.AttributeCodingMethod.PartWorth)
                {
                    for (int iLevelA = 0; iLevelA < model.GetAttributeLevelCount(iAttributeA) - 1; iLevelA++)
                    {
                        adUtilities.Add(adExpandedUtilities[iExpandedUtilityIndex++]);
                    }
                    iExpandedUtilityIndex++;
                }
                else if (model.GetAttributeCodingMethod(iAttributeB) == Data.Conjoint.AttributeCodingMethod.PartWorth)
                {
                    for (int iLevelB = 0; iLevelB < model.GetAttributeLevelCount(iAttributeB) - 1; iLevelB++)
                    {
                        adUtilities.Add(adExpandedUtilities[iExpandedUtilityIndex++]);
                    }
                    iExpandedUtilityIndex++;
                }
                else
                {
                    // Neither side is part-worth, so the block is a single copied cell.
                    adUtilities.Add(adExpandedUtilities[iExpandedUtilityIndex++]);
                }
            }

            if (bNonePresent)
            {
                // The none value follows the last interaction block.
                adUtilities.Add(adExpandedUtilities[iExpandedUtilityIndex++]);
            }

            return adUtilities.ToArray();
        }

        /// <summary>
        /// Assuming that this model is expanded, return a list of string values describing
        /// the values of each element in the utilities
        /// </summary>
        public static IEnumerable<string> GetExpandedVariableLabels(this Data.Conjoint.IAttributeModel model, bool bNonePresent, bool bIncludeIndices)
        {
            // Walks the model in the same attribute, interaction and none order as Expand. When
            // bIncludeIndices is set, main-effect labels are prefixed with 1-based attribute and
            // level numbers, so level 3 labelled High on attribute 2 gives "2 3 High".
            List<string> asLabels = new List<string>();
            for (int iAttribute = 0; iAttribute < model.AttributeCount; iAttribute++)
            {
                switch (model.GetAttributeCodingMethod(iAttribute))
                {
                    // Part-worth and LinearSteps attributes get one label per level, including the
                    // last level.
                    case Data.Conjoint.AttributeCodingMethod.PartWorth:
                    case Data.Conjoint.AttributeCodingMethod.LinearSteps:
                        for (int iLevel = 0; iLevel < model.GetAttributeLevelCount(iAttribute); iLevel++)
                        {
                            if (bIncludeIndices)
                            {
                                asLabels.Add($"{iAttribute + 1} {iLevel + 1} {model.GetAttributeLevelLabel(iAttribute, iLevel) }");
                            }
                            else
                            {
                                asLabels.Add($"{model.GetAttributeLevelLabel(iAttribute, iLevel)}");
                            }
                        }
                        break;
                    // Linear kinds get a single label, the attribute name, with level number 1
                    // when indices are included.
                    case Data.Conjoint.AttributeCodingMethod.Linear:
                    case Data.Conjoint.AttributeCodingMethod.LinearCountNonzero:
                    case Data.Conjoint.AttributeCodingMethod.LinearCoded:
                        if (bIncludeIndices)
                        {
                            asLabels.Add($"{iAttribute + 1} 1 {model.GetAttributeLabel(iAttribute)}");
                        }
                        else
                        {
                            asLabels.Add($"{model.GetAttributeLabel(iAttribute)}");
                        }
                        break;
                    default:
                        // This variable was not included in the analysis
                        continue;
                }
            }

            for (int iInteraction = 0; iInteraction < model.InteractionCount; iInteraction++)
            {
                int iAttributeA = 0;
                int iAttributeB = 0;

                model.GetInteraction(iInteraction, ref iAttributeA, ref iAttributeB);

                // A side whose effects-coded parameter count (true flag) exceeds one is labelled
                // per level, otherwise by its attribute name. Interaction labels join the two
                // sides with " x " and never carry indices.
                if (model.GetCodedParameterCount(iAttributeA, VariableCodingMethod.Effects,  true) > 1 && model.GetCodedParameterCount(iAttributeB, VariableCodingMethod.Effects,  true) > 1)
                {
                    for (int iLevelA = 0; iLevelA < model.GetAttributeLevelCount(iAttributeA); iLevelA++)
                    {
                        for (int iLevelB = 0; iLevelB < model.GetAttributeLevelCount(iAttributeB); iLevelB++)
                        {
                            asLabels.Add($"{model.GetAttributeLevelLabel(iAttributeA, iLevelA)} x {model.GetAttributeLevelLabel(iAttributeB, iLevelB)}");
                        }
                    }
                }
                else if (model.GetCodedParameterCount(iAttributeA, VariableCodingMethod.Effects,  true) > 1)
                {
                    for (int iLevelA = 0; iLevelA < model.GetAttributeLevelCount(iAttributeA); iLevelA++)
                    {
                        asLabels.Add($"{model.GetAttributeLevelLabel(iAttributeA, iLevelA)} x {model.GetAttributeLabel(iAttributeB)}");
                    }
                }
                else if (model.GetCodedParameterCount(iAttributeB, VariableCodingMethod.Effects,  true) > 1)
                {
                    for (int iLevelB = 0; iLevelB < model.GetAttributeLevelCount(iAttributeB); iLevelB++)
                    {
                        asLabels.Add($"{model.GetAttributeLabel(iAttributeA)} x {model.GetAttributeLevelLabel(iAttributeB, iLevelB)}");
                    }
                }
                else
                {
                    asLabels.Add($"{model.GetAttributeLabel(iAttributeA)} x {model.GetAttributeLabel(iAttributeB)}");
                }
            }

            if (bNonePresent)
            {
                // NONE is appended last, matching the position of the none value.
                asLabels.Add("NONE");
            }

            return asLabels;
        }

        /// <summary>
        /// Labels the compact values rather than the expanded ones. A part-worth attribute drops
        /// its last level, and a LinearSteps attribute with L levels gets L - 1 step labels, such
        /// as Price_Step2 for the second step, instead of level names.
        /// </summary>
        public static IEnumerable<string> GetEffectsVariableLabels(this Data.Conjoint.IAttributeModel model, bool bNonePresent, bool bIncludeIndices)
        {
            // We want the labels for the utilities which appear in the model, this means we need
            // to treat linear coded variables a little bit differently.
            // They don't have 2 levels, they have steps.
            List<string> asLabels = new List<string>();
            for (int iAttribute = 0; iAttribute < model.AttributeCount; iAttribute++)
            {
                switch (model.GetAttributeCodingMethod(iAttribute))
                {
                    case Data.Conjoint.AttributeCodingMethod.PartWorth:
                        // L - 1 labels, one per compact part-worth value; the derived last level
                        // gets no label here.
                        for (int iLevel = 0; iLevel < model.GetAttributeLevelCount(iAttribute) - 1; iLevel++)
                        {
                            if (bIncludeIndices)
                            {
                                asLabels.Add($"{iAttribute + 1} {iLevel + 1} {model.GetAttributeLevelLabel(iAttribute, iLevel) }");
                            }
                            else
                            {
                                asLabels.Add($"{model.GetAttributeLevelLabel(iAttribute, iLevel)}");
                            }
                        }
                        break;
                    case Data.Conjoint.AttributeCodingMethod.LinearSteps:
                        for (int iLevel = 0; iLevel < model.GetAttributeLevelCount(iAttribute) - 1; iLevel++)
                        {
                            if (bIncludeIndices)
                            {
                                asLabels.Add($"{iAttribute + 1} {iLevel + 1} {model.GetAttributeLabel(iAttribute) }_Step{iLevel + 1}");
                            }
                            else
                            {
                                asLabels.Add($"{model.GetAttributeLabel(iAttribute) }_Step{iLevel + 1}");
                            }
                        }
                        break;
                    case Data.Conjoint.AttributeCodingMethod.Linear:
                    case Data.Conjoint.AttributeCodingMethod.LinearCountNonzero:
                    case Data.Conjoint.AttributeCodingMethod.LinearCoded:
                        if (bIncludeIndices)
                        {
                            asLabels.Add($"{iAttribute + 1} 1 {model.GetAttributeLabel(iAttribute)}");
                        }
                        else
                        {
                            asLabels.Add($"{model.GetAttributeLabel(iAttribute)}");
                        }
                        break;
                    default:
                        // This variable was not included in the analysis
                        continue;
                }
            }

            for (int iInteraction = 0; iInteraction < model.InteractionCount; iInteraction++)
            {
                int iAttributeA = 0;
                int iAttributeB = 0;

                model.GetInteraction(iInteraction, ref iAttributeA, ref iAttributeB);

                // Interaction loops run to the effects-coded parameter count with the false flag
                // rather than to the level count, and pair level labels by the same index. The
                // labels join with " x " and carry no indices.
                if (model.GetCodedParameterCount(iAttributeA, VariableCodingMethod.Effects, true) > 1 && model.GetCodedParameterCount(iAttributeB, VariableCodingMethod.Effects, true) > 1)
                {
                    for (int iLevelA = 0; iLevelA < model.GetCodedParameterCount(iAttributeA, VariableCodingMethod.Effects, false); iLevelA++)
                    {
                        for (int iLevelB = 0; iLevelB < model.GetCodedParameterCount(iAttributeB, VariableCodingMethod.Effects, false); iLevelB++)
                        {
                            asLabels.Add($"{model.GetAttributeLevelLabel(iAttributeA, iLevelA)} x {model.GetAttributeLevelLabel(iAttributeB, iLevelB)}");
                        }
                    }
                }
                else if (model.GetCodedParameterCount(iAttributeA, VariableCodingMethod.Effects, true) > 1)
                {
                    for (int iLevelA = 0; iLevelA < model.GetCodedParameterCount(iAttributeA, VariableCodingMethod.Effects, false); iLevelA++)
                    {
                        asLabels.Add($"{model.GetAttributeLevelLabel(iAttributeA, iLevelA)} x {model.GetAttributeLabel(iAttributeB)}");
                    }
                }
                else if (model.GetCodedParameterCount(iAttributeB, VariableCodingMethod.Effects, true) > 1)
                {
                    for (int iLevelB = 0; iLevelB < model.GetCodedParameterCount(iAttributeB, VariableCodingMethod.Effects, false); iLevelB++)
                    {
                        asLabels.Add($"{model.GetAttributeLabel(iAttributeA)} x {model.GetAttributeLevelLabel(iAttributeB, iLevelB)}");
                    }
                }
                else
                {
                    asLabels.Add($"{model.GetAttributeLabel(iAttributeA)} x {model.GetAttributeLabel(iAttributeB)}");
                }
            }

            if (bNonePresent)
            {
                // NONE comes last, matching the final compact value.
                asLabels.Add("NONE");
            }

            return asLabels;
        }
        #endregion
    }
}
