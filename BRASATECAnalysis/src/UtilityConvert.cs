/*
 * Holds one utility vector and one weight per respondent and rescales utilities under several
 * conversion types. It reports weighted averages and standard deviations both of the rescaled
 * utilities and of attribute importances. Instances come only from Create, which fixes the
 * expected vector length from the attribute model and the None flag; AddRecord then copies each
 * vector in. Averages are computed lazily and cached per conversion type, and any AddRecord after
 * a computation clears every cache. The private transforms walk the vector in model order
 * (attribute blocks, then interaction blocks, then None last); Points and Diffs start from
 * ZeroFloor and ZeroCenteredDiffs from ZeroCenter before each scales by a common multiplier.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BRASATEC.Data;
using BRASATEC.Data.Conjoint;

namespace BRASATEC.Analysis
{
    public class UtilityConvert
    {
        #region instance data

        public int RespondentCount { get { return _weights.Count; } }
        public double SumWeights { get { return Enumerable.Sum(_weights); } }

        /// <summary>
        /// Returns 0 with no records instead of calling the statistics routine on an empty list.
        /// </summary>
        public double EffectiveSampleSize
        {
            get
            {
                if (_weights.Count == 0) return 0;
                return Statistics.EffectiveSampleSize(_weights);
            }
        }

        private IAttributeModel _model;
        private List<double[]> _utilities = new List<double[]>();
        private List<double> _weights = new List<double>();
        private bool _noneOption;
        /// <summary>
        /// Expected utility vector length, set in Create; Rescale and AddRecord both throw on
        /// vectors of any other length.
        /// </summary>
        private int _variableCount;

        /// <summary>
        /// Per-type caches of average utilities and standard deviations, filled by
        /// GetAverageUtilities and cleared by AddRecord.
        /// </summary>
        private Dictionary<UtilityConversionType, double[]> _avgUtilities = new Dictionary<UtilityConversionType, double[]>();
        private Dictionary<UtilityConversionType, double[]> _utilitiesStdDev = new Dictionary<UtilityConversionType, double[]>();
        /// <summary>
        /// Cached importance results; null means they must be recomputed on the next request.
        /// </summary>
        private double[] _avgImportances;
        private double[] _importancesStdDev;

        #endregion

        #region public methods

        /// <summary>
        /// Private, so instances are built only through Create.
        /// </summary>
        private UtilityConvert()
        {
        }

        /// <summary>
        /// Builds a throwaway converter for the model, then transforms a copy, so the caller's
        /// array is not modified. A type without a case in the switch returns the copy unchanged.
        /// </summary>
        public static double[] Rescale(UtilityConversionType type, IAttributeModel modelinfo, bool bNoneOption, double[] adUtilities)
        {
            UtilityConvert uc = Create(modelinfo, bNoneOption);

            if (adUtilities.Length != uc._variableCount)
                throw new Exception(string.Format("The number of utilities ({0}) does not match the number of variables expected ({1}).", adUtilities.Length, uc._variableCount));

            double[] adTransformed = (double[])adUtilities.Clone();

            switch (type)
            {
                case UtilityConversionType.ZeroCentered: uc.ZeroCenter(ref adTransformed); break;
                case UtilityConversionType.ZeroFloored: uc.ZeroFloor(ref adTransformed); break;
                case UtilityConversionType.Points: uc.Points(ref adTransformed); break;
                case UtilityConversionType.Diffs: uc.Diffs(ref adTransformed); break;
                case UtilityConversionType.ZeroCenteredDiffs: uc.ZeroCenteredDiffs(ref adTransformed); break;
            }

            return adTransformed;
        }

        /// <summary>
        /// A part-worth attribute's importance is its utility range. Any other non-excluded
        /// attribute reads one coefficient and multiplies its absolute value by the range of its
        /// level values. For example, part-worths [-1, 0, 2] and [0, 1] give ranges 3 and 1, hence
        /// importances 0.75 and 0.25. Excluded attributes keep 0 and consume no utilities.
        /// </summary>
        public static double[] GetImportances(IAttributeModel modelinfo, double[] adUtilities)
        {
            double[] adImportances = new double[modelinfo.AttributeCount];
            double dTotal = 0;
            int iVaryingCount = 0;

            for (int a = 0, v = 0; a < modelinfo.AttributeCount; a++)
            {
                adImportances[a] = 0;
                if (modelinfo.GetAttributeCodingMethod(a) == AttributeCodingMethod.PartWorth)
                {
                    double minUtility = adUtilities[v], maxUtility = adUtilities[v];
                    int ic = modelinfo.GetAttributeLevelCount(a);
                    for (int u = 0; u < ic; u++, v++)
                    {
                        minUtility = Math.Min(minUtility, adUtilities[v]);
                        maxUtility = Math.Max(maxUtility, adUtilities[v]);
                    }
                    adImportances[a] = maxUtility - minUtility;
                    dTotal += adImportances[a];
                    iVaryingCount++;
                }
                else if (modelinfo.GetAttributeCodingMethod(a) != AttributeCodingMethod.Excluded)
                {
                    double xmin = modelinfo.GetAttributeLevelValue(a, 0);
                    double xmax = modelinfo.GetAttributeLevelValue(a, 0);
                    for (int u = 0, ic = modelinfo.GetAttributeLevelCount(a); u < ic; u++)
                    {
                        xmin = Math.Min(xmin, modelinfo.GetAttributeLevelValue(a, u));
                        xmax = Math.Max(xmax, modelinfo.GetAttributeLevelValue(a, u));
                    }

                    // For example, level values from 1 to 5 and a coefficient of -0.5 give 4 × 0.5
                    // = 2 before normalising.
                    adImportances[a] = (xmax - xmin) * Math.Abs(adUtilities[v++]);
                    dTotal += adImportances[a];
                    iVaryingCount++;
                }
            }

            // convert to relative importances
            if (dTotal != 0)
            {
                for (int a = 0; a < modelinfo.AttributeCount; a++)
                {
                    adImportances[a] /= dTotal;
                }
            }
            else
            {
                // give equal importance to all; attribute all values count so each attribute has same score
                for (int a = 0; a < modelinfo.AttributeCount; a++)
                {
                    // Every attribute, excluded ones included, gets 1/iVaryingCount, so with 3
                    // varying attributes and 1 excluded all four entries are 1/3.
                    adImportances[a] = 1.0 / iVaryingCount;
                }
            }

            return adImportances;
        }

        /// <summary>
        /// Vector length is the coded parameter count under full dummy coding, with the None flag
        /// passed through.
        /// </summary>
        public static UtilityConvert Create(IAttributeModel modelinfo, bool bNoneOption)
        {
            UtilityConvert us = new UtilityConvert();
            us._model = modelinfo;
            us._noneOption = bNoneOption;
            us._variableCount = modelinfo.GetCodedParameterCount(VariableCodingMethod.DummyFull, true, bNoneOption);
            return us;
        }

        /// <summary>
        /// The vector is cloned, so later changes by the caller do not alter stored records. Caches
        /// are cleared only if something was already computed.
        /// </summary>
        public void AddRecord(double[] adUtilities, double weight = 1)
        {
            if (adUtilities.Length != _variableCount)
                throw new Exception(string.Format("The number of utilities ({0}) does not match the number of variables expected ({1}).", adUtilities.Length, _variableCount));

            _utilities.Add((double[])adUtilities.Clone());
            _weights.Add(weight);

            // reset our averages, and importances computed without them
            if (_avgUtilities.Count > 0 || _avgImportances != null)
            {
                _avgUtilities.Clear();
                _utilitiesStdDev.Clear();
                _avgImportances = null;
                _importancesStdDev = null;
            }
        }

        /// <summary>
        /// Returns the cached arrays themselves, not copies, so a caller writing to them changes
        /// later results for the same type until the next AddRecord.
        /// </summary>
        public void GetAverageUtilities(UtilityConversionType type, out double[] adAvgUtilities, out double[] adStdDeviations)
        {
            if (_avgUtilities.ContainsKey(type) == false)
            {
                // transform and compute average
                int n = _variableCount;
                double[] adTtlUtilities = new double[n];
                double[] adTtlSquared = new double[n];
                double weight;
                double[] adTransformed;

                // Each record is transformed from a copy, so stored utilities stay raw and every
                // conversion type starts from the same data.
                for (int i = 0; i < _utilities.Count; i++)
                {
                    adTransformed = (double[])_utilities[i].Clone();                    
                    switch (type)
                    {
                        case UtilityConversionType.ZeroCentered: ZeroCenter(ref adTransformed); break;
                        case UtilityConversionType.ZeroFloored: ZeroFloor(ref adTransformed); break;
                        case UtilityConversionType.Points: Points(ref adTransformed); break;
                        case UtilityConversionType.Diffs: Diffs(ref adTransformed); break;
                        case UtilityConversionType.ZeroCenteredDiffs: ZeroCenteredDiffs(ref adTransformed); break;
                    }
                    weight = _weights[i];

                    for (int j = 0; j < n; j++)
                    {
                        adTtlUtilities[j] += adTransformed[j] * weight;
                        adTtlSquared[j] += adTransformed[j] * adTransformed[j] * weight;
                    }
                }

                // compute averages
                double[] adComputedAverages = new double[n];
                double[] adComputedDeviations = new double[n];

                // With no records, or a weight total that is not positive, both arrays stay all
                // zeros and are still cached.
                if (_utilities.Count >= 1)
                {
                    double total = Enumerable.Sum(_weights);
                    if (total > 0)
                    {
                        for (int j = 0; j < n; j++)
                        {
                            adComputedAverages[j] = adTtlUtilities[j] / total;
                            if (!adComputedAverages[j].IsValid()) adComputedAverages[j] = 0;
                            // Weighted variance with denominator total minus the mean weight,
                            // which is n-1 for unit weights. For example, values 1 and 3 at weight
                            // 1 give sums 4 and 10 and a total of 2, so (10 - 16/2)/(2 - 1) = 2
                            // and the deviation is about 1.414. One unit-weight record gives 0/0,
                            // and any result IsValid rejects is stored as 0.
                            adComputedDeviations[j] = Math.Sqrt((adTtlSquared[j] - adTtlUtilities[j] * adTtlUtilities[j] / total) / (total - Enumerable.Average(_weights)));
                            if (!adComputedDeviations[j].IsValid()) adComputedDeviations[j] = 0;
                        }
                    }
                }

                _avgUtilities[type] = adComputedAverages;
                _utilitiesStdDev[type] = adComputedDeviations;
            }

            adAvgUtilities = _avgUtilities[type];
            adStdDeviations = _utilitiesStdDev[type];
        }

        /// <summary>
        /// This data will only be valid if the utilities are not zero-transformed.
        /// </summary>
        public void GetAverageImportances(out double[] adImportances, out double[] adStdDeviations)
        {
            // Repeats the GetImportances calculation for every stored raw record and combines the
            // results with the same weighted formulas as GetAverageUtilities.
            if (_avgImportances == null)
            {
                int n = _model.AttributeCount;
                double[] adTtlImportances = new double[n];
                double[] adTtlSquared = new double[n];
                double weight;
                // Reused across records; each entry is overwritten on every pass before it is
                // accumulated.
                double[] adTransformed = new double[n];

                for (int i = 0; i < _utilities.Count; i++)
                {
                    // Records are read untransformed, so importances do not depend on any
                    // conversion type cached for utilities.
                    double[] adUtilities = (double[])_utilities[i].Clone();
                    weight = _weights[i];

                    double dTotal = 0;
                    int iVaryingCount = 0;

                    for (int a = 0, v = 0; a < n; a++)
                    {
                        adTransformed[a] = 0.0;
                        if (_model.GetAttributeCodingMethod(a) == AttributeCodingMethod.PartWorth)
                        {
                            double minUtility = adUtilities[v], maxUtility = adUtilities[v];
                            int ic = _model.GetAttributeLevelCount(a);
                            for (int u = 0; u < ic; u++, v++)
                            {
                                minUtility = Math.Min(minUtility, adUtilities[v]);
                                maxUtility = Math.Max(maxUtility, adUtilities[v]);
                            }
                            adTransformed[a] = maxUtility - minUtility;
                            dTotal += adTransformed[a];
                            iVaryingCount++;
                        }
                        else if (_model.GetAttributeCodingMethod(a) != AttributeCodingMethod.Excluded)
                        {
                            double xmin = _model.GetAttributeLevelValue(a, 0);
                            double xmax = _model.GetAttributeLevelValue(a, 0);
                            for (int u = 0, ic = _model.GetAttributeLevelCount(a); u < ic; u++)
                            {
                                xmin = Math.Min(xmin, _model.GetAttributeLevelValue(a, u));
                                xmax = Math.Max(xmax, _model.GetAttributeLevelValue(a, u));
                            }

                            adTransformed[a] = (xmax - xmin) * Math.Abs(adUtilities[v++]);
                            dTotal += adTransformed[a];
                            iVaryingCount++;
                        }
                    }

                    // convert to relative importances
                    if (dTotal != 0)
                    {
                        for (int a = 0; a < n; a++)
                        {
                            adTransformed[a] /= dTotal;
                        }
                    }
                    else
                    {
                        // give equal importance to all; attribute all values count so each attribute has same score
                        for (int a = 0; a < n; a++)
                        {
                            adTransformed[a] = 1.0 / iVaryingCount;
                        }
                    }

                    for (int j = 0; j < n; j++)
                    {
                        adTtlImportances[j] += adTransformed[j] * weight;
                        adTtlSquared[j] += adTransformed[j] * adTransformed[j] * weight;
                    }
                }

                // compute averages
                double[] adComputedImportances = new double[n];
                double[] adComputedDeviations = new double[n];

                if (_utilities.Count >= 1)
                {
                    double total = Enumerable.Sum(_weights);

                    if (total > 0)
                    {
                        for (int j = 0; j < n; j++)
                        {
                            adComputedImportances[j] = adTtlImportances[j] / total;
                            if (!adComputedImportances[j].IsValid()) adComputedImportances[j] = 0;
                            adComputedDeviations[j] = Math.Sqrt((adTtlSquared[j] - adTtlImportances[j] * adTtlImportances[j] / total) / (total - Enumerable.Average(_weights)));
                            if (!adComputedDeviations[j].IsValid()) adComputedDeviations[j] = 0;
                        }
                    }
                }

                _avgImportances = adComputedImportances;
                _importancesStdDev = adComputedDeviations;
            }

            adImportances = _avgImportances;
            adStdDeviations = _importancesStdDev;
        }

        #endregion

        #region private methods

        /// <summary>
        /// Subtracts each part-worth or categorical dummy attribute's mean from its levels, so [1,
        /// 2, 3] becomes [-1, 0, 1], and does the same for every interaction block with more than
        /// one term. The removed means are summed and taken off the None utility, so None moves by
        /// the same total as a concept using one level from each centered block.
        /// </summary>
        private void ZeroCenter(ref double[] adUtilities)
        {
            double dSum = 0;
            int v = 0;
            for (int a = 0; a < _model.AttributeCount; a++)
            {
                switch (_model.GetAttributeCodingMethod(a))
                {
                    case AttributeCodingMethod.Excluded: break;
                    case AttributeCodingMethod.PartWorth:
                    case AttributeCodingMethod.CategoricalDummy:
                        {
                            double dAvg = 0;
                            int ic = _model.GetAttributeLevelCount(a);
                            for (int i = 0; i < ic; i++)
                            {
                                dAvg += adUtilities[v + i];
                            }
                            dAvg /= ic;
                            for (int i = 0; i < ic; i++)
                            {
                                adUtilities[v + i] -= dAvg;
                            }
                            dSum += dAvg;
                            v += ic;
                            break;
                        }
                    // Single-value codings are left as they are and only advance the position.
                    case AttributeCodingMethod.Covariate: v += 1; break;
                    case AttributeCodingMethod.Linear: v += 1; break;
                    case AttributeCodingMethod.LogLinear: v += 1; break;
                }
            }

            // do the same for interactions
            for (int i = 0; i < _model.InteractionCount; i++)
            {
                int attribute1 = 0, attribute2 = 0;
                _model.GetInteraction(i, ref attribute1, ref attribute2);
                int interactionVarCount = _model.GetInteractionTermCount(i);
                // A one-term interaction block is left unchanged, but its position is still
                // advanced.
                if (interactionVarCount > 1)
                {
                    double dAvg = 0;
                    for (int j = 0; j < interactionVarCount; j++)
                    {
                        dAvg += adUtilities[v + j];
                    }
                    dAvg /= interactionVarCount;
                    for (int j = 0; j < interactionVarCount; j++)
                    {
                        adUtilities[v + j] -= dAvg;
                    }
                    dSum += dAvg;
                }
                v += interactionVarCount;
            }

            // None is the last element of the vector.
            if (_noneOption) adUtilities[_variableCount - 1] -= dSum;
        }

        /// <summary>
        /// Shifts each part-worth block and each multi-term interaction block so its lowest value
        /// is 0, so [-1, 0, 1] becomes [0, 1, 2]. Categorical dummy blocks are stepped over
        /// unchanged, and None is not touched.
        /// </summary>
        private void ZeroFloor(ref double[] adUtilities)
        {
            int v = 0;
            for (int a = 0; a < _model.AttributeCount; a++)
            {
                switch (_model.GetAttributeCodingMethod(a))
                {
                    case AttributeCodingMethod.Excluded: break;
                    case AttributeCodingMethod.Covariate: v += 1; break;
                    case AttributeCodingMethod.CategoricalDummy: v += _model.GetAttributeLevelCount(a); break;
                    case AttributeCodingMethod.PartWorth:
                        {
                            double dMin = adUtilities[v];
                            int ic = _model.GetAttributeLevelCount(a);
                            for (int i = 0; i < ic; i++)
                            {
                                dMin = Math.Min(dMin, adUtilities[v + i]);
                            }
                            for (int i = 0; i < ic; i++)
                            {
                                adUtilities[v + i] -= dMin;
                            }
                            v += ic;
                            break;
                        }
                    case AttributeCodingMethod.Linear: v += 1; break;
                    case AttributeCodingMethod.LogLinear: v += 1; break;
                }
            }

            // do the same for interactions
            for (int i = 0; i < _model.InteractionCount; i++)
            {
                int attribute1 = 0, attribute2 = 0;
                _model.GetInteraction(i, ref attribute1, ref attribute2);
                int interactionVarCount = _model.GetInteractionTermCount(i);
                if (interactionVarCount > 1)
                {
                    double dMin = adUtilities[v];
                    for (int j = 0; j < interactionVarCount; j++)
                    {
                        dMin = Math.Min(dMin, adUtilities[v + j]);
                    }
                    for (int j = 0; j < interactionVarCount; j++)
                    {
                        adUtilities[v + j] -= dMin;
                    }
                }
                v += interactionVarCount;
            }
        }

        /// <summary>
        /// After flooring, scales every element, None and interactions included, so the part-worth
        /// utilities sum to 100 per non-excluded attribute. For example, floored part-worths [0, 1,
        /// 2] and [0, 3] over two attributes give a multiplier of 200/6, about 33.3, and a sum of
        /// 200.
        /// </summary>
        private void Points(ref double[] adUtilities)
        {
            ZeroFloor(ref adUtilities);
            double dTotal = 0;
            double attributeCount = 0;
            for (int a = 0, v = 0; a < _model.AttributeCount; a++)
            {
                if (_model.GetAttributeCodingMethod(a) == AttributeCodingMethod.PartWorth)
                {
                    for (int i = 0, ic = _model.GetAttributeLevelCount(a); i < ic; i++)
                    {
                        dTotal += adUtilities[v++];
                    }
                }
                else if (_model.GetAttributeCodingMethod(a) != AttributeCodingMethod.Excluded)
                {
                    v++;
                }

                // Counts every non-excluded attribute, including linear and covariate ones that
                // add nothing to dTotal.
                if (_model.GetAttributeCodingMethod(a) != AttributeCodingMethod.Excluded)
                {
                    attributeCount++;
                }
            }

            double multiplier = 0;
            // A zero total leaves the multiplier at 0, so the whole vector becomes zeros.
            if (dTotal != 0)
            {
                multiplier = 100 * attributeCount / dTotal;
            }
            for (int i = 0; i < _variableCount; i++)
            {
                adUtilities[i] *= multiplier;
            }
        }

        /// <summary>
        /// Scales floored utilities so the attribute ranges average 100 per non-excluded attribute.
        /// Ranges are the part-worth ranges plus, for other codings, the absolute coefficient times
        /// the level-value range. For example, ranges 3 and 1 over two attributes give a multiplier
        /// of 50, turning them into 150 and 50.
        /// </summary>
        private void Diffs(ref double[] adUtilities)
        {
            ZeroFloor(ref adUtilities);
            double dTotal = 0;
            double attributeCount = 0;
            for (int a = 0, v = 0; a < _model.AttributeCount; a++)
            {
                if (_model.GetAttributeCodingMethod(a) == AttributeCodingMethod.PartWorth)
                {
                    double min = adUtilities[v], max = adUtilities[v];
                    int ic = _model.GetAttributeLevelCount(a);
                    for (int i = 0; i < ic; i++, v++)
                    {
                        min = Math.Min(min, adUtilities[v]);
                        max = Math.Max(max, adUtilities[v]);
                    }
                    dTotal += max - min;
                }
                else if (_model.GetAttributeCodingMethod(a) != AttributeCodingMethod.Excluded)
                {
                    double min = _model.GetAttributeLevelValue(a, 0);
                    double max = _model.GetAttributeLevelValue(a, 0);
                    for (int i = 0, ic = _model.GetAttributeLevelCount(a); i < ic; i++)
                    {
                        min = Math.Min(min, _model.GetAttributeLevelValue(a, i));
                        max = Math.Max(max, _model.GetAttributeLevelValue(a, i));
                    }
                    dTotal += (max - min) * Math.Abs(adUtilities[v++]);
                }

                if (_model.GetAttributeCodingMethod(a) != AttributeCodingMethod.Excluded)
                {
                    attributeCount++;
                }
            }

            double multiplier = 0;
            if (dTotal != 0)
            {
                multiplier = 100 * attributeCount / dTotal;
            }
            for (int i = 0; i < _variableCount; i++)
            {
                adUtilities[i] *= multiplier;
            }
        }

        /// <summary>
        /// Same range scaling as Diffs, but after ZeroCenter instead of ZeroFloor. Both shift
        /// part-worth blocks without changing their ranges and leave single coefficients alone, so
        /// dTotal and the multiplier match Diffs for the same input and only the offsets differ.
        /// </summary>
        private void ZeroCenteredDiffs(ref double[] adUtilities)
        {
            ZeroCenter(ref adUtilities);
            double dTotal = 0;
            double attributeCount = 0;
            for (int a = 0, v = 0; a < _model.AttributeCount; a++)
            {
                if (_model.GetAttributeCodingMethod(a) == AttributeCodingMethod.PartWorth)
                {
                    double min = adUtilities[v], max = adUtilities[v];
                    int ic = _model.GetAttributeLevelCount(a);
                    for (int i = 0; i < ic; i++, v++)
                    {
                        min = Math.Min(min, adUtilities[v]);
                        max = Math.Max(max, adUtilities[v]);
                    }
                    dTotal += max - min;
                }
                else if (_model.GetAttributeCodingMethod(a) != AttributeCodingMethod.Excluded)
                {
                    double min = _model.GetAttributeLevelValue(a, 0);
                    double max = _model.GetAttributeLevelValue(a, 0);
                    for (int i = 0, ic = _model.GetAttributeLevelCount(a); i < ic; i++)
                    {
                        min = Math.Min(min, _model.GetAttributeLevelValue(a, i));
                        max = Math.Max(max, _model.GetAttributeLevelValue(a, i));
                    }
                    dTotal += (max - min) * Math.Abs(adUtilities[v++]);
                }

                if (_model.GetAttributeCodingMethod(a) != AttributeCodingMethod.Excluded)
                {
                    attributeCount++;
                }
            }

            double multiplier = 0;
            if (dTotal != 0)
            {
                multiplier = 100 * attributeCount / dTotal;
            }
            for (int i = 0; i < _variableCount; i++)
            {
                adUtilities[i] *= multiplier;
            }
        }

        #endregion
    }
}
