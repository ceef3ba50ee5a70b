/*
 * Immutable name/value pair for one merge field; the name must be non-empty and a null value is
 * stored as an empty string.
 */
using System;

namespace Valrozo.ReqMan.Reporting
{
    public class SimpleMergeField
    {
        public SimpleMergeField(string fieldName, string value)
        {
            System.Diagnostics.Contracts.Contract.Requires<ArgumentException>(!string.IsNullOrEmpty(fieldName), "fieldName is null or empty.");

            FieldName = fieldName;
            Value = value ?? string.Empty;
        }

        public string FieldName { get; private set; }

        public string Value { get; private set; }
    }
}
