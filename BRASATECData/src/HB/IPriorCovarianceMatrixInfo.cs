/*
 * Declares access to a square prior covariance matrix sized by VariableCount, with an event raised
 * when the matrix changes.
 */
using System;

namespace BRASATEC.Data.HB {
  public interface IPriorCovarianceMatrixInfo {
    int VariableCount { get; set; }

    double[,] GetPriorCovarianceMatrix();
    bool SetPriorCovarianceMatrix(double[,] matrix);

    event EventHandler PriorCovarianceMatrixChanged;
  }
}
