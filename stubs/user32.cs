// Stand-in for user32 and gdi32. Message boxes and the clipboard hand on to Windows Forms. Cursors,
// window classes, messages and font resources get a plain stand-in of the window system: handle
// tables that record what was loaded, set, sent and destroyed.
internal partial class Module1
{
    internal static readonly System.Collections.Generic.Dictionary<int, int> LoadedImages = new System.Collections.Generic.Dictionary<int, int>();
    internal static readonly System.Collections.Generic.Dictionary<long, int> ClassLongs = new System.Collections.Generic.Dictionary<long, int>();
    internal static readonly System.Collections.Generic.List<int> DestroyedHandles = new System.Collections.Generic.List<int>();
    internal static readonly System.Collections.Generic.List<uint> SentMessages = new System.Collections.Generic.List<uint>();
    internal static int CurrentCursor;
    private static bool ClipboardOpen;
    private static int NextImageHandle = 0x10000;

    /// <summary>
    /// The low four bits of uType pick the buttons and the next four the icon; Windows Forms
    /// numbers both, and its results, as Win32 does (OK 1, Cancel 2, Yes 6, No 7). A null caption
    /// gives the default "Error".
    /// </summary>
    internal static unsafe int MessageBoxA(WindowHandle* hWnd, sbyte* lpText, sbyte* lpCaption, uint uType)
    {
        string caption = lpCaption == null ? "Error" : new string(lpCaption);
        return (int)System.Windows.Forms.MessageBox.Show(new string(lpText), caption, (System.Windows.Forms.MessageBoxButtons)(uType & 15u), (System.Windows.Forms.MessageBoxIcon)(uType & 240u));
    }

    internal static int OpenClipboard(int hWndNewOwner)
    {
        ClipboardOpen = true;
        return 1;
    }

    /// <summary>
    /// As on Windows, the clipboard is emptied and set only while it is open.
    /// </summary>
    internal static int EmptyClipboard()
    {
        if (!ClipboardOpen)
        {
            return 0;
        }
        System.Windows.Forms.Clipboard.Clear();
        return 1;
    }

    /// <summary>
    /// CF_TEXT (1) is read from the global block, which the clipboard then owns and frees.
    /// </summary>
    internal static unsafe void* SetClipboardData(uint uFormat, void* hMem)
    {
        if (uFormat != 1u || !ClipboardOpen)
        {
            return null;
        }
        System.Windows.Forms.Clipboard.SetText(new string((sbyte*)hMem));
        delete(hMem);
        return hMem;
    }

    internal static int CloseClipboard()
    {
        if (!ClipboardOpen)
        {
            return 0;
        }
        ClipboardOpen = false;
        return 1;
    }

    internal static unsafe int SendMessageA(WindowHandle* hWnd, uint Msg, uint wParam, int lParam)
    {
        SentMessages.Add(Msg);
        return 0;
    }

    /// <summary>
    /// Records the resource id under a new handle. A module instance of null holds no resources,
    /// so that load fails with 0.
    /// </summary>
    internal static unsafe void* LoadImageA(void* hInst, ushort name, uint type, int cx, int cy, uint fuLoad)
    {
        if (hInst == null)
        {
            return null;
        }
        int handle = NextImageHandle++;
        LoadedImages[handle] = name;
        return (void*)handle;
    }

    internal static uint SetClassLongA(int hWnd, int nIndex, int dwNewLong)
    {
        long key = ((long)hWnd << 32) | (uint)nIndex;
        ClassLongs.TryGetValue(key, out int previous);
        ClassLongs[key] = dwNewLong;
        return (uint)previous;
    }

    internal static int SetCursor(int hCursor)
    {
        int previous = CurrentCursor;
        CurrentCursor = hCursor;
        return previous;
    }

    internal static int DestroyCursor(int hCursor)
    {
        if (!LoadedImages.Remove(hCursor))
        {
            return 0;
        }
        DestroyedHandles.Add(hCursor);
        return 1;
    }

    internal static int RemoveFontMemResourceEx(int fontHandle)
    {
        if (fontHandle == 0)
        {
            return 0;
        }
        DestroyedHandles.Add(fontHandle);
        return 1;
    }
}
