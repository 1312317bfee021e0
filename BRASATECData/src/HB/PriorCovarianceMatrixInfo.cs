/*
 * Holds a square prior covariance matrix whose size is VariableCount, with a jagged Matrix
 * property as its serialized form and an Enabled switch that starts false. Resizing or replacing
 * the matrix marks the object dirty and raises PriorCovarianceMatrixChanged. Writes through the
 * indexer, or into the array returned by GetPriorCovarianceMatrix, do neither.
 */
using System;
using System.Linq;

using BRASATEC.Application;

namespace BRASATEC.Data.HB {
  public class PriorCovarianceMatrixInfo : IPriorCovarianceMatrixInfo, ISupportDirtyEvents {		
    private double[,] _matrix;

    public double[][] Matrix {
      // With no matrix, VariableCount is 0, so the getter returns an empty array.
      get {
        var res = new double[this.VariableCount][];
        for (int i = 0; i < this.VariableCount; i++) {
          res[i] = new double[this.VariableCount];
          for (int j = 0; j < this.VariableCount; j++) {
            res[i][j] = _matrix[i, j];
          }
        }
        return res;
      }
      set {
        if (value == null) {
          _matrix = null;
          return;
        }
        // Setting VariableCount allocates a new zeroed matrix only when the size changes. With the
        // same size, the existing matrix is overwritten in place, without a dirty mark or change
        // event.
        this.VariableCount = value.RowCount();
        for (int i = 0; i < this.VariableCount; i++) {
          for (int j = 0; j < this.VariableCount; j++) {
            _matrix[i, j] = value[i][j];
          }
        }
      }
    }

    public bool Enabled { get; set; }

    public PriorCovarianceMatrixInfo() {
      this.Enabled = false;
    }

    #region IPriorCovarianceMatrixInfo Members

    [System.Xml.Serialization.XmlIgnore]
    public int VariableCount { 
      get { return _matrix == null ? 0 : _matrix.RowCount(); }
      set {
        // A new size discards all existing values; going from 3 to 4 variables, for example,
        // yields a 4×4 matrix of zeros.
        if (_matrix == null || _matrix.RowCount() != value) {
          _matrix = new double[value, value];
          SetDirty();
          var evhandler = EventChanged;
          if (evhandler != null)
            evhandler(this, EventArgs.Empty);
        }
      }
    }

    [System.Xml.Serialization.XmlIgnore]
    public double this[int r, int c] {
      get {
        return _matrix[r, c];
      }
      set {
        _matrix[r, c] = value;
      }
    }

    public double[,] GetPriorCovarianceMatrix() {
      return _matrix;
    }

    /// <summary>
    /// A matrix of a new size replaces the stored one outright; a matrix of the same size replaces
    /// it only when some entry differs. The return value is IsDirty, so it is also true when an
    /// earlier change has not yet been cleared.
    /// </summary>
    public bool SetPriorCovarianceMatrix(double[,] matrix) {
      if (matrix.RowCount() != matrix.ColumnCount())
        throw new ArgumentException("The matrix is not square.");
      if (_matrix == null || matrix.RowCount() != this.VariableCount) {
        _matrix = matrix;
        SetDirty();
        var evhandler = EventChanged;
        if (evhandler != null)
          evhandler(this, EventArgs.Empty);
      } else {
        for (int i = 0; i < matrix.RowCount(); i++) {
          for (int j = 0; j < matrix.ColumnCount(); j++) {
            if (matrix[i, j] != _matrix[i, j]) {
              _matrix = matrix;
              SetDirty();
              var evhandler = EventChanged;
              if (evhandler != null)
                evhandler(this, EventArgs.Empty);
              return IsDirty;
            }
          }
        }
      }
      return IsDirty;
    }

    private event EventHandler EventChanged;
    public event EventHandler PriorCovarianceMatrixChanged {
      add {
        // Skips a handler that is already subscribed, so it runs once per change.
        if (EventChanged == null || !EventChanged.GetInvocationList().Contains(value))
          EventChanged += value;
      }
      remove {
        EventChanged -= value;
      }
    }

    #endregion

    #region ISupportDirtyEvents Members
    private event DirtyEventHandler EventDirtyChanged;
    public event DirtyEventHandler DirtyChanged {
      add {
        if (EventDirtyChanged == null || !EventDirtyChanged.GetInvocationList().Contains(value))
          EventDirtyChanged += value;
      }
      remove {
        EventDirtyChanged -= value;
      }
    }

    [System.Xml.Serialization.XmlIgnore]
    public bool IsDirty { get; private set; }

    /// <summary>
    /// Raises DirtyChanged on every call, whether or not the object was already dirty.
    /// </summary>
    public void SetDirty() {
      IsDirty |= true;
      if (EventDirtyChanged != null)
        EventDirtyChanged(this, IsDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
    }

    public void ClearDirty() {
      IsDirty = false;
      if (EventDirtyChanged != null)
        EventDirtyChanged(this, IsDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
    }
    #endregion
	}
}
