/*
 * Contract for a set of files, each flagged as included or not. The flags can be read or set for
 * one file, or replaced all at once from a dictionary keyed by file name.
 */
using System;
using System.Collections.Generic;

namespace BRASATEC.Application
{
    public interface IOptionalFiles
    {
        IEnumerable<String> Files
        {
            get;
        }

        IDictionary<String, Boolean> FileOptions
        {
            get;
        }

        Boolean GetFileOption(String strFile);
        void SetFileOption(String strFile, Boolean bInclude);
        void SetFileOptions(IDictionary<String, Boolean> options);
    }
}
