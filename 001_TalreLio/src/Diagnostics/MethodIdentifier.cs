using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace TalreLio.Diagnostics
{
    public static class MethodIdentifier
    {
        /// <summary>
        /// Name of the method stackDepth frames up from this one (1 = the caller of GetName).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetName(int stackDepth, bool withClassName)
        {
            var method = new StackFrame(stackDepth, false).GetMethod();
            if (method == null)
                return string.Empty;
            return withClassName && method.DeclaringType != null ? method.DeclaringType.Name + "." + method.Name : method.Name;
        }
    }
}
