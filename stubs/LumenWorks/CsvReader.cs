// Stand-in for the LumenWorks fast CSV reader (LumenWorks.Framework.IO.Csv.CsvReader), which is not served here.
// Only the members this project calls; the parsing is handed on to CsvHelper's CsvParser.
using System;
using System.Globalization;
using System.IO;
using CsvHelper;
using CsvHelper.Configuration;

namespace LumenWorks.Framework.IO.Csv
{
    public class CsvReader : IDisposable
    {
        private readonly CsvParser _parser;
        private readonly string[] _headers = new string[0];
        private string[] _pending;
        private string[] _current;

        public CsvReader(TextReader reader, bool hasHeaders, char delimiter)
        {
            var config = new CsvConfiguration(CultureInfo.InvariantCulture)
            {
                Delimiter = delimiter.ToString(),
                TrimOptions = TrimOptions.Trim,
                BadDataFound = null,
            };
            _parser = new CsvParser(reader, config);
            if (_parser.Read())
            {
                if (hasHeaders)
                    _headers = _parser.Record;
                else
                    _pending = _parser.Record;
            }
            FieldCount = hasHeaders ? _headers.Length : _pending?.Length ?? 0;
        }

        /// <summary>The number of fields of a record, read from the first line.</summary>
        public int FieldCount { get; }

        public string this[int field]
        {
            get
            {
                if (_current == null)
                    throw new InvalidOperationException("No record has been read.");
                // A field past the end of a short record reads as null here; the LumenWorks reader
                // by default raises a missing-field error instead.
                return field < _current.Length ? _current[field] : null;
            }
        }

        public string[] GetFieldHeaders()
        {
            return _headers;
        }

        public bool ReadNextRecord()
        {
            if (_pending != null)
            {
                _current = _pending;
                _pending = null;
                return true;
            }
            _current = _parser.Read() ? _parser.Record : null;
            return _current != null;
        }

        public void Dispose()
        {
            _parser.Dispose();
        }
    }
}
