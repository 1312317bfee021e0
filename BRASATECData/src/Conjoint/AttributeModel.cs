using Data = BRASATEC.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using static System.Console;
using BRASATEC.Application;


namespace BRASATEC.Data.Conjoint
{
    /// <summary>
    /// Provides a model for the set of attributes (nominal regressor variables) in a conjoint analysis problem
    /// and the methods used to encode these variables into regressor sets used for model development (also known as
    /// statistical design variables). 
    /// </summary>
    public class AttributeModel : AttributeTable, IAttributeModel, BRASATEC.Application.ISupportErrorQueries
    {
        /// <summary>
        /// Sequence of unordered attribute interactions
        /// </summary>
        public AttributeInteraction[] Interactions
        {
            get
            {
                return _interactions.ToArray();
            }
            set
            {
                if (value != null && value.Length > 0)
                {
                    _interactions = value.ToList();
                    SortInteractions();
                }
            }
        }

        /// <summary>
        /// Collection of attribute codings, where the integer key value is the zero-based index of the attribute
        /// for which the attribute coding applies. Attributes without codings are not explicitly listed, default
        /// to <see cref="AttributeCodingMethod.PartWorth"/>.
        /// </summary>
        public SerializableDictionary<int, AttributeCodingMethod> Codings
        {
            get { return _attributeCodings; }
            set
            {
                if (value != null && value.Count > 0)
                {
                    _attributeCodings = value;
                }
            }
        }

        private SerializableDictionary<int, AttributeCodingMethod> _attributeCodings = new SerializableDictionary<int, AttributeCodingMethod>();
        private List<AttributeInteraction> _interactions = new List<AttributeInteraction>();
        private List<AttributeCodingMethod> _availableCodings = new List<AttributeCodingMethod>(EnumerationExtensions.GetValues<AttributeCodingMethod>());

        public AttributeModel() { } // required for serialization

        #region IAttributeModel Members
        /// <summary>
        /// Creates an attribute model from a set of attribute level count that are partworth. Each attribute
        /// will be named sequentially as "Attribute <sub>i</sub>", where <sub>i</sub> is the 1-based index
        /// of the attribute. The levels will be named sequentially as "Level <sub>j</sub>", where <sub>j</sub>
        /// is the 1-based index of the level
        /// </summary>
        /// <param name="levelcounts">Enumeration of the number of levels (any integer larger than 1) for each attribute, where the items in the enumeration indicate the attributes</param>
        /// <param name="vartypes">Enumeration of attribute variable types, order is version with <paramref name="levelcounts"/></param>
        /// <param name="codings">Enumeration of attribute codings, order is version with <paramref name="levelcounts"/></param>
        /// <param name="rankorders">Enumeration of attribute rank ordering, order is version with <paramref name="levelcounts"/></param>
        /// <param name="areprices">Enumeration of booleans that indicate whether attributes are prices, order is version with <paramref name="levelcounts"/></param>
        /// <param name="aadLevelValues">A 2d array (array of arrays) of double values where the first index is the attribute and the second index are the level values associated with each attribute. If null the values are set to a linear sequence of values starting from 1.0. (optional)</param>
        /// <returns></returns>
        public static AttributeModel Create(IEnumerable<int> levelcounts, IEnumerable<VariableDataType> vartypes = null, IEnumerable<AttributeCodingMethod> codings = null, IEnumerable<AttributeRankOrder> rankorders = null, IEnumerable<bool> areprices = null, double[][] aadLevelValues = null)
        {
            AttributeModel model = new AttributeModel();
            int nAtts = levelcounts.Count();
            int[] anLevelCounts = levelcounts.ToArray();

            AttributeCodingMethod[] aCodings = null;
            if (codings != null)
                aCodings = codings.ToArray();
            else
                aCodings = Enumerable.Repeat(AttributeCodingMethod.PartWorth, nAtts).ToArray();

            VariableDataType[] aVarTypes = null;
            if (vartypes != null)
            {
                aVarTypes = vartypes.ToArray();
            }
            else
            {
                List<VariableDataType> newtypes = new List<VariableDataType>();
                foreach (var coding in aCodings)
                {
                    switch (CountedAs(coding))
                    {
                        case AttributeCodingMethod.PartWorth:
                        case AttributeCodingMethod.Excluded:
                            newtypes.Add(VariableDataType.Categorical);
                            break;
                        case AttributeCodingMethod.Linear:
                        case AttributeCodingMethod.LogLinear:
                        case AttributeCodingMethod.Piecewise:
                            newtypes.Add(VariableDataType.Continuous);
                            break;
                        case AttributeCodingMethod.UserSpecified:
                            newtypes.Add(VariableDataType.UserSpecifiedContinuous);
                            break;
                    }
                }
                aVarTypes = newtypes.ToArray();
            }

            AttributeRankOrder[] aRankOrders = null;
            if (rankorders != null)
                aRankOrders = rankorders.ToArray();
            else
                aRankOrders = Enumerable.Repeat(AttributeRankOrder.None, nAtts).ToArray();

            bool[] aIsPrice = null;
            if (areprices != null)
                aIsPrice = areprices.ToArray();
            else
                aIsPrice = new bool[nAtts];

            for (int iAttribute = 0; iAttribute < nAtts; iAttribute++)
            {
                Data.Conjoint.Attribute att = new Data.Conjoint.Attribute(String.Format("Attribute {0}", iAttribute + 1), aVarTypes[iAttribute], aRankOrders[iAttribute], aIsPrice[iAttribute], null);

                model._attributeCodings[iAttribute] = aCodings[iAttribute];

                for (int iLevel = 0; iLevel < anLevelCounts[iAttribute]; iLevel++)
                {
                    double levelval = iLevel + 1;
                    if (aadLevelValues != null)
                        levelval = aadLevelValues[iAttribute][iLevel];
                    att.AddLevel(new AttributeLevel() { Label = String.Format("Level {0}", iLevel + 1), Value = levelval });
                }
                model._attributes.Add(att);
            }
            return model;
        }

