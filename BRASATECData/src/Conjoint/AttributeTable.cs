/*
 * Holds an ordered list of conjoint attributes, each with its own ordered levels, and exposes them
 * by index through the attribute-info interface. Every change to a label, type, rank order, price
 * flag, level label or level value goes through a setter that checks the indices and compares with
 * the stored value. Only on a real change does it mark the table dirty and raise the matching
 * per-item event. Adding and removing attributes or levels marks the table dirty but raises only
 * DirtyChanged. The dirty flag stays set until ClearDirty, and the two Create methods build tables
 * from raw level counts or from another attribute source.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace BRASATEC.Data.Conjoint
{
    public class AttributeTable : IAttributeInfo, BRASATEC.Application.ISupportDirtyEvents, BRASATEC.Application.ISupportErrorQueries
    {
        /// <summary>
        /// Becomes true on the first SetDirty and returns to false only through ClearDirty; every
        /// mutator returns this table-wide flag, not whether that particular call changed anything.
        /// </summary>
        protected bool _isDirty = false;

        /// <summary>
        /// This is the one collection property without XmlIgnore, so it carries the table's
        /// contents through XML serialization.
        /// </summary>
        public Attribute[] Attributes
        {
            get
            {
                // Returns a new array, so replacing array elements does not change the table; the
                // objects in it are the ones the table holds.
                return _attributes.ToArray();
            }
            set
            {
                // Copies the given items into a fresh list; a null value makes the List
                // constructor throw. This does not mark the table dirty or raise any event.
                _attributes = new List<Data.Conjoint.Attribute>(value);
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public Attribute this[int iIdx]
        {
            // No range check here; an out-of-range index throws ArgumentOutOfRangeException from
            // the list.
            get { return _attributes[iIdx]; }
            set { _attributes[iIdx] = value; }
        }

        [System.Xml.Serialization.XmlIgnore]
        public bool AttributeLevelValuesInitialized
        {
            // Enforces an all-or-none rule across attributes: with 4 attributes and 2 initialized
            // it throws, with 0 or 4 it returns false or true. An empty table returns false.
            get 
            {
                int nLevelValuesInitializedCount = 0;
                for (int iAtt = 0; iAtt < _attributes.Count; iAtt++)
                {
                    if (this[iAtt].LevelValuesInitialized)
                        nLevelValuesInitializedCount++;
                }
                if (nLevelValuesInitializedCount != 0 && nLevelValuesInitializedCount != _attributes.Count)
                {
                    throw new Exception("Some attributes have initialized level values while others do not.  This is usually caused by an invalid ATT file.");
                }
                // A nonzero count here means every attribute passed the check, because a partial
                // count has already thrown.
                return nLevelValuesInitializedCount > 0; 
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public bool AttributeLabelsInitialized
        {
            // Uses the same all-or-none rule as the level-value check, but a null or empty label
            // counts as not initialized. Tables built by the raw Create overload always have
            // labels.
            get
            {
                int nLabelsInitializedCount = 0;
                for (int iAtt = 0; iAtt < _attributes.Count; iAtt++)
                {
                    if (this[iAtt].Label != null && this[iAtt].Label.Length > 0)
                        nLabelsInitializedCount++;
                }

                if (nLabelsInitializedCount != 0 && nLabelsInitializedCount != _attributes.Count)
                {
                    throw new Exception("Some attributes have initialized labels while others do not.  This is usually caused by an invalid ATT file.");
                }
                return nLabelsInitializedCount > 0;
            }
        }

        /// <summary>
        /// List position is the attribute index iAtt that every accessor, setter and event in this
        /// class uses, so removing an attribute shifts the indices of all later ones down by one.
        /// </summary>
        protected List<Attribute> _attributes = new List<Data.Conjoint.Attribute>();

        public AttributeTable() { }

        // Create an attribute table from "raw" parameters (i.e. without prior knowledge of the attributes and level labels)
        // Automatically labels attributes and levels with default labels.
        public static AttributeTable Create(IEnumerable<int> levelcounts, IEnumerable<VariableDataType> vartypes = null, IEnumerable<AttributeRankOrder> rankorders = null, IEnumerable<bool> areprices = null, double[][] aadLevelValues = null)
        {
            // Attributes are added directly to the list rather than through AddAttribute, so the
            // returned table starts clean (not dirty).
            AttributeTable at = new AttributeTable();
            // Each optional sequence must supply at least nAtts items, or the loop below throws
            // IndexOutOfRangeException.
            int nAtts = levelcounts.Count();
            int[] anLevelCounts = levelcounts.ToArray();
            VariableDataType[] aVarTypes = null;
            if (vartypes != null)
                aVarTypes = vartypes.ToArray();
            else
            {
                aVarTypes = Enumerable.Repeat<VariableDataType>(VariableDataType.Categorical, nAtts).ToArray();
            }

            AttributeRankOrder[] aAttrRankOrders = null;
            if (rankorders != null)
                aAttrRankOrders = rankorders.ToArray();
            else
            {
                aAttrRankOrders = Enumerable.Repeat<AttributeRankOrder>(AttributeRankOrder.None, nAtts).ToArray();
            }

            bool[] aAttIsPrice = null;
            if (areprices != null)
                aAttIsPrice = areprices.ToArray();
            else
                aAttIsPrice = new bool[nAtts]; // Element has type 'bool', so default initializer will be zeroes/false

            // Example: levelcounts {2, 3} with no other arguments gives "Attribute 1" (Level 1 =
            // 1, Level 2 = 2) and "Attribute 2" (Level 1..3 = 1, 2, 3), all categorical, unranked
            // and not price.
            for (int iAtt = 0; iAtt < nAtts; iAtt++)
            {
                Data.Conjoint.Attribute a = new Attribute(string.Format("Attribute {0}", iAtt + 1), aVarTypes[iAtt], aAttrRankOrders[iAtt], aAttIsPrice[iAtt]);
                for (int iLev = 0; iLev < anLevelCounts[iAtt]; iLev++)
                {
                    double dLevelValue = iLev + 1;
                    if (aadLevelValues != null)
                        dLevelValue = aadLevelValues[iAtt][iLev];
                    a.AddLevel(new AttributeLevel() { Label = string.Format("Level {0}", iLev + 1), Value = dLevelValue });
                }
                at._attributes.Add(a);
            }


            return at;
        }

        public static AttributeTable Create(IAttributeInfo attinfo)
        {
            // This copy path goes through AddAttribute and AddAttributeLevel, so the new table is
            // already dirty when returned.
            AttributeTable at = new AttributeTable();
            for (int iAtt = 0; iAtt < attinfo.AttributeCount; iAtt++)
            {
                at.AddAttribute(attinfo.GetAttributeLabel(iAtt), attinfo.GetAttributeVariableType(iAtt), attinfo.GetAttributeRankOrder(iAtt), attinfo.GetAttributeIsPrice(iAtt));
                for (int iLev = 0; iLev < attinfo.GetAttributeLevelCount(iAtt); iLev++)
                {
                    // Level values are copied uncentered (false), so the copy keeps the source's
                    // raw values.
                    at.AddAttributeLevel(iAtt, attinfo.GetAttributeLevelLabel(iAtt, iLev), attinfo.GetAttributeLevelValue(iAtt, iLev, false));
                }
            }
            return at;
        }

        #region IAttributeInfo Members

        // Attribute table methods and events:

        public int AttributeCount
        {
            get { return _attributes.Count; }
        }

        public string GetAttributeLabel(int iAtt)
        {
            if (iAtt < 0 || iAtt >= _attributes.Count)
                throw new ArgumentException();
            return _attributes[iAtt].Label;
        }

        public bool SetAttributeLabel(int iAtt, string strLabel)
        {
            if (iAtt < 0 || iAtt >= _attributes.Count)
                throw new ArgumentException();

            // The trimmed text is compared, so setting " Price " on an attribute labelled "Price"
            // changes nothing and raises no event. A null label throws at Trim.
            if (strLabel.Trim() != _attributes[iAtt].Label)
            {
                _attributes[iAtt].Label = strLabel.Trim();
                // SetDirty runs before the label event, so handlers of that event already see
                // IsDirty as true.
                SetDirty();
                if (eventAttLabelChanged != null) eventAttLabelChanged(iAtt);
            }

            // Returns the table's dirty flag, which can be true even when this call made no
            // change.
            return _isDirty;

        }

        public VariableDataType GetAttributeVariableType(int iAtt)
        {
            if (iAtt < 0 || iAtt >= _attributes.Count)
                throw new ArgumentException();
            return _attributes[iAtt].VariableType;
        }

        public bool SetAttributeVariableType(int iAtt, VariableDataType vartype)
        {
            if (iAtt < 0 || iAtt >= _attributes.Count)
                throw new ArgumentException();

            // Nothing is stored and no event fires when the type is unchanged.
            if (vartype != _attributes[iAtt].VariableType)
            {
                _attributes[iAtt].VariableType = vartype;
                SetDirty();
                if (eventAttVarTypeChanged != null) eventAttVarTypeChanged(iAtt);
            }

            return _isDirty;

        }

        public AttributeRankOrder GetAttributeRankOrder(int iAtt)
        {
            if (iAtt < 0 || iAtt >= _attributes.Count)
                throw new ArgumentException();
            return _attributes[iAtt].RankOrder;
        }

        public bool SetAttributeRankOrder(int iAtt, AttributeRankOrder order)
        {
            if (iAtt < 0 || iAtt >= _attributes.Count)
                throw new ArgumentException();

            // Same change-only pattern as the other setters: store, mark dirty, then notify
            // handlers with the attribute index.
            if (order != _attributes[iAtt].RankOrder)
            {
                _attributes[iAtt].RankOrder = order;
                SetDirty();
                if (eventAttRankChanged != null) eventAttRankChanged(iAtt);
            }

            return _isDirty;

        }

        public bool GetAttributeIsPrice(int iAtt)
        {
            if (iAtt < 0 || iAtt >= _attributes.Count)
                throw new ArgumentException();
            return _attributes[iAtt].IsPrice;
        }

        public bool SetAttributeIsPrice(int iAtt, bool isprice)
        {
            if (iAtt < 0 || iAtt >= _attributes.Count)
                throw new ArgumentException();

            // The price flag follows the same change-only pattern; it is the last of the four
            // per-attribute settings with its own event.
            if (isprice != _attributes[iAtt].IsPrice)
            {
                _attributes[iAtt].IsPrice = isprice;
                SetDirty();
                if (EventAttIsPriceChanged != null) EventAttIsPriceChanged(iAtt);
            }

            return _isDirty;

        }

        public bool AddAttribute(Attribute att)
        {
            // No check on the argument, and none of the per-attribute events fire; only
            // DirtyChanged is raised.
            _attributes.Add(att);
            SetDirty();
            return _isDirty;
        }

        public bool AddAttribute(string label, VariableDataType vartype, AttributeRankOrder order, bool isprice)
        {
            return AddAttribute(new Attribute(label, vartype, order, isprice));
        }

        public bool RemoveAttribute(int iAtt)
        {
            if (iAtt < 0 || iAtt >= _attributes.Count)
                throw new ArgumentException();

            // Later attributes move down one index, and listeners are told only through
            // DirtyChanged.
            _attributes.RemoveAt(iAtt);
            SetDirty();
            return _isDirty;

        }

        // Attribute table events:
        private event AttributeEventHandler eventAttLabelChanged;
        public event AttributeEventHandler AttributeLabelChanged
        {
            add
            {
                // A handler that is already subscribed, meaning the same method on the same
                // target, is not added again, so each handler runs at most once per change.
                if (eventAttLabelChanged == null || !eventAttLabelChanged.GetInvocationList().Contains(value))
                    eventAttLabelChanged += value;
            }
            remove
            {
                // Removing a handler that was never added leaves the list unchanged.
                eventAttLabelChanged -= value;
            }

        }

        private event AttributeEventHandler eventAttVarTypeChanged;
        public event AttributeEventHandler AttributeVariableTypeChanged
        {
            add
            {
                if (eventAttVarTypeChanged == null || !eventAttVarTypeChanged.GetInvocationList().Contains(value))
                    eventAttVarTypeChanged += value;
            }
            remove
            {
                eventAttVarTypeChanged -= value;
            }

        }

        private event AttributeEventHandler eventAttRankChanged;
        public event AttributeEventHandler AttributeRankOrderChanged
        {
            add
            {
                if (eventAttRankChanged == null || !eventAttRankChanged.GetInvocationList().Contains(value))
                    eventAttRankChanged += value;
            }
            remove
            {
                eventAttRankChanged -= value;
            }

        }

        private event AttributeEventHandler EventAttIsPriceChanged;
        public event AttributeEventHandler AttributeIsPriceChanged
        {
            add
            {
                if (EventAttIsPriceChanged == null || !EventAttIsPriceChanged.GetInvocationList().Contains(value))
                    EventAttIsPriceChanged += value;
            }
            remove
            {
                EventAttIsPriceChanged -= value;
            }
        }

        // Attribute level methods and events:
        public int GetAttributeLevelCount(int iAtt)
        {
            // Unlike the setters, the level getters do not check indices and rely on the list and
            // the attribute to throw.
            return _attributes[iAtt].LevelCount;
        }

        public IEnumerable<string> GetAttributeLevelLabels(int iAtt)
        {
            // Returns a lazy query, so it reflects the labels at the time it is enumerated, not at
            // the time of the call.
            return _attributes[iAtt].Levels.Select(l => l.Label);
        }

        public IEnumerable<double> GetAttributeLevelValues(int iAtt, bool bCenter)
        {
            if (bCenter)
            {
                // The mean is computed once, here, when the method is called, but the returned
                // sequence is lazy. Example: values 1, 2, 5 give a mean of 8/3 and centered values
                // -5/3, -2/3, 7/3. An attribute with no levels makes Average throw
                // InvalidOperationException.
                double dAvg = _attributes[iAtt].Levels.Select(l => l.Value).Average();
                return _attributes[iAtt].Levels.Select(l => l.Value - dAvg);
            }
            else
                return _attributes[iAtt].Levels.Select(l => l.Value);
        }

        public string GetAttributeLevelLabel(int iAtt, int iLev)
        {
            return _attributes[iAtt][iLev].Label;
        }

        public bool SetAttributeLevelLabel(int iAtt, int iLev, string strLabel)
        {
            if (iAtt < 0 || iAtt >= _attributes.Count)
                throw new ArgumentException();
            // The level index is checked against this attribute's own level count, since
            // attributes may have different numbers of levels.
            if (iLev < 0 || iLev >= _attributes[iAtt].LevelCount)
                throw new ArgumentException();
            if (strLabel.Trim() != _attributes[iAtt][iLev].Label)
            {
                _attributes[iAtt][iLev].Label = strLabel.Trim();
                SetDirty();
                // Level events carry both indices so handlers can find the changed level without
                // searching.
                if (eventLevLabelChanged != null) eventLevLabelChanged(iAtt, iLev);
            }

            return _isDirty;
        }

        public double GetAttributeLevelValue(int iAtt, int iLev, bool bCenter)
        {
            // Recomputes the attribute mean on every call, so centering all n levels one at a time
            // costs n averages. GetAttributeLevelValues computes the mean once for the whole
            // attribute.
            if (bCenter)
                return _attributes[iAtt][iLev].Value - _attributes[iAtt].Levels.Select(l => l.Value).Average();
            else
                return _attributes[iAtt][iLev].Value;
        }

        public bool SetAttributeLevelValue(int iAtt, int iLev, double dValue)
        {
            if (iAtt < 0 || iAtt >= _attributes.Count)
                throw new ArgumentException();
            if (iLev < 0 || iLev >= _attributes[iAtt].LevelCount)
                throw new ArgumentException();
            // Values are compared exactly, so any difference in the double counts as a change and
            // raises the value event.
            if (dValue != _attributes[iAtt][iLev].Value)
            {
                _attributes[iAtt][iLev].Value = dValue;
                SetDirty();
                if (eventLevValueChanged != null) eventLevValueChanged(iAtt, iLev);
            }

            return _isDirty;
        }

        public bool AddAttributeLevel(int iAtt, string strLabel, double dValue)
        {
            if (iAtt < 0 || iAtt >= _attributes.Count)
                throw new ArgumentException();

            // The new level is appended to the attribute; no level event fires for additions.
            _attributes[iAtt].AddLevel(new BRASATEC.Data.Conjoint.AttributeLevel() { Label = strLabel, Value = dValue });
            SetDirty();

            return _isDirty;
        }

        public bool RemoveAttributeLevel(int iAtt, int iLev)
        {
            if (iAtt < 0 || iAtt >= _attributes.Count)
                throw new ArgumentException();
            if (iLev < 0 || iLev >= _attributes[iAtt].LevelCount)
                throw new ArgumentException();

            // Later levels of this attribute shift down one index.
            _attributes[iAtt].RemoveLevel(iLev);
            SetDirty();

            return _isDirty;
        }

        // Attribute level events:
        private event AttributeLevelEventHandler eventLevLabelChanged;
        public event AttributeLevelEventHandler AttributeLevelLabelChanged
        {
            add
            {
                // Uses the same duplicate-subscription guard as the attribute events.
                if (eventLevLabelChanged == null || !eventLevLabelChanged.GetInvocationList().Contains(value))
                    eventLevLabelChanged += value;
            }
            remove
            {
                eventLevLabelChanged -= value;
            }
        }

        private event AttributeLevelEventHandler eventLevValueChanged;
        public event AttributeLevelEventHandler AttributeLevelValueChanged
        {
            add
            {
                if (eventLevValueChanged == null || !eventLevValueChanged.GetInvocationList().Contains(value))
                    eventLevValueChanged += value;
            }
            remove
            {
                eventLevValueChanged -= value;
            }
        }

        #endregion

        #region ISupportDirtyEvents Members

        protected event BRASATEC.Application.DirtyEventHandler EventDirtyChanged;
        public event BRASATEC.Application.DirtyEventHandler DirtyChanged
        {
            add
            {
                // The same duplicate guard applies to dirty listeners.
                if (EventDirtyChanged == null || !EventDirtyChanged.GetInvocationList().Contains(value))
                    EventDirtyChanged += value;
            }
            remove
            {
                EventDirtyChanged -= value;
            }
        }

        public bool IsDirty
        {
            get { return _isDirty; }  //To change, call SetDirty() or ClearDirty()
        }

        /// <summary>
        /// Raises DirtyChanged with Dirty on every call, even when the table was already dirty, so
        /// listeners may be told more than once.
        /// </summary>
        public void SetDirty()
        {
            bool bIsNowDirty = true; // Each element is always dirty (and if any element is dirty, each element is dirty)
            _isDirty |= bIsNowDirty;

            if (EventDirtyChanged != null) EventDirtyChanged(this, _isDirty ? BRASATEC.Application.DirtyEventArgs.Dirty : BRASATEC.Application.DirtyEventArgs.NotDirty);
        }

        public void ClearDirty()
        {
            // Clears unconditionally and always raises NotDirty, including when the table was
            // already clean.
            _isDirty = false;
            
            if (EventDirtyChanged != null) EventDirtyChanged(this, _isDirty ? BRASATEC.Application.DirtyEventArgs.Dirty : BRASATEC.Application.DirtyEventArgs.NotDirty);
        }

        #endregion

        #region ISupportErrorQueries Members

        /// <summary>
        /// The only error reported is an empty attribute list; an empty list of errors means
        /// nothing was found.
        /// </summary>
        public IEnumerable<BRASATEC.Application.ErrorQueryInfo> QueryErrors(object obj = null)
        {
            BRASATEC.Application.ErrorQueryList errors = new BRASATEC.Application.ErrorQueryList();

            if (_attributes.Count == 0)
                errors.Add("Error: There are no defined attributes.");

            return errors;
        }

        #endregion
    }
}
