/*
 * Stores which kind of alpha matrix is used and the data each kind needs: a prior means vector and
 * a square variances matrix for a custom prior, or a list of covariates that are coded into a
 * design row. Public setters compare the new value with the stored one and call SetDirty only on a
 * real change, which raises DirtyChanged. The Xml-prefixed properties are the serialized form and
 * assign fields directly without marking the object dirty. QueryErrors checks only the data that
 * belongs to the currently selected type.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BRASATEC.Application;

using System.Xml.Serialization;

namespace BRASATEC.Data.HB {
  public class AlphaMatrixInfo : IAlphaMatrixInfo, ISupportDirtyEvents, ISupportErrorQueries {
    /// <summary>
    /// Backing value for Type. The XML serializer sets it directly, so loading does not mark the
    /// object dirty.
    /// </summary>
    [XmlElement("Type")]
    public AlphaMatrixType XmlType { get; set; }

    [XmlArray("PriorMeans")]
    public double[] XmlPriorMeans {
      get {
        return _priorMeans ?? new double[0];
      }
      set {
        _priorMeans = value;
      }
    } private double[] _priorMeans;

    [XmlArray("PriorVariances")]
    public double[][] XmlPriorVariances {
      get {
        if (_priorVariances == null)
          return new double[0][];
        int n = _priorVariances.RowCount();
        var res = new double[n][];
        for (int i = 0; i < n; i++) {
          res[i] = new double[n];
          for (int j = 0; j < n; j++) {
            res[i][j] = _priorVariances[i, j];
          }
        }
        return res;
      }
      set {
        if (value == null) {
          _priorVariances = null;
          return;
        }
        // Treats the input as square: n is the number of rows, and only the first n entries of
        // each row are read.
        int n = value.Length;
        _priorVariances = new double[n, n];
        for (int i = 0; i < n; i++) {
          for (int j = 0; j < n; j++) {
            _priorVariances[i, j] = value[i][j];
          }
        }
      }
    } private double[,] _priorVariances;

    [XmlArray("Covariates")]
    public CovariateVariableInfo[] XmlCovariates {
      // The returned array is new, but its elements are the same covariate objects as those in the
      // list.
      get {
        return _covariates.ToArray();
      }
      set {
        _covariates = new List<CovariateVariableInfo>(value);
      }
    }
    private List<CovariateVariableInfo> _covariates = new List<CovariateVariableInfo>();

    public AlphaMatrixInfo() {
    }

    [XmlIgnore]
    public AlphaMatrixType Type {
      get { return XmlType; }
      set {
        // Only an actual change of type marks the object dirty.
        if (this.XmlType != value) {
          XmlType = value;
          SetDirty();
        }
      }
    }

    public AlphaMatrixType DefaultType {
      get { return AlphaMatrixType.Default; }
    }

    [XmlIgnore]
    public double[] CustomPriorAlphaMeans {
      get {
        return _priorMeans;
      }
      set {
        if (value == null) {
          throw new ArgumentException("The means vector is null.");
        }
        // A vector of a different length replaces the stored one at once. With an equal length,
        // the loop stops at the first differing entry and replaces the whole vector there. The
        // stored array is the caller's own array, not a copy.
        if (_priorMeans == null || _priorMeans.Length != value.Length) {
          _priorMeans = value;
          SetDirty();
        } else {
          for (int i = 0; i < value.Length; i++) {
            if (value[i] != _priorMeans[i]) {
              _priorMeans = value;
              SetDirty();
              break;
            }
          }
        }
      }
    }

    [XmlIgnore]
    public double[,] CustomPriorAlphaVariances {
      get {
        return _priorVariances;
      }
      set {
        if (value == null) {
          throw new ArgumentException("The variances matrix is null.");
        }
        // Rejects a non-square matrix before any comparison. Otherwise a matrix of a new size
        // replaces the stored one outright, and a matrix of the same size replaces it only when
        // some entry differs.
        if (value.RowCount() != value.ColumnCount()) {
          throw new ArgumentException("The matrix is not square.");
        }
        if (_priorVariances == null || value.RowCount() != _priorVariances.RowCount()) {
          _priorVariances = value;
          SetDirty();
        } else {
          for (int i = 0; i < value.RowCount(); i++) {
            for (int j = 0; j < value.ColumnCount(); j++) {
              if (value[i, j] != _priorVariances[i, j]) {
                _priorVariances = value;
                SetDirty();
                break;
              }
            }
          }
        }
      }
    }

    public int NumCovariates {
      get { return _covariates.Count; }
    }

    public int NumIncludedCovariates {
      // Counts only covariates whose Include flag is set; NumCovariates counts all of them.
      get { return _covariates.Where(c => c.Include).Count(); }
    }

    [XmlIgnore]
    public IEnumerable<CovariateVariableInfo> CovariateInfo {
      get {
        return _covariates;
      }
      // Null clears the list, and a list of another length replaces it. A list of equal length
      // replaces it only when some element is not Equal to the one at the same position, so
      // reordering counts as a change.
      set {
        if (value == null) {
          if (_covariates.Count != 0) {
            _covariates.Clear();
            SetDirty();
          }
        } else {
          if (value.Count() != _covariates.Count) {
            _covariates = new List<CovariateVariableInfo>(value);
            SetDirty();
            return;
          }
          var ccovs = value.ToArray();
          for (int i = 0; i < ccovs.Length; i++) {
            if (!ccovs[i].Equals(_covariates[i])) {
              _covariates = new List<CovariateVariableInfo>(value);
              SetDirty();
              return;
            }
          }
        }
      }
    }

    #region Covariate Methods
    /// <summary>
    /// Throws on an index outside the list. Each of the four fields is compared and updated
    /// separately, so one call can raise DirtyChanged up to four times.
    /// </summary>
    public void SetCovariate(int idx, bool bInclude, string strLabel, CovariateType enumType, int iNumCategories) {
      if (idx < 0 || idx >= _covariates.Count)
        throw new ArgumentException();

      if (_covariates[idx].Include != bInclude) {
        _covariates[idx].Include = bInclude;
        SetDirty();
      }
      if(_covariates[idx].Label != strLabel) {
        _covariates[idx].Label=strLabel;
        SetDirty();
      }
      if (_covariates[idx].Type != enumType) {
        _covariates[idx].Type = enumType;
        SetDirty();
      }
      if (_covariates[idx].NumCategories != iNumCategories) {
        _covariates[idx].NumCategories = iNumCategories;
        SetDirty();
      }
    }

    public void SetIncludeCovariate(int idx, bool include) {
      if (idx < 0 || idx >= _covariates.Count)
        throw new ArgumentException();

      if (_covariates[idx].Include != include) {
        _covariates[idx].Include = include;
        SetDirty();
      }
    }

    public int NumCodedCovariates {
      get {
        // Starts at 1 for the leading 1.0 column. For example, an included categorical covariate
        // with 3 categories, an included continuous one and an excluded one give 1 + 2 + 1 = 4,
        // which matches the length of the array CodeCovariates returns.
        int icoded = 1; //include the grand mean
        foreach (var cov in _covariates) {
          if (cov.Include) {
            if (cov.Type == CovariateType.Categorical) {
              //a categorical covariate with k levels creates k-1 binary columns
              icoded += cov.NumCategories - 1;
            } else {
              icoded += 1;
            }
          }
        }
        return icoded;
      }
    }

    /// <summary>
    /// Turns one respondent's raw values, one per covariate in list order, into a design row. The
    /// row starts with 1.0, and then each included covariate adds either its value or its dummy
    /// columns; excluded covariates add nothing.
    /// </summary>
    public double[] CodeCovariates(double[] adVariables) {
      if (adVariables.Length != _covariates.Count)
        throw new Exception("The number of variables does not match the number of covariates.");
      var lcoded = new List<double> { 1.0 };
      for (int i = 0; i < adVariables.Length; i++) {
        if (_covariates[i].Include) {
          if (_covariates[i].Type == CovariateType.Categorical) {
            // A categorical value must be a whole number from 1 to NumCategories; otherwise the
            // exception names the covariate by its 1-based position.
            if (adVariables[i] % 1.0 != 0.0)
              throw new Exception(string.Format("Categorical covariate #{0} may only contain integers.", i + 1));
            int ival = Convert.ToInt32(adVariables[i]);
            if (ival < 1 || ival > _covariates[i].NumCategories)
              throw new Exception(string.Format("An invalid category for categorical covariate #{0} was encountered.", i + 1));
            var newcols = new double[_covariates[i].NumCategories - 1]; //total categories - 1 binary columns
            // The last category is the reference and leaves all columns zero. With 3 categories,
            // value 1 gives [1,0], value 2 gives [0,1] and value 3 gives [0,0].
            if (ival < _covariates[i].NumCategories)
              newcols[ival - 1] = 1.0;
            lcoded.AddRange(newcols);
          } else {
            lcoded.Add(adVariables[i]);
          }
        }
      }
      return lcoded.ToArray();
    }
    #endregion

    #region ISupportDirtyEvents Implementation
    private event DirtyEventHandler EventDirtyChanged;
    /// <summary>
    /// Adds a handler only if that same delegate is not already subscribed, so subscribing twice
    /// does not lead to double calls.
    /// </summary>
    public event DirtyEventHandler DirtyChanged {
      add {
        if (EventDirtyChanged == null || !EventDirtyChanged.GetInvocationList().Contains(value))
          EventDirtyChanged += value;
      }
      remove {
        EventDirtyChanged -= value;
      }
    }

    [XmlIgnore]
    public bool IsDirty { get; private set; }

    /// <summary>
    /// Sets the flag and raises DirtyChanged on every call, even when the object is already dirty.
    /// </summary>
    public void SetDirty() {
      IsDirty |= true;
      if (EventDirtyChanged != null)
        EventDirtyChanged(this, IsDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
    }

    /// <summary>
    /// Resets the flag and raises DirtyChanged with NotDirty.
    /// </summary>
    public void ClearDirty() {
      IsDirty = false;
      if (EventDirtyChanged != null)
        EventDirtyChanged(this, IsDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
    }
    #endregion

    #region ISupportErrorQueries Implementation
    /// <summary>
    /// The obj argument is not used. For the Covariates type, each included categorical covariate
    /// with zero categories adds one message.
    /// </summary>
    public IEnumerable<ErrorQueryInfo> QueryErrors(object obj) {
      var qm = new ErrorQueryList();
      if (this.XmlType == AlphaMatrixType.Covariates) {
        for (int i = 0; i < _covariates.Count; i++) {
          if (_covariates[i].Include) {
            if (_covariates[i].Type == CovariateType.Categorical && _covariates[i].NumCategories == 0) {
              qm.Add("Error: A categorical covariate has zero categories.");
            }
          }
        }
      } else if (this.XmlType == AlphaMatrixType.CustomPrior) {
        if (_priorVariances != null) {
          // Each flag limits its error to a single message, however many entries break the rule.
          // Off-diagonal pairs are checked in both orders, and a null matrix produces no messages.
          bool bsym_warned = false, bdiag_warned = false;
          int n = _priorVariances.RowCount();
          for (int i = 0; i < n; i++) {
            for (int j = 0; j < n; j++) {
              if (i == j && !bdiag_warned && _priorVariances[i, j] <= 0.0) {
                bdiag_warned = true;
                qm.Add("Error: The prior alpha variances matrix contains a value less than or equal to zero in the diagonal.");
              } else if (i != j && !bsym_warned && _priorVariances[i, j] != _priorVariances[j, i]) {
                bsym_warned = true;
                qm.Add("Error: The prior alpha variances matrix must be symmetric.");
              }
            }
          }
        }
      }
      return qm;
    }
    #endregion
  }
}