        /// <summary>
        /// Creates an attribute model by copying from another conjoint attribute model
        /// </summary>
        /// <param name="model">Another IAttributeModel to copy</param>
        /// <returns></returns>
        public static AttributeModel Create(IAttributeModel model)
        {
            AttributeModel newmodel = new AttributeModel() { AvailableCodingMethods = model.AvailableCodingMethods.ToArray() };

            for (int iAtt = 0; iAtt < model.AttributeCount; iAtt++)
            {
                newmodel.AddAttribute(model.GetAttributeLabel(iAtt), model.GetAttributeVariableType(iAtt), model.GetAttributeCodingMethod(iAtt), model.GetAttributeRankOrder(iAtt), model.GetAttributeIsPrice(iAtt));
                for (int iLevel = 0; iLevel < model.GetAttributeLevelCount(iAtt); iLevel++)
                {
                    newmodel.AddAttributeLevel(iAtt, model.GetAttributeLevelLabel(iAtt, iLevel), model.GetAttributeLevelValue(iAtt, iLevel, false));
                }
            }
            for (int iInt = 0; iInt < model.InteractionCount; iInt++)
            {
                int iAtt1 = -1, iAtt2 = -1;
                model.GetInteraction(iInt, ref iAtt1, ref iAtt2);
                newmodel.AddInteraction(iAtt1, iAtt2);
            }
            return newmodel;
        }

        /// <summary>
        /// Creates an attribute model by copying from another conjoint attribute model
        /// </summary>
        /// <param name="attinfo">An IAttributeInfo from which model can be constructed</param>
        /// <returns></returns>
        public static AttributeModel Create(IAttributeInfo attinfo)
        {
            AttributeModel newmodel = new AttributeModel();

            for (int iAtt = 0; iAtt < attinfo.AttributeCount; iAtt++)
            {
                newmodel.AddAttribute(attinfo.GetAttributeLabel(iAtt), attinfo.GetAttributeVariableType(iAtt), AttributeCodingMethod.PartWorth, attinfo.GetAttributeRankOrder(iAtt), attinfo.GetAttributeIsPrice(iAtt));
                for (int iLevel = 0; iLevel < attinfo.GetAttributeLevelCount(iAtt); iLevel++)
                {
                    newmodel.AddAttributeLevel(iAtt, attinfo.GetAttributeLevelLabel(iAtt, iLevel), attinfo.GetAttributeLevelValue(iAtt, iLevel, false));
                }
            }
            return newmodel;
        }

