/*
 * Declares a sized native type, a nested enum and a class with no members.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace b
{
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    [NativeCppClass]
    internal struct LanguageSupport
    { }

    internal struct Progress
    {
        internal enum State
        {
            /// <summary>
            /// Being first and given no value, Uninitialized is 0, the default of any State.
            /// </summary>
            Uninitialized
        }
    }

    internal class ThisModule
    { }
}
