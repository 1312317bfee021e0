/*
 * Keeps a list of respondent filters, each comparing one 1-based variable with a value, and
 * IsQualified decides whether a respondent's variable array passes all of them when filtering is
 * enabled. Changes through Enabled, SetRespondentFilter, AddRespondentFilter and
 * RemoveRespondentFilter mark the object dirty and raise DirtyChanged, while the Filters setter
 * and the indexer change the list without marking it. Reading Filters drops empty entries, but
 * FilterCount, the indexer and the index-based methods use the full list, so a position in Filters
 * can differ from the index those methods expect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BRASATEC.Application;
using System.Xml.Serialization;

namespace BRASATEC.Data
{
    public class RespondentFilter
    {
        public int Variable { get; set; }
        public RespondentFilterComparator Comparator { get; set; }

        public double CompareValue { get; set; }

        // Variables are numbered from 1, and read at Variable - 1.
        public bool IsValid { get { return (Variable > 0 && !Double.IsNaN(CompareValue)); } }
        public bool IsValidVariable { get { return Variable > 0; } }
        public bool IsValidValue { get { return !Double.IsNaN(CompareValue); } }
        /// <summary>
        /// Empty requires Variable -1 with a NaN value; a default-constructed filter has Variable 0
        /// and CompareValue 0, so it is neither empty nor valid.
        /// </summary>
        public bool IsEmpty { get { return ((Variable == -1) && Double.IsNaN(CompareValue)); } }

        public RespondentFilter()
        {
        }

        public RespondentFilter(int iVariable, RespondentFilterComparator enumComparator, double dCompareValue)
        {
            Variable = iVariable;
            Comparator = enumComparator;
            CompareValue = dCompareValue;
        }

        public override bool Equals(object obj)
        {
            return (obj is RespondentFilter) && Equals(obj as RespondentFilter);
        }

        /// <summary>
        /// Matches on variable, comparator and value; NaN never equals NaN, so a filter holding NaN
        /// is unequal even to a copy of itself.
        /// </summary>
        public bool Equals(RespondentFilter filter)
        {
            return (Variable == filter.Variable &&
                Comparator == filter.Comparator &&
                CompareValue == filter.CompareValue);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    public class RespondentFilterInfo : IRespondentFilterInfo, ISupportDirtyEvents, ISupportErrorQueries
    {
        /// <summary>
        /// The getter returns a new array without the empty filters. The setter copies the given
        /// sequence into a new list, so later changes to the caller's array itself are not seen,
        /// but the filter objects are shared.
        /// </summary>
        public RespondentFilter[] Filters { 
            get 
            {
                var filters = new List<RespondentFilter>(_filters);
                filters.RemoveAll(filter => filter.IsEmpty);
                return filters.ToArray();
            }
            set
            {
                _filters = new List<RespondentFilter>(value);
            }
        }

        /// <summary>
        /// Indexes the full list, empty filters included.
        /// </summary>
        [XmlIgnore]
        public RespondentFilter this[int iIdx]
        {
            get
            {
                return _filters[iIdx];
            }
            set
            {
                _filters[iIdx] = value;
            }
        }

        private List<RespondentFilter> _filters = new List<RespondentFilter>();
        private bool _enabled = false;

        public RespondentFilterInfo()
        {
        }

        /// <summary>
        /// Marks the object dirty only when the value actually changes.
        /// </summary>
        public bool Enabled {
            get
            {
                return _enabled;
            }
            set
            {
                if (value != _enabled)
                {
                    _enabled = value;
                    SetDirty();
                }
            }
        }

        [XmlIgnore]
        public int FilterCount
        {
            get
            {
                return _filters.Count;
            }
        }

        /// <summary>
        /// Yields the variable of every filter, including empty and invalid ones such as -1 or 0,
        /// and because the query is deferred it reflects the list at the time it is enumerated.
        /// </summary>
        public IEnumerable<int> FilterVariables
        {
            get
            {
                return (from f in _filters
                        select f.Variable);
            }
        }

        /// <summary>
        /// Appends one item per valid filter, made of the quoted label of the demographic at
        /// Variable - 1, the comparator's description and the compare value, joined by commas. With
        /// filtering disabled or no filters it appends None; when every filter is invalid, nothing
        /// follows the header.
        /// </summary>
        public string GetFilterSummary(bool bIncludeHeader, IDemographicVariableInfo demographics)
        {
            StringBuilder sb = new StringBuilder();
            if (bIncludeHeader)
                sb.Append("Respondent filters: ");

            if (this.Enabled && _filters.Count > 0)
            {
                var labels = (from x in demographics.DemographicVariables
                              select x.Label).ToArray();

                sb.Append(String.Join(",",
                    (from r in _filters
                    where r.IsValid
                    select string.Format("'{0}' {1} {2}", labels[r.Variable - 1], r.Comparator.ToDescription(), r.CompareValue))));
            }
            else
                sb.Append("None");

            return sb.ToString();
        }

        #region "Passback"

        /// <summary>
        /// Copies the filter at iIdx into the ref arguments; an index outside the full list throws
        /// ArgumentException.
        /// </summary>
        public void GetRespondentFilter(int iIdx, ref int iVariable, ref RespondentFilterComparator comparator, ref double dCompareValue)
        {
            if (iIdx < 0 || iIdx >= _filters.Count)
                    throw new ArgumentException();


            iVariable = _filters[iIdx].Variable;
            comparator = _filters[iIdx].Comparator;
            dCompareValue = _filters[iIdx].CompareValue;
        }

        /// <summary>
        /// Updates the filter in place and marks dirty only on a change. The return is the overall
        /// dirty flag, so it can be true from an earlier change even when nothing changed here.
        /// </summary>
        public bool SetRespondentFilter(int iIdx, int iVariable, RespondentFilterComparator comparator, double dCompareValue)
        {
            if (iIdx < 0 || iIdx >= _filters.Count)
                    throw new ArgumentException();

            if (_filters[iIdx].Variable != iVariable ||
                _filters[iIdx].Comparator != comparator ||
                _filters[iIdx].CompareValue != dCompareValue)
            {
                _filters[iIdx].Variable = iVariable;
                _filters[iIdx].Comparator = comparator;
                _filters[iIdx].CompareValue = dCompareValue;
                SetDirty();
            }

            return this.IsDirty;
        }

        /// <summary>
        /// Appends even duplicate or invalid filters and always marks dirty, so the result is
        /// always true; the filter object is kept by reference, so later edits to it do not mark
        /// dirty.
        /// </summary>
        public bool AddRespondentFilter(RespondentFilter filter)
        {
            _filters.Add(filter);
            SetDirty();

            return this.IsDirty;
        }

        public bool AddRespondentFilter(int iVariable, RespondentFilterComparator comparator, double dCompareValue)
        {
            return AddRespondentFilter(new RespondentFilter(iVariable, comparator, dCompareValue));
        }

        /// <summary>
        /// An index at or past the count is ignored and the existing dirty flag is returned; a
        /// negative index reaches RemoveAt, which throws ArgumentOutOfRangeException.
        /// </summary>
        public bool RemoveRespondentFilter(int idx)
        {
            if (idx < _filters.Count)
            {
                _filters.RemoveAt(idx);
                SetDirty();
            }

            return this.IsDirty;
        }

        public bool IsFilterValid(int idx)
        {
            if (idx < 0 || idx >= _filters.Count)
                throw new ArgumentException();

            return _filters[idx].IsValid;
        }

        /// <summary>
        /// Passes when disabled; otherwise invalid filters are skipped and the first valid filter
        /// that fails returns false. Example: Variable 2 with GreaterThan 5 reads adVariables[1],
        /// and a value of 5 fails because 5 &gt; 5 is false. A NaN respondent value fails every
        /// comparator except NotEqual, and a comparator outside the six cases passes.
        /// </summary>
        public bool IsQualified(double[] adVariables)
        {
            if (!Enabled)
                return true;

            foreach (RespondentFilter filter in _filters)
            {
                if (filter.IsValid)
                {
                    switch (filter.Comparator)
                    {
                        case RespondentFilterComparator.Equal:
                            if (adVariables[filter.Variable - 1] != filter.CompareValue)
                                return false;
                            break;
                        case RespondentFilterComparator.NotEqual:
                            if (adVariables[filter.Variable - 1] == filter.CompareValue)
                                return false;
                            break;
                        case RespondentFilterComparator.GreaterThan:
                            if (!(adVariables[filter.Variable - 1] > filter.CompareValue))
                                return false;
                            break;
                        case RespondentFilterComparator.LessThan:
                            if (!(adVariables[filter.Variable - 1] < filter.CompareValue))
                                return false;
                            break;
                        case RespondentFilterComparator.GreaterThanOrEqual:
                            if (!(adVariables[filter.Variable - 1] >= filter.CompareValue))
                                return false;
                            break;
                        case RespondentFilterComparator.LessThanOrEqual:
                            if (!(adVariables[filter.Variable - 1] <= filter.CompareValue))
                                return false;
                            break;
                    }
                }
            }

            return true;
        }

        #endregion
        #region Dirty State

        /// <summary>
        /// Backing delegate for DirtyChanged; the custom add skips a handler that is already
        /// subscribed, so each handler runs at most once per raise.
        /// </summary>
        private event DirtyEventHandler EventDirtyChanged;
        public event DirtyEventHandler DirtyChanged
        {
            add
            {
                if (EventDirtyChanged == null || !EventDirtyChanged.GetInvocationList().Contains(value))
                    EventDirtyChanged += value;
            }
            remove
            {
                EventDirtyChanged -= value;
            }
        }

        [XmlIgnore]
        public bool IsDirty { get; private set; }

        /// <summary>
        /// IsDirty |= true always leaves the flag true, so the event always carries Dirty, and it
        /// fires on every call even when the object is already dirty.
        /// </summary>
        public void SetDirty()
        {
            IsDirty |= true;

            if (EventDirtyChanged != null)
                EventDirtyChanged(this, IsDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
        }

        /// <summary>
        /// Resets the flag and raises DirtyChanged with NotDirty, even when the object is already
        /// clean.
        /// </summary>
        public void ClearDirty()
        {
            IsDirty = false;

            if (EventDirtyChanged != null)
                EventDirtyChanged(this, IsDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
        }

        #endregion

        #region ISupportErrorQueries Members

        /// <summary>
        /// Each warning is added at most once, however many filters trigger it. The loops go over
        /// Filters, which drops empty filters, while FilterCount counts them, so a list holding
        /// only empty filters yields no warning at all. When filtering is disabled, the list is
        /// empty.
        /// </summary>
        public IEnumerable<ErrorQueryInfo> QueryErrors(object obj)
        {
            ErrorQueryList errors = new ErrorQueryList();

            if (Enabled)
            {
                if (FilterCount > 0)
                {
                    foreach (var filter in Filters)
                    {
                        if (!filter.IsValidValue)
                        {
                            errors.Add(ErrorQueryType.Warning, "Warning: One or more respondent filters contain an empty or invalid value and will be ignored.");
                            break;
                        }
                    }

                    foreach (var filter in Filters)
                    {
                        if (!filter.IsValidVariable)
                        {
                            errors.Add(ErrorQueryType.Warning, "Warning: One or more respondent filters does not specify a variable and will be ignored.");
                            break;
                        }
                    }
                }
                else
                {
                    errors.Add(ErrorQueryType.Warning, "Warning: Respondent filters are enabled, but will be ignored because none are defined.");
                }
            }

            return errors;
        }

        #endregion
    }
}
