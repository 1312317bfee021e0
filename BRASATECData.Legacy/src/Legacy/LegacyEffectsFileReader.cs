/*
 * Reads an effects file. Its first line names which attributes are estimated and how each is
 * coded, and each following non-blank line names one two-way interaction. Read sizes the coding
 * array from the largest attribute number on the first line and marks every attribute not listed
 * as Excluded. A token of 0 sets EstimateNone instead of a coding. Attribute numbers in the file
 * count from one and are stored counting from zero.
 */
using BRASATEC.Data.Conjoint;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace BRASATEC.Data.Legacy
{
    public class LegacyEffectsFileReader
    {
        #region Properties
        public AttributeCodingMethod[] Codings { get; private set; }
        public AttributeInteraction[] Interactions { get; private set; } 
        #endregion

        public bool EstimateNone { get; private set; }
        
        #region Methods
        public static LegacyEffectsFileReader Read(string strFile)
        {
            if (!File.Exists(strFile))
            {
                throw new Exception("The effects file does not exist.");
            }

            string[] astrLines = File.ReadAllLines(strFile);

            if (astrLines == null || astrLines.Length == 0)
            {
                throw new Exception("The effects file is empty.");
            }

            // First line is the attribute coding
            string[] astrTokens = astrLines[0].Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);

            // Find how large the model is
            int iMaxAttribute = 0;
            // The model size is the highest number once the markers are stripped, so gaps are
            // allowed: "1 4" gives four attributes, with 2 and 3 excluded.
            for (int iAttribute = 0; iAttribute < astrTokens.Length; iAttribute++)
            {
                iMaxAttribute = Math.Max(iMaxAttribute, Convert.ToInt32(astrTokens[iAttribute].Replace("-", "").Replace("#", "")));
            }

            // Allocate arrays
            LegacyEffectsFileReader effects = new LegacyEffectsFileReader { Codings = new AttributeCodingMethod[iMaxAttribute], EstimateNone = false };
            for (int iAttribute = 0; iAttribute < iMaxAttribute; iAttribute++)
            {
                effects.Codings[iAttribute] = AttributeCodingMethod.Excluded;
            }

            // Example: "1 -2 #4 0" gives the codings PartWorth, Linear, Excluded, Polynomial and
            // sets EstimateNone.
            for(int iToken = 0; iToken < astrTokens.Length; iToken++)
            {
                string strToken = astrTokens[iToken];
                int iAttribute = Convert.ToInt32(strToken.Replace("-", "").Replace("#", "")) - 1;

                // A "-" marks linear coding and a "#" marks polynomial coding. Both are removed
                // before the number is read.
                if (strToken.Contains("-"))
                {
                    effects.Codings[iAttribute] = AttributeCodingMethod.Linear;
                }
                else if (strToken.Contains("#"))
                {
                    effects.Codings[iAttribute] = AttributeCodingMethod.Polynomial;
                }
                else if(iAttribute >= 0)
                {
                    effects.Codings[iAttribute] = AttributeCodingMethod.PartWorth;
                }
                else if(iAttribute == -1)
                {
                    effects.EstimateNone = true;
                }
            }

            List<AttributeInteraction> interactions = new List<AttributeInteraction>();
            for (int iLine = 1; iLine < astrLines.Length; iLine++)
            {
                if (!String.IsNullOrEmpty(astrLines[iLine].Trim()))
                {
                    astrTokens = astrLines[iLine].Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                    // Each interaction line must hold exactly two attribute numbers. For example,
                    // "2 3" becomes the zero-based pair 1, 2.
                    if(astrTokens.Length != 2)
                    {
                        throw new Exception("The effects file has an invalid interaction specified.");
                    }
                    int iAttribute1 = Convert.ToInt32(astrTokens[0]) - 1;
                    int iAttribute2 = Convert.ToInt32(astrTokens[1]) - 1;
                    interactions.Add(new AttributeInteraction(iAttribute1, iAttribute2));
                }
            }

            effects.Interactions = interactions.ToArray();

            return effects;
        }
        #endregion
    }
}