        /// <summary>
        /// Get method used to encode continuous functional parameters
        /// </summary>
        /// <param name="iAtt">The zero-based index of the attribute to check</param>
        /// <returns></returns>
        public AttributeCodingMethod GetAttributeCodingMethod(int iAtt)
        {
            if (iAtt < 0 || iAtt >= _attributes.Count)
                throw new ArgumentException();
            if (_attributeCodings.ContainsKey(iAtt))
                return _attributeCodings[iAtt];
            return AttributeCodingMethod.PartWorth;
        }

        /// <summary>
        /// The coding whose rules this model applies to a coding method: the other categorical methods
        /// count as part-worth, the other single-parameter methods as log-linear.
        /// </summary>
        private static AttributeCodingMethod CountedAs(AttributeCodingMethod coding)
        {
            switch (coding)
            {
                case AttributeCodingMethod.CategoricalDummy:
                case AttributeCodingMethod.FixedPriceSeries:
                case AttributeCodingMethod.LinearSteps:
                case AttributeCodingMethod.NonInformative:
                    return AttributeCodingMethod.PartWorth;
                case AttributeCodingMethod.Covariate:
                case AttributeCodingMethod.LinearCountNonzero:
                case AttributeCodingMethod.LinearCoded:
                case AttributeCodingMethod.ReverseBrownsLinear:
                case AttributeCodingMethod.Polynomial:
                case AttributeCodingMethod.Price:
                case AttributeCodingMethod.Constant:
                    return AttributeCodingMethod.LogLinear;
                default:
                    return coding;
            }
        }

        /// <summary>
        /// Sets the method to encode continuous functional parameters for the specified attribute index
        /// </summary>
        /// <param name="iAtt">The zero-based index of the attribute</param>
        /// <param name="coding">The new coding method for the specified attribute index</param>
        /// <returns>True if the model was changed, false if there is no change</returns>
        public bool SetAttributeCodingMethod(int iAtt, AttributeCodingMethod coding)
        {
            if (iAtt < 0 || iAtt >= _attributes.Count)
                throw new ArgumentException();

            if (!_attributeCodings.ContainsKey(iAtt) || coding != _attributeCodings[iAtt])
            {
                _attributeCodings[iAtt] = coding;
                SetDirty();
                eventAttCodingChanged?.Invoke(iAtt);
            }
            return _isDirty;
        }

        /// <summary>
        /// Add a new attribute to the model with the specified label
        /// </summary>
        /// <param name="strLabel">Attribute label</param>
        /// <param name="coding">Coding method used to encode the attribute when developing the model</param>
        /// <returns>True if attribute could be added, false otherwise</returns>
        public bool AddAttribute(string strLabel, VariableDataType vartype, AttributeCodingMethod coding, AttributeRankOrder order = AttributeRankOrder.None, bool isprice = false)
        {
            bool isDone = AddAttribute(strLabel, vartype, order, isprice);
            if (isDone)
                _attributeCodings[_attributes.Count - 1] = coding;
            return isDone;
        }

        /// <summary>
        /// Gets a summary displayable string of the attribute name and parameter coding methods
        /// </summary>
        /// <param name="iAtt">The zero-based index of the attribute</param>
        /// <returns></returns>
        public string GetAttributeSummary(int iAtt)
        {
            if (iAtt < 0 || iAtt >= _attributes.Count)
                throw new ArgumentException();
            string strlabel = _attributes[iAtt].Label;

            switch (CountedAs(GetAttributeCodingMethod(iAtt)))
            {
                case AttributeCodingMethod.PartWorth:
                    return String.Format("{0} [{1}, {2} levels]", strlabel, GetAttributeCodingMethod(iAtt).ToDescription(), GetAttributeLevelCount(iAtt));
                case AttributeCodingMethod.Excluded:
                case AttributeCodingMethod.Piecewise:
                case AttributeCodingMethod.UserSpecified:
                case AttributeCodingMethod.Linear:
                case AttributeCodingMethod.LogLinear:
                    return String.Format("{0} [{1}]", strlabel, GetAttributeCodingMethod(iAtt).ToDescription());
            }
            throw new Exception("The attribute coding method is invalid.");
        }

