/*
 * Maps attribute and level positions of an effects-coded model to positions in a flat parameter
 * vector. Main-effect parameters come first, attribute by attribute, followed by one block per
 * interacting attribute pair. Create runs SetInformation once to record each attribute's parameter
 * count and starting offset. The two GetIndex overloads then compute indices on demand and store
 * them in arrays where PARAM_INDEX_UNINITIALIZED marks a cell not yet computed. The interaction
 * overload first resolves both main-effect indices and uses them as its cache key, so a level
 * whose main effect is not estimated has no interaction index either.
 */
using System;

using BRASATEC.Data.Conjoint;

namespace BRASATEC.Analysis
{
    /// <summary>
    /// Provides a helper to access parameter information in a compact manner.  Parameters can be accessed using the attribute index and level index.
    /// </summary>
    public class EffectsParameterIndexHelper
    {
        /// <summary>
        /// Returned when a level has no estimated parameter, such as the last PartWorth level or
        /// any level of an Excluded attribute.
        /// </summary>
        public const int PARAM_INDEX_NOT_AVAILABLE = -1;
        /// <summary>
        /// Kept distinct from -1 so that "not available" results can be cached as well.
        /// </summary>
        private const int PARAM_INDEX_UNINITIALIZED = -2;

        private IAttributeModel _model;
        /// <summary>
        /// Cache of main-effect indices by [attribute, level].
        /// </summary>
        private int[,] _maineffects;
        /// <summary>
        /// Offset of each attribute's first main-effect parameter: the sum of the parameter counts
        /// of all earlier attributes.
        /// </summary>
        private int[] _attributeIndices;
        /// <summary>
        /// Parameters per attribute: level count minus one for PartWorth and FixedPriceSeries, 1
        /// for Linear, ReverseBrownsLinear and Piecewise, 0 for Excluded.
        /// </summary>
        private int[] _parameterCount;

        /// <summary>
        /// Total main-effect parameter count; the first interaction block starts at this index.
        /// </summary>
        private int _interactionStartingIdx;
        /// <summary>
        /// Start index of each attribute pair's interaction block, written as pairs are looked up.
        /// </summary>
        private int[,] _interactionAttIndices;
        /// <summary>
        /// Cache of interaction indices keyed by the two levels' main-effect parameter indices, not
        /// by attribute and level.
        /// </summary>
        private int[,] _interactionEffects;

        //Cannot create
        private EffectsParameterIndexHelper() { }

        /// <summary>
        /// Creates a parameter index helper from a model.
        /// </summary>
        /// <param name="model">A model that contains an attribute list and defines a strategy for analysis (maineffects only, interactions, the none option, etc.)</param>
        public static EffectsParameterIndexHelper Create(IAttributeModel model)
        {
            EffectsParameterIndexHelper helper = new EffectsParameterIndexHelper();
            helper.SetInformation(model);
            return helper;
        }

