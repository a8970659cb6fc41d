// Stand-in for the attribute of .NET 5 that net48 lacks: the compiler reads it by name to make the
// module's start, as the C++ module's constructor was.
namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}
