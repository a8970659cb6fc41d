// Stand-in for ole32, oleaut32 and comsupp: each thread's COM apartment, VARIANT initialisation and
// copy, and _com_issue_error.
internal partial class Module1
{
    [System.ThreadStatic]
    private static int ComInitCount;
    [System.ThreadStatic]
    private static uint ComApartmentMode;
    [System.ThreadStatic]
    private static bool ComApartmentSeen;

    /// <summary>
    /// S_OK (0) the first time on a thread, S_FALSE (1) again in the same mode, and
    /// RPC_E_CHANGED_MODE for the other mode (2, apartment-threaded, against 0, multithreaded). A
    /// thread that .NET put in the STA is apartment-threaded from the start, with the runtime's hold
    /// counted.
    /// </summary>
    internal static int CoInitializeEx(int pvReserved, uint dwCoInit)
    {
        if (!ComApartmentSeen)
        {
            ComApartmentSeen = true;
            if (System.Threading.Thread.CurrentThread.GetApartmentState() == System.Threading.ApartmentState.STA)
            {
                ComApartmentMode = 2u;
                ComInitCount = 1;
            }
        }
        uint mode = dwCoInit & 2u;
        if (ComInitCount != 0 && mode != ComApartmentMode)
        {
            return unchecked((int)0x80010106u);
        }
        ComApartmentMode = mode;
        ComInitCount++;
        return ComInitCount == 1 ? 0 : 1;
    }

    internal static void CoUninitialize()
    {
        if (ComInitCount > 0)
        {
            ComInitCount--;
        }
    }

    internal static unsafe void VariantInit(tagVARIANT* pvarg)
    {
        *(ushort*)pvarg = 0;
    }

    /// <summary>
    /// Copies the 16 bytes; a BSTR (type 8) gets a string of its own.
    /// </summary>
    internal static unsafe int VariantCopy(tagVARIANT* pvargDest, tagVARIANT* pvargSrc)
    {
        if (*(ushort*)pvargDest == 8)
        {
            System.Runtime.InteropServices.Marshal.FreeBSTR(*(nint*)((nint)pvargDest + 8));
        }
        memcpy(pvargDest, pvargSrc, 16u);
        if (*(ushort*)pvargSrc == 8)
        {
            *(nint*)((nint)pvargDest + 8) = System.Runtime.InteropServices.Marshal.StringToBSTR(System.Runtime.InteropServices.Marshal.PtrToStringBSTR(*(nint*)((nint)pvargSrc + 8)));
        }
        return 0;
    }

    internal static void _com_issue_error(int hr)
    {
        throw new System.Runtime.InteropServices.COMException("COM call failed.", hr);
    }
}