        /// <summary>
        /// Example: PartWorth A with 3 levels, Linear B and PartWorth C with 4 levels give
        /// parameter counts 2, 1, 3, offsets 0, 2, 3 and an interaction start of 6.
        /// </summary>
        private void SetInformation(IAttributeModel model)
        {
            _model = model;

            int iAttributeCount = _model.AttributeCount;
            _attributeIndices = new int[iAttributeCount];
            _parameterCount = new int[iAttributeCount];

            _interactionStartingIdx = 0;
            int iMaxLevel = 0;
            int iTotalTerms = 0;
            for (int iAtt = 0; iAtt < iAttributeCount; iAtt++)
            {
                switch (_model.GetAttributeCodingMethod(iAtt))
                {
                    case AttributeCodingMethod.Excluded:
                        break;
                    case AttributeCodingMethod.PartWorth:
                    case AttributeCodingMethod.FixedPriceSeries:
                        // Effects coding estimates one parameter fewer than the number of levels.
                        _parameterCount[iAtt] = _model.GetAttributeLevelCount(iAtt) - 1;
                        _interactionStartingIdx += _model.GetAttributeLevelCount(iAtt) - 1;
                        iMaxLevel = Math.Max(iMaxLevel, _model.GetAttributeLevelCount(iAtt));
                        iTotalTerms += iMaxLevel;
                        break;
                    case AttributeCodingMethod.Linear:
                    case AttributeCodingMethod.ReverseBrownsLinear:
                    case AttributeCodingMethod.Piecewise:
                        _parameterCount[iAtt] = 1;
                        _interactionStartingIdx++;
                        iMaxLevel = Math.Max(iMaxLevel, 1);
                        iTotalTerms++;
                        break;
                }

                if (iAtt > 0)
                {
                    // Sums the parameter counts of all earlier attributes to get this attribute's
                    // offset; Excluded attributes add nothing.
                    for (int iPrevAtt = 0; iPrevAtt < iAtt; iPrevAtt++)
                    {
                        switch (_model.GetAttributeCodingMethod(iPrevAtt))
                        {
                            case AttributeCodingMethod.Excluded:
                                continue;
                            case AttributeCodingMethod.PartWorth:
                            case AttributeCodingMethod.FixedPriceSeries:
                                _attributeIndices[iAtt] += _model.GetAttributeLevelCount(iPrevAtt) - 1;
                                continue;
                            case AttributeCodingMethod.Linear:
                            case AttributeCodingMethod.ReverseBrownsLinear:
                            case AttributeCodingMethod.Piecewise:
                                _attributeIndices[iAtt]++;
                                continue;
                        }
                    }
                }
            }
            
            // Columns span the largest level count seen, so a main-effect lookup needs iLev below
            // that maximum or the array access throws.
            _maineffects = new int[iAttributeCount, iMaxLevel];
            _maineffects.Initialize(PARAM_INDEX_UNINITIALIZED);

            _interactionAttIndices = new int[iAttributeCount, iAttributeCount];
            _interactionAttIndices.Initialize(PARAM_INDEX_UNINITIALIZED);

            // Both dimensions are indexed by main-effect parameter indices.
            _interactionEffects = new int[iTotalTerms, iTotalTerms];
            _interactionEffects.Initialize(PARAM_INDEX_UNINITIALIZED);
        }

        /// <summary>
        /// Specifies the index of the specified main effect.
        /// </summary>
        /// <param name="iAtt">The attribute index</param>
        /// <param name="iLev">The level index</param>
        public int GetIndex(int iAtt, int iLev)
        {
            // Computes only on first request; later calls, including ones that gave
            // PARAM_INDEX_NOT_AVAILABLE, return the stored value.
            if (_maineffects[iAtt, iLev] == PARAM_INDEX_UNINITIALIZED)
            {
                int iResult = PARAM_INDEX_NOT_AVAILABLE;

                switch (_model.GetAttributeCodingMethod(iAtt))
                {
                    case AttributeCodingMethod.PartWorth:
                        if (iLev < _model.GetAttributeLevelCount(iAtt) - 1) //Last level is not estimated, it is the negative sum of the other levels
                        {
                            // With the SetInformation example, level 1 of C gives 3 + 1 = 4, while
                            // level 2 of A gives PARAM_INDEX_NOT_AVAILABLE.
                            iResult = _attributeIndices[iAtt] + iLev;
                        }
                        break;
                    case AttributeCodingMethod.Linear:
                    case AttributeCodingMethod.ReverseBrownsLinear:
                    case AttributeCodingMethod.Piecewise:
                        // One parameter covers the whole attribute, so every level shares the same
                        // index.
                        iResult = _attributeIndices[iAtt];
                        break;
                    case AttributeCodingMethod.FixedPriceSeries:
                        if (iLev < _model.GetAttributeLevelCount(iAtt) - 1) //Only levels minus one parameters are estimated
                        {
                            iResult = _attributeIndices[iAtt] + iLev;
                        }
                        break;
                    case AttributeCodingMethod.Excluded:
                        break;
                }

                _maineffects[iAtt, iLev] = iResult;
            }

            return _maineffects[iAtt, iLev];
        }

