/*
 * Builds prior covariance matrices for hierarchical Bayes estimation, one static method per coding
 * scheme, each returning a new square matrix scaled by the given prior variance. In the
 * model-based builders, rows follow the order in which coded parameters are counted: attributes
 * first, then interaction blocks, then the None term when requested. Effects gives each part-worth
 * attribute a block shaped by effects coding and splits the variance across interaction terms. The
 * Dummy builders and MaxDiff use blocks with twice the variance on the diagonal and the variance
 * itself off it.
 */
using BRASATEC.Data.Conjoint;
using BRASATEC.Data;
using System.Linq;

namespace BRASATEC.Analysis.HB
{
  public static class PriorCovarianceMatrix
  {
    public static double[][] Effects(double priorvariance, IAttributeModel modelinfo, bool includenone)
    {
      double[][] aadCov = CollectionExtensions.AllocateMatrix<double>(modelinfo.GetCodedParameterCount(VariableCodingMethod.Effects, false, includenone));

      int i = 0;
      for (int j = 0; j < modelinfo.AttributeCount; j++)
      {
        switch (modelinfo.GetAttributeCodingMethod(j))
        {
          case AttributeCodingMethod.PartWorth:  // diagonal of all (p-1) terms with off diagonal of -1/p.
            {
              // With p levels the attribute has p-1 parameters. For example, p=3 and variance 2
              // give 4/3 on the diagonal and -2/3 off it. Only the upper triangle is looped, and
              // each off-diagonal value is mirrored to keep the matrix symmetric.
              int levelcount = modelinfo.GetAttributeLevelCount(j);
              for (int k = 0; k < levelcount - 1; k++)
                for (int l = k; l < levelcount - 1; l++)
                {
                  if (k == l)
                    aadCov[i + k][i + l] = (levelcount - 1) * priorvariance / levelcount;
                  else
                  {
                    aadCov[i + k][i + l] = -1.0 * priorvariance / levelcount;
                    aadCov[i + l][i + k] = aadCov[i + k][i + l];
                  }
                }

              i += levelcount - 1;
              break;
            }
          // Single-parameter codings take the prior variance on the diagonal with no covariance.
          case AttributeCodingMethod.Linear:
          case AttributeCodingMethod.LogLinear:
          case AttributeCodingMethod.Covariate:
            aadCov[i][i] = priorvariance;
            i += 1;
            break;
          // Each of the levelcount-1 dummy parameters gets an independent diagonal entry; any
          // coding method without a case in this switch adds no rows.
          case AttributeCodingMethod.CategoricalDummy:
            for (int k = 0; k < modelinfo.GetAttributeLevelCount(j) - 1; k++)
            {
              aadCov[i][i] = priorvariance;
              i++;
            }
            break;
        }
      }

      // add interactions
      for (int j = 0; j < modelinfo.AttributeCount - 1; j++)
        for (int k = j + 1; k < modelinfo.AttributeCount; k++)
          if (modelinfo.DoesInteractionExist(j, k))
          {
            // The interaction block size is the product of both attributes' effects-coded
            // parameter counts, laid out row-major with the second attribute's index varying
            // fastest.
            int rows = modelinfo.GetCodedParameterCount(j, VariableCodingMethod.Effects, false);
            int columns = modelinfo.GetCodedParameterCount(k, VariableCodingMethod.Effects, false);
            int termcount = rows * columns;
            if (termcount == 0) continue; // an interaction with an excluded attribute has no parameters
            // Entries are scaled by the variance divided by the term count, so the diagonal
            // (L1-1)(L2-1)·sub equals priorvariance. For example, rows 2 and columns 1 give sub =
            // v/2, a diagonal of v, and -(L2-1)·sub = -v/2 between the two terms.
            int levelcount1 = System.Math.Max(2, rows + 1);
            int levelcount2 = System.Math.Max(2, columns + 1);
            double subpriorvariance = priorvariance / termcount;

            for (int l = 0; l < levelcount1 - 1; l++)
              for (int m = 0; m < levelcount2 - 1; m++)
              {
                int varidx1 = i + (levelcount2 - 1) * l + m;
                for (int n = 0; n < levelcount1 - 1; n++)
                  for (int o = 0; o < levelcount2 - 1; o++)
                  {
                    int varidx2 = i + (levelcount2 - 1) * n + o;
                    if (varidx1 == varidx2)
                      aadCov[varidx1][varidx2] = (levelcount1 - 1) * (levelcount2 - 1) * subpriorvariance;
                    else
                    {
                      // Terms differing in both indices get +sub; sharing the first attribute's
                      // index gives -(L1-1)·sub, and sharing the second's gives -(L2-1)·sub.
                      if (l != n && m != o)
                        aadCov[varidx1][varidx2] = subpriorvariance;
                      else if (m != o)
                        aadCov[varidx1][varidx2] = -(levelcount1 - 1) * subpriorvariance;
                      else if (l != n)
                        aadCov[varidx1][varidx2] = -(levelcount2 - 1) * subpriorvariance;

                      aadCov[varidx2][varidx1] = aadCov[varidx1][varidx2];
                    }
                  }
              }

            i += (levelcount1 - 1) * (levelcount2 - 1);
          }

      // add none option
      if (includenone)
      {
        // The None parameter takes the row after all attributes and interactions, with its own
        // variance and no covariance.
        aadCov[i][i] = priorvariance;
      }

      return aadCov;
    }