        private event BRASATEC.Data.Conjoint.AttributeEventHandler eventAttCodingChanged = null;
        /// <summary>
        /// Notification event that is fired after the attribute's coding method is changed
        /// </summary>
        public event AttributeEventHandler AttributeCodingMethodChanged
        {
            add {
                    if (eventAttCodingChanged == null || !eventAttCodingChanged.GetInvocationList().Contains(value))
                eventAttCodingChanged += value;
            }
            remove { eventAttCodingChanged -= value; }
        }

        // interaction ------------------------

        /// <summary>
        /// Returns the number of attribute interactions in the model
        /// </summary>
        public int InteractionCount { get { return _interactions.Count; } }

        /// <summary>
        /// Get the attribute indexes that correspond to the attributes of the interaction
        /// </summary>
        /// <param name="iIdx">The zero-based interaction index</param>
        /// <param name="iAtt1">Returns the zero-based attribute index of the first interaction attribute</param>
        /// <param name="iAtt2">Returns the zero-based attribute index of the second interaction attribute</param>
        public void GetInteraction(int iIdx, ref int iAtt1, ref int iAtt2)
        {
            if (iIdx < 0 || iIdx >= _interactions.Count)
                throw new ArgumentException();
            iAtt1 = _interactions[iIdx].Attribute1;
            iAtt2 = _interactions[iIdx].Attribute2;
        }

        /// <summary>
        /// Update the interaction at the specified index with new attribute indexes.
        /// </summary>
        /// <param name="iIdx">The zero-based index of the interaction</param>
        /// <param name="iAtt1">A zero-based new index of an attribute</param>
        /// <param name="iAtt2">A zero-based new index of an attribute</param>
        /// <returns>True if the model was changed, false if there is no change</returns>
        public bool SetInteraction(int iIdx, int iAtt1, int iAtt2)
        {
            if (iIdx < 0 || iIdx >= _interactions.Count)
                throw new ArgumentException();

            // only if the interaction at the index is actually different ..
            if (iAtt1 != _interactions[iIdx].Attribute1 || iAtt2 != _interactions[iIdx].Attribute2)
            {
                _interactions[iIdx].Attribute1 = iAtt1;
                _interactions[iIdx].Attribute2 = iAtt2;

                SetDirty();
            }

            // list is sorted because of direct Interactions[] access
            SortInteractions();

            return _isDirty;
        }

        /// <summary>
        /// Adds an interaction to the list of interactions
        /// </summary>
        /// <param name="iAtt1">A zero-based attribute index</param>
        /// <param name="iAtt2">Another zero-based attribute index</param>
        /// <returns>True if an assignment to the interactions list occurred, false if there is no change</returns>
        public bool AddInteraction(int iAtt1, int iAtt2)
        {
            AttributeInteraction newint = new AttributeInteraction(iAtt1, iAtt2);

            // do not add duplicates
            foreach (AttributeInteraction currint in _interactions)
            {
                if (newint == currint)
                {
                    return false;
                }
            }

            _interactions.Add(newint);

            // list is sorted
            SortInteractions();

            SetDirty();
            return _isDirty;
        }

        /// <summary>
        /// Removes the interaction at the specified index.
        /// </summary>
        /// <param name="iIdx">The zero-based index of the interaction to remove</param>
        /// <returns></returns>
        public bool RemoveInteraction(int iIdx)
        {
            if (iIdx < 0 || iIdx >= _interactions.Count)
                throw new ArgumentException();
            _interactions.RemoveAt(iIdx);
            SetDirty();
            return _isDirty;
        }