        /// <summary>
        /// Specifies the index of the specified interaction effect.
        /// </summary>
        /// <param name="iAtt1">The first attribute index</param>
        /// <param name="iLev1">The first level index</param>
        /// <param name="iAtt2">The second attribute index</param>
        /// <param name="iLev2">The second level index</param>
        /// <returns>The index of the parameter.  -1 if the parameter is not available.</returns>
        public int GetIndex(int iAtt1, int iLev1, int iAtt2, int iLev2)
        {
            // Ordering the pair makes iAtt1 the lower attribute, which the block offset walk below
            // relies on; each level travels with its attribute.
            if (iAtt1 > iAtt2)
            {
                //Swap
                return GetIndex(iAtt2, iLev2, iAtt1, iLev1);
            }

            int iElemX = GetIndex(iAtt1, iLev1);
            int iElemY = GetIndex(iAtt2, iLev2);
            // An interaction with a level whose main effect is not estimated is itself
            // unavailable, and -1 could not serve as a cache key.
            if (iElemX == PARAM_INDEX_NOT_AVAILABLE || iElemY == PARAM_INDEX_NOT_AVAILABLE)
            {
                return PARAM_INDEX_NOT_AVAILABLE;
            }

            if (_interactionEffects[iElemX, iElemY] == PARAM_INDEX_UNINITIALIZED)
            {
                int iResult = PARAM_INDEX_NOT_AVAILABLE;

                int iInteractionIdx = _interactionStartingIdx;

                // Skips the blocks of every existing pair whose first attribute is below iAtt1.
                // Blocks are laid out by first attribute, then second attribute, each sized as the
                // product of the two parameter counts; Excluded attributes contribute zero width.
                for (int iPrevAtt1 = 0; iPrevAtt1 < iAtt1; iPrevAtt1++)
                {
                    for (int iPrevAtt2 = iPrevAtt1 + 1; iPrevAtt2 < _model.AttributeCount; iPrevAtt2++)
                    {
                        if (_model.DoesInteractionExist(iPrevAtt1, iPrevAtt2))
                        {
                            iInteractionIdx += _parameterCount[iPrevAtt1] * _parameterCount[iPrevAtt2];
                        }
                    }
                }

                //Determine index of interaction between the two attributes
                for (int iAttPair2 = iAtt1 + 1; iAttPair2 < iAtt2; iAttPair2++)
                {
                    // Then skips the pairs (iAtt1, k) with iAtt1 < k < iAtt2. Example: with pairs
                    // A×B and A×C existing, A×C starts at 6 + 2·1 = 8.
                    if (_model.DoesInteractionExist(iAtt1, iAttPair2))
                    {
                        iInteractionIdx += _parameterCount[iAtt1] * _parameterCount[iAttPair2];
                    }
                }
                _interactionAttIndices[iAtt1, iAtt2] = iInteractionIdx;

                // One parameter on the first side, as for a Linear attribute or a two-level
                // PartWorth attribute, makes the block a single row indexed by the second level.
                if (_parameterCount[iAtt1] == 1)
                {
                    if (iLev2 < Math.Max(_parameterCount[iAtt2], 2))
                    {
                        iResult = _interactionAttIndices[iAtt1, iAtt2] + iLev2;
                    }
                }
                else if (_parameterCount[iAtt2] == 1)
                {
                    // Mirror case: the block is a single column indexed by the first level.
                    if (iLev1 < Math.Max(_parameterCount[iAtt1], 2))
                    {
                        iResult = _interactionAttIndices[iAtt1, iAtt2] + iLev1;
                    }
                }
                else
                {
                    if (iLev1 < _model.GetAttributeLevelCount(iAtt1) - 1 && iLev2 < _model.GetAttributeLevelCount(iAtt2) - 1)
                    {
                        // Row-major within the block, one row per estimated level of iAtt1.
                        // Example: A level 1 with C level 2 gives 8 + (1·3 + 2) = 13, the last of
                        // A×C's six indices.
                        iResult = _interactionAttIndices[iAtt1, iAtt2] + (iLev1 * (_model.GetAttributeLevelCount(iAtt2) - 1) + iLev2);
                    }
                }

                // Stores the result, including -1, so the offset walk runs once per level pair.
                _interactionEffects[iElemX, iElemY] = iResult;
            }

            return _interactionEffects[iElemX, iElemY];
        }
    }
}
