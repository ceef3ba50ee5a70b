// Stand-in for the Code Contracts binary rewriter: a source-level
// System.Diagnostics.Contracts.Contract with the members the code calls, doing the checks
// at run time. Linked into each project that calls Contract.
namespace System.Diagnostics.Contracts
{
    /// <summary>
    /// Each precondition is checked at run time and throws at once. Requires without an exception
    /// type throws ArgumentException, unlike Code Contracts under its rewriter, which throws its
    /// own contract exception.
    /// </summary>
    internal static class Contract
    {
        public static void Requires(bool condition)
        {
            Requires(condition, null);
        }

        public static void Requires(bool condition, string userMessage)
        {
            if (!condition)
            {
                throw new ArgumentException(FailureMessage(userMessage));
            }
        }

        public static void Requires<TException>(bool condition) where TException : Exception
        {
            Requires<TException>(condition, null);
        }

        public static void Requires<TException>(bool condition, string userMessage) where TException : Exception
        {
            if (condition)
            {
                return;
            }

            string message = FailureMessage(userMessage);
            if (typeof(ArgumentNullException).IsAssignableFrom(typeof(TException))
                || typeof(ArgumentOutOfRangeException).IsAssignableFrom(typeof(TException)))
            {
                throw (TException)typeof(TException)
                    .GetConstructor(new[] { typeof(string), typeof(string) })
                    .Invoke(new object[] { null, message });
            }

            throw (TException)Activator.CreateInstance(typeof(TException), message);
        }

        public static void EndContractBlock()
        {
        }

        private static string FailureMessage(string userMessage)
        {
            return userMessage == null ? "Precondition failed." : "Precondition failed: " + userMessage;
        }
    }
}
