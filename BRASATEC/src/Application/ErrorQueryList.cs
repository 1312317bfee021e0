using System.Collections.Generic;

namespace BRASATEC.Application
{
    /// <summary>
    /// Collects the conditions found by an error query; a message added without a type is an error.
    /// </summary>
    public class ErrorQueryList : List<ErrorQueryInfo>
    {
        public void Add(string format, params object[] args)
        {
            Add(ErrorQueryType.Error, format, args);
        }

        public void Add(ErrorQueryType type, string format, params object[] args)
        {
            Add(new ErrorQueryInfo(type, args.Length == 0 ? format : string.Format(format, args)));
        }
    }
}
