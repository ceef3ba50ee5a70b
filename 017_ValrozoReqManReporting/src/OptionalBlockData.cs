/*
 * Persisted selection state of one optional report block, matched by BlockId.
 */
using System.Diagnostics.CodeAnalysis;

namespace Valrozo.ReqMan.Reporting
{
    public class OptionalBlockData
    {
        public string BlockId { get; set; }
        public bool Selected { get; set; }
    }
}
