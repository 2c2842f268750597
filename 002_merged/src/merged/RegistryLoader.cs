/*
 * Holds a name and two integers that may be left unset (null, or -1) and later filled in from a
 * FunctionScope.
 */
#nullable enable

namespace merged
{
    public sealed class RegistryLoader
    {
        public string? variableHandle;
        public int eec;
        public int uriList;
        public RegistryLoader(string? a = null, int b = -1, int d = -1)
        {
            variableHandle = a;
            eec = b;
            uriList = d;
        }
        /// <summary>
        /// Only the fields still at their unset marker are filled, so values given to the
        /// constructor take precedence over those from scope.
        /// </summary>
        internal void FormatMenuItem(FunctionScope scope)
        {
            if (variableHandle == null)
            {
                variableHandle = scope.edj;
            }
            if (eec == -1)
            {
                eec = scope.edn;
            }
            if (uriList == -1)
            {
                uriList = scope.edo;
            }
        }
    }
}