        /// <summary>
        /// Determines whether the interaction between two attribute indexes has been defined
        /// </summary>
        /// <param name="iAtt1">A zero-based attribute index</param>
        /// <param name="iAtt2">Another zero-based attribute index</param>
        /// <returns>True if the interaction between the two attributes has been defined, false otherwise</returns>
        public bool DoesInteractionExist(int iAtt1, int iAtt2)
        {
            AttributeInteraction newint = new AttributeInteraction(iAtt1, iAtt2);

            foreach (AttributeInteraction currint in _interactions)
            {
                if (newint == currint)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Gets the index of the interaction (or -1) between two attribute indexes
        /// </summary>
        /// <param name="iAtt1">A zero-based attribute index</param>
        /// <param name="iAtt2">Another zero-based attribute index</param>
        /// <returns>Returns the associate index with the interaction between the two indicated attributes, or -1 if the interaction does not exist.</returns>
        public int GetInteractionIdx(int iAtt1, int iAtt2)
        {
            AttributeInteraction newint = new AttributeInteraction(iAtt1, iAtt2);

            for (int idx = 0; idx < _interactions.Count; idx++)
            {
                if (newint == _interactions[idx])
                {
                    return idx;
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns the number of partial utility terms that are added to the model for the interaction at the specified index.
        /// </summary>
        /// <param name="iIdx">The zero-based index of an interaction</param>
        /// <returns></returns>
        public int GetInteractionTermCount(int iIdx)
        {
            if (iIdx < 0 || iIdx >= _interactions.Count)
                throw new ArgumentException();
            return GetInteractionTermCount(_interactions[iIdx].Attribute1, _interactions[iIdx].Attribute2);
        }

        /// <summary>
        /// Returns the number of partial utility terms that are used by the model for an attribute index combination. We assume that each attribute
        /// combination's interaction is not modeled.
        /// </summary>
        /// <param name="iAtt1">A zero-based index of an attribute</param>
        /// <param name="iAtt2">Another zero-based index of an attribute</param>
        /// <returns></returns>
        public int GetInteractionTermCount(int iAtt1, int iAtt2)
        {

            int c1 = 0, c2 = 0;
            switch (CountedAs(GetAttributeCodingMethod(iAtt1)))
            {
                case AttributeCodingMethod.PartWorth:
                    c1 = _attributes[iAtt1].LevelCount;
                    break;
                case AttributeCodingMethod.Linear:
                case AttributeCodingMethod.UserSpecified:
                case AttributeCodingMethod.LogLinear:
                    c1 = 1;
                    break;
                case AttributeCodingMethod.Piecewise:
                    throw new Exception("Piecewise coding is not allowed with interactions.");
            }

            switch (CountedAs(GetAttributeCodingMethod(iAtt2)))
            {
                case AttributeCodingMethod.PartWorth:
                    c2 = _attributes[iAtt2].LevelCount;
                    break;
                case AttributeCodingMethod.Linear:
                case AttributeCodingMethod.UserSpecified:
                case AttributeCodingMethod.LogLinear:
                    c2 = 1;
                    break;
                case AttributeCodingMethod.Piecewise:
                    throw new Exception("Piecewise coding is not allowed with interactions.");
            }
            return c1 * c2;
        }

        /// <summary>
        /// Gets the number of terms (utilities) in the model due to interactions over all attributes
        /// </summary>
        /// <returns></returns>
        public int GetTotalInteractionTerms()
        {
            int nterms = 0;
            for (int iInt = 0; iInt < _interactions.Count; iInt++)
                nterms += GetInteractionTermCount(iInt);
            return nterms;
        }

        /// <summary>
        /// Returns the labels of the full interaction for two attributes as a string list
        /// </summary>
        /// <param name="idx">The zero-based index of the interaction</param>
        /// <returns></returns>
        public IEnumerable<string> GetInteractionLabels(int idx)
        {
            var iAtt1 = _interactions[idx].Attribute1;
            var iAtt2 = _interactions[idx].Attribute2;

            List<string> vlabels1 = new List<string>();
            switch (CountedAs(GetAttributeCodingMethod(iAtt1)))
            {
                case AttributeCodingMethod.PartWorth:
                case AttributeCodingMethod.Piecewise:
                    vlabels1.AddRange(GetAttributeLevelLabels(iAtt1));
                    break;
                case AttributeCodingMethod.Linear:
                case AttributeCodingMethod.UserSpecified:
                case AttributeCodingMethod.LogLinear:
                    vlabels1.Add(GetAttributeLabel(iAtt1));
                    break;
                default:
                    return null;
            }

            List<string> vlabels2 = new List<string>();
            switch (CountedAs(GetAttributeCodingMethod(iAtt2)))
            {
                case AttributeCodingMethod.PartWorth:
                case AttributeCodingMethod.Piecewise:
                    vlabels2.AddRange(GetAttributeLevelLabels(iAtt2));
                    break;
                case AttributeCodingMethod.Linear:
                case AttributeCodingMethod.UserSpecified:
                case AttributeCodingMethod.LogLinear:
                    vlabels2.Add(GetAttributeLabel(iAtt2));
                    break;
                default:
                    return null;
            }

            // attribute 1 labels x attribute 2 labels
            List<string> vlabels = new List<string>();
            for (int i = 0; i < vlabels1.Count; i++)
            {
                for (int j = 0; j < vlabels2.Count; j++)
                {
                    vlabels.Add(String.Format("{0} x {1}", vlabels1[i], vlabels2[j]));
                }
            }
            return vlabels;
        }

        #endregion

        /// <summary>
        /// A attribute coding method that can be assigned to one or more attributes of in the conjoint model. 
        /// </summary>
        [XmlIgnore]
        public IEnumerable<AttributeCodingMethod> AvailableCodingMethods
        {
            get { return _availableCodings; }
            set
            {
                _availableCodings.Clear();
                // null or empty value assigned
                if (value != null)
                    _availableCodings = value.ToList();
            }
        }

        /// <summary>
        /// Returns the number of partial utility parameters that are used by the model for an attribute index.
        /// </summary>
        /// <param name="iAtt">The zero-based index of an attribute</param>
        /// <param name="varcoding">The variable coding scheme used by the caller ([k-1, k-2, ..., 0] or [k-1, k-2, ..., 0, -1, -2, ..., -(k-1)]</param>
        /// <param name="bExpanded">Whether the design variables are the full set of indicator variables without redundancies or in effect coding</param>
        /// <returns></returns>
        public int GetCodedParameterCount(int iAtt, VariableCodingMethod varcoding, bool bExpanded)
        {
            switch (CountedAs(GetAttributeCodingMethod(iAtt)))
            {
                case AttributeCodingMethod.PartWorth:
                case AttributeCodingMethod.Piecewise:
                    return Attributes[iAtt].LevelCount - ((bExpanded || varcoding == VariableCodingMethod.DummyFull) ? 0 : 1);
                case AttributeCodingMethod.Excluded:
                    return 0;
                case AttributeCodingMethod.UserSpecified:
                case AttributeCodingMethod.Linear:
                case AttributeCodingMethod.LogLinear:
                    return 1;
            }
            throw new Exception("An invalid attribute coding was specified");
        }

        /// <summary>
        /// Total number of derived parameters that based on the model coding for each attribute and interaction.
        /// </summary>
        /// <param name="varcoding">The variable coding scheme used by the caller ([k-1, k-2, ..., 0] or [k-1, k-2, ..., 0, -1, -2, ..., -(k-1)]</param>
        /// <param name="bExpanded">Whether the design variables are the full set of indicator variables without redundancies or in effect coding</param>
        /// <param name="bIncludeNone">Whether to return the total number of parameters with the "none" option added.</param>
        /// <returns></returns>
        public int GetCodedParameterCount(VariableCodingMethod varcoding, bool bExpanded, bool bIncludeNone)
        {
            int expadd = 1;
            if (varcoding == VariableCodingMethod.DummyFull || bExpanded)
                expadd = 0;
            int nparms = 0;
            for (int iAtt = 0; iAtt < AttributeCount; iAtt++)
                nparms += GetCodedParameterCount(iAtt, varcoding, bExpanded);

            foreach (var interaction in _interactions)
            {
                int nparms1 = 0, nparms2 = 0;
                switch (CountedAs(GetAttributeCodingMethod(interaction.Attribute1)))
                {
                    case AttributeCodingMethod.PartWorth:
                    case AttributeCodingMethod.Piecewise:
                        nparms1 = _attributes[interaction.Attribute1].LevelCount - expadd;
                        break;
                    case AttributeCodingMethod.Linear:
                    case AttributeCodingMethod.UserSpecified:
                    case AttributeCodingMethod.LogLinear:
                        nparms1 = 1;
                        break;
                    case AttributeCodingMethod.Excluded:
                        break;
                }

                switch (CountedAs(GetAttributeCodingMethod(interaction.Attribute2)))
                {
                    case AttributeCodingMethod.PartWorth:
                    case AttributeCodingMethod.Piecewise:
                        nparms2 = _attributes[interaction.Attribute2].LevelCount - expadd;
                        break;
                    case AttributeCodingMethod.Linear:
                    case AttributeCodingMethod.UserSpecified:
                    case AttributeCodingMethod.LogLinear:
                        nparms2 = 1;
                        break;
                    case AttributeCodingMethod.Excluded:
                        continue;
                }
                nparms += nparms1 * nparms2;
            }
            if (bIncludeNone)
                nparms++;
            return nparms;
        }

        /// <summary>
        /// Queries the model for errors that, if present, would make it unusable for model estimation or other uses.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns>A sequence of ErrorQueryInfo records, each describing a condition found.</returns>
        public IEnumerable<ErrorQueryInfo> QueryErrors(object obj = null)
        {
            var lst = new ErrorQueryList();

            if (_attributes.Count > 0)
            {
                for (int iAtt = 0; iAtt < AttributeCount; iAtt++)
                {
                    Data.Conjoint.Attribute attr = _attributes[iAtt];
                    var coding = GetAttributeCodingMethod(iAtt);
                    switch (CountedAs(coding))
                    {
                        case AttributeCodingMethod.UserSpecified:
                            break;  // nothing to check at this time
                        case AttributeCodingMethod.LogLinear:
                            break;  // nothing to check at this time
                        case AttributeCodingMethod.Piecewise:
                            break;  // nothing to check at this time
                        case AttributeCodingMethod.Excluded:
                            break;  // nothing to check at this time
                        case AttributeCodingMethod.PartWorth:
                            if (attr.LevelCount < 2)
                            {
                                lst.Add("Error: '{0}' [Part Worth] requires at least two levels to be defined.", attr.Label);
                            }
                            for (int iLevel = 0; iLevel < attr.LevelCount; iLevel++)
                            {
                                if (string.IsNullOrEmpty(attr[iLevel].Label))
                                {
                                    lst.Add("Error: '{0}' [Part Worth], level {1} has a blank level label.", attr.Label, iLevel + 1);
                                    break;
                                }
                            }
                            break;
                        case AttributeCodingMethod.Linear:
                            if (attr.LevelCount < 2)
                            {
                                lst.Add("Error: '{0}' [Linear] requires at least two levels to be defined.", attr.Label);
                            }
                            else if (!attr.LevelValuesInitialized)
                            {
                                lst.Add("Error: '{0}' [Linear] requires the level values to be defined.", attr.Label);
                            }
                            break;
                    }
                }
            }
            else
            {
                lst.Add("Error: There are no defined attributes.");
            }

            // Since the interactions are specified explicitly, ignore when the corresponding attribute is not used
            for (int iInt = 0; iInt < _interactions.Count; iInt++)
            {
                AttributeInteraction dualatt = _interactions[iInt];
                if (dualatt.Attribute1 < 0 || dualatt.Attribute1 >= _attributes.Count || dualatt.Attribute2 < 0 || dualatt.Attribute2 >= _attributes.Count)
                {
                    lst.Add(ErrorQueryType.Warning, "Warning: Ignoring interaction #{0} because one of the  attributes does not exist.", iInt + 1);
                }
                else if (GetAttributeCodingMethod(dualatt.Attribute1) == AttributeCodingMethod.Excluded)
                {
                    lst.Add(ErrorQueryType.Warning, "Warning: Ignoring interaction #{0} because one of the attributes is excluded.", iInt + 1);
                }
                else if (GetAttributeCodingMethod(dualatt.Attribute2) == AttributeCodingMethod.Excluded)
                {
                    lst.Add(ErrorQueryType.Warning, "Warning: Ignoring interaction #{0} because one of the attributes is excluded.", iInt + 1);
                }
            }
            return lst;
        }

        /// <summary>
        /// Ensures that the interactions are sorted by Attribute1, Attribute2
        /// </summary>
        private void SortInteractions()
        {
            for (int iInt1 = 0; iInt1 < _interactions.Count - 1; iInt1++)
            {
                for (int iInt2 = iInt1 + 1; iInt2 < _interactions.Count; iInt2++)
                {
                    if (_interactions[iInt1].CompareTo(_interactions[iInt2]) > 0)
                    {
                        AttributeInteraction temp = _interactions[iInt1];
                        _interactions[iInt1] = _interactions[iInt2];
                        _interactions[iInt2] = temp;
                    }
                }
            }
        }
    }
}