    /// <summary>
    /// The matrix is diagonal-only when interactions exist. Otherwise each part-worth attribute's
    /// levelcount-1 dummies get a block with 2v on the diagonal and v off it, so 3 levels give
    /// [[2v, v], [v, 2v]]. Other codings only advance the index and keep their plain v diagonal.
    /// </summary>
    public static double[][] Dummy(double priorvariance, IAttributeModel modelinfo, bool includenone)
    {
      int codedCount = modelinfo.GetCodedParameterCount(VariableCodingMethod.DummyTail, false, includenone);
      double[][] aadCov = CollectionExtensions.AllocateMatrix<double>(codedCount);
      for (int i = 0; i < codedCount; i++) aadCov[i][i] = priorvariance;	// diagonal entries

      // add offdiagonal entries if there are no interactions
      if (modelinfo.InteractionCount == 0)
      {
        int j = 0;
        for (int i = 0; i < modelinfo.AttributeCount; i++)
        {
          switch (modelinfo.GetAttributeCodingMethod(i))
          {
            case AttributeCodingMethod.PartWorth:
              {
                int levelcount = modelinfo.GetAttributeLevelCount(i);
                for (int k = 0; k < levelcount - 1; k++)
                  for (int l = k; l < levelcount - 1; l++)
                  {
                    if (k == l)
                      aadCov[j + k][j + l] = priorvariance * 2;
                    else
                    {
                      aadCov[j + k][j + l] = priorvariance;
                      aadCov[j + l][j + k] = aadCov[j + k][j + l];
                    }
                  }
                j += levelcount - 1;
                break;
              }
            case AttributeCodingMethod.Linear:
            case AttributeCodingMethod.LogLinear:
            case AttributeCodingMethod.Covariate:
              j++;
              break;
            case AttributeCodingMethod.CategoricalDummy:
              j += modelinfo.GetAttributeLevelCount(i) - 1;
              break;
          }
        }
      }

      return aadCov;
    }

    /// <summary>
    /// Each group size above one gets a full block of that size with 2v on the diagonal and v off
    /// it; a group of one gets a single entry v. The matrix side is the sum of the sizes.
    /// </summary>
    public static double[][] Dummy(double priorvariance, int[] variablegroupsizes)
    {
      double[][] aadCov = CollectionExtensions.AllocateMatrix<double>(variablegroupsizes.Sum());

      int j = 0;
      for (int i = 0; i < variablegroupsizes.Length; i++)
      {
        if (variablegroupsizes[i] > 1)	// denotes effects coded attribute with that many levels
        {
          for (int k = 0; k < variablegroupsizes[i]; k++)
            for (int l = k; l < variablegroupsizes[i]; l++)
            {
              if (k == l)
                aadCov[j + k][j + l] = priorvariance * 2.0;
              else
              {
                aadCov[j + k][j + l] = priorvariance;
                aadCov[j + l][j + k] = aadCov[j + k][j + l];
              }
            }
          j += variablegroupsizes[i];
        }
        else
        {
          aadCov[j][j] = priorvariance;
          j++;
        }
      }

      return aadCov;
    }

    /// <summary>
    /// Initialize is passed priorvariance before the diagonal is doubled; if it fills every cell,
    /// varcount 3 and v = 1 give 2 on the diagonal and 1 everywhere else.
    /// </summary>
    public static double[][] MaxDiff(double priorvariance, int varcount)
    {
      double[][] aadCov = CollectionExtensions.AllocateMatrix<double>(varcount);

      aadCov.Initialize(priorvariance);
      for (int i = 0; i < varcount; i++)
        aadCov[i][i] *= 2.0;

      return aadCov;
    }
  }
}
