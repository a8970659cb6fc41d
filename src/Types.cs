/*
 * Declares global-namespace native types, each a fieldless struct whose StructLayout size is all
 * that managed code knows of it, plus an enum for startup state.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct MTRand_int32
{ }

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct MTRand
{ }

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct g
{ }

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct HINSTANCE__
{ }

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct IWbemLocator
{ }

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct IWbemServices
{ }

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct IWbemClassObject
{ }

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct IEnumWbemClassObject
{ }

/// <summary>
/// The 16 declared bytes match the count VariantCopy copies: VariantInit writes the type as a
/// ushort at offset 0, and when that type is 8, VariantCopy treats the pointer at offset 8 as a
/// BSTR.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
internal struct tagVARIANT
{ }

[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
internal struct _variant_t
{ }

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct _bstr_t
{
    /// <summary>
    /// Data_t is nested for scope only, so its 12 bytes lie outside _bstr_t's 4.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 12)]
    [NativeCppClass]
    internal struct Data_t
    { }
}

[StructLayout(LayoutKind.Sequential, Size = 12)]
[NativeCppClass]
internal struct _SECURITY_ATTRIBUTES
{ }

/// <summary>
/// With no explicit values the members number 0, 1 and 2 in order, so a zeroed field reads as
/// __uninitialized.
/// </summary>
internal enum __enative_startup_state
{
    __uninitialized,
    __initializing,
    __initialized
}
