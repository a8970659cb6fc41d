/*
 * Drives the message boxes, clipboard, colour cursor and COM helpers on threads of a chosen
 * apartment, because the window and clipboard calls run on STA threads and the COM guard checks
 * depend on the thread's mode. OnThread hands any exception back to the test's own thread. Answer
 * presses a button on the box that a call opens by polling the open forms from a timer. Cursor and
 * window calls record their effects in Module1's dictionaries and lists, which the tests read
 * back, and variants and BSTRs are checked by writing raw bytes into 16-byte buffers.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;

public unsafe class DialogsTests
{
    /// <summary>
    /// Runs the action on a fresh thread in the given apartment. An exception is captured and
    /// rethrown wrapped here, because one left on the worker thread would not fail the test, and
    /// the 60-second join keeps a hung dialog from blocking forever.
    /// </summary>
    private static void OnThread(ApartmentState apartment, Action action)
    {
        Exception failure = null;
        var thread = new Thread(() =>
        {
            try
            {
                action();
            }
            catch (Exception exception)
            {
                failure = exception;
            }
        });
        thread.SetApartmentState(apartment);
        thread.Start();
        Assert.True(thread.Join(60000));
        if (failure != null)
        {
            throw new Exception("On the test's thread", failure);
        }
    }

    private static string Field(Form form, string name)
    {
        // Reads a private instance field of the box's form by reflection and returns its text; a
        // missing field or a null value makes this throw.
        return form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form).ToString();
    }

    /// <summary>
    /// Plays the person at the screen: reads the box that opens (caption, text, buttons, icon) and
    /// presses the named button.
    /// </summary>
    private static string[] Answer(string button, Func<bool> show, out bool result)
    {
        // seen keeps the details of the last form inspected; it stays null if no form opened
        // before show returned.
        string[] seen = null;
        bool shown = false;
        OnThread(ApartmentState.STA, () =>
        {
            // A Windows Forms timer ticks through the message loop that the modal box runs on this
            // same thread, so the handler gets to act while show is still blocked.
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (sender, arguments) =>
            {
                // The open forms are copied first because clicking a button closes the form and
                // changes the collection being walked.
                foreach (Form form in new ArrayList(Application.OpenForms))
                {
                    seen = new[] { form.Text, Field(form, "msgbox_text"), Field(form, "msgbox_buttons"), Field(form, "alert_type") };
                    foreach (Control control in new ArrayList(form.Controls))
                    {
                        // The ampersand that marks a mnemonic is removed so that a label such as
                        // "&Yes" matches "Yes".
                        if (control is Button pressed && pressed.Text.Replace("&", "") == button)
                        {
                            // The timer stops before the click so that no further tick can touch a
                            // closing form.
                            timer.Stop();
                            pressed.PerformClick();
                        }
                    }
                }
            };
            timer.Start();
            shown = show();
            timer.Dispose();
        });
        result = shown;
        return seen;
    }

    [Fact]
    public void MessageBoxesShowTheirFlagsAndAnswer()
    {
        std.NativeString* message = Native.String("Replace the licence?");
        std.NativeString* title = Native.String("Licence");
        std.NativeString* none = Native.String("");
        // An empty title gives the caption "Error"; the info box has only an OK button and the
        // information icon.
        Assert.Equal(new[] { "Error", "Replace the licence?", "OK", "Information" }, Answer("OK", () => { Module1.ShowInfoMessage(message, none, null, true); return true; }, out _));
        Assert.Equal(new[] { "Licence", "Replace the licence?", "OK", "Warning" }, Answer("OK", () => { Module1.ShowWarningMessage(message, title, null, false); return true; }, out _));
        Assert.Equal(new[] { "Licence", "Replace the licence?", "OKCancel", "Question" }, Answer("OK", () => Module1.ConfirmOkCancel(message, title, null), out bool ok));
        Assert.True(ok);
        Assert.Equal(new[] { "Licence", "Replace the licence?", "YesNo", "Question" }, Answer("Yes", () => Module1.AskYesNo(message, title, null), out bool yes));
        Assert.True(yes);
        Native.Free(message);
        Native.Free(title);
        Native.Free(none);
    }

    [Fact]
    public void OnlyOkAndYesGiveTrue()
    {
        std.NativeString* message = Native.String("Go on?");
        // Cancel and No both make the calls return false.
        Answer("Cancel", () => Module1.ConfirmOkCancel(message, message, null), out bool ok);
        Answer("No", () => Module1.AskYesNo(message, message, null), out bool yes);
        Assert.False(ok);
        Assert.False(yes);
        Native.Free(message);
    }

    [Fact]
    public void CopiesTextToTheClipboard()
    {
        std.NativeString* key = Native.String("ABCD-1234");
        std.NativeString* empty = Native.String("");
        OnThread(ApartmentState.STA, () =>
        {
            Module1.CopyTextToClipboard(key);
            Assert.Equal("ABCD-1234", Clipboard.GetText());
            // An empty string leaves the clipboard as it was, so the earlier key is still read
            // back.
            Module1.CopyTextToClipboard(empty);
            Assert.Equal("ABCD-1234", Clipboard.GetText());
        });
        Native.Free(key);
        Native.Free(empty);
    }

    [Fact]
    public void ColourCursorIsLoadedAppliedAndDestroyed()
    {
        int* resources = stackalloc int[1];
        *resources = 0x400000;
        // The 16-byte cursor holds the resources pointer at offset 0, the resource id as a short
        // at 4, the loaded handle at 8 and the window at 12.
        var cursor = (platform.color_cursor*)Module1.@new(16u);
        var window = (platform.WindowHandle*)0x1234;
        Module1.LoadColorCursor(cursor, (platform.resources*)resources, 101, window);
        int handle = *(int*)((byte*)cursor + 8);
        Assert.Equal((IntPtr)resources, *(IntPtr*)cursor);
        Assert.Equal(101, *(short*)((byte*)cursor + 4));
        Assert.Equal((IntPtr)window, *(IntPtr*)((byte*)cursor + 12));
        Assert.Equal(101, Module1.LoadedImages[handle]);
        Module1.ApplyCursorToWindow(cursor);
        // Class longs are recorded under a key with the window in the high 32 bits and the index
        // -12, as an unsigned value, in the low 32.
        Assert.Equal(handle, Module1.ClassLongs[(0x1234L << 32) | unchecked((uint)-12)]);
        Assert.Equal(handle, Module1.CurrentCursor);
        Module1.DisposeCursor(cursor);
        Assert.False(Module1.LoadedImages.ContainsKey(handle));
        Assert.Contains(handle, Module1.DestroyedHandles);

        *resources = 0;
        // With the first int of the resources block at zero, loading yields handle 0, and
        // disposing such a cursor destroys nothing.
        Module1.LoadColorCursor(cursor, (platform.resources*)resources, 101, window);
        Assert.Equal(0, *(int*)((byte*)cursor + 8));
        int destroyed = Module1.DestroyedHandles.Count;
        Module1.DisposeCursor(cursor);
        Assert.Equal(destroyed, Module1.DestroyedHandles.Count);
        Module1.delete(cursor);
    }

    [Fact]
    public void ComGuardUndoesOnlyItsOwnInitialisation()
    {
        OnThread(ApartmentState.MTA, () =>
        {
            sbyte first, second;
            // On an MTA thread each guard succeeds in initialising COM and sets its flag to 1, so
            // each must be undone.
            Module1.InitComGuard((platform.com_init*)&first);
            Module1.InitComGuard((platform.com_init*)&second);
            Assert.Equal(new sbyte[] { 1, 1 }, new[] { first, second });
            Module1.UninitComGuard((platform.com_init*)&second);
            Module1.UninitComGuard((platform.com_init*)&first);
            // Both counted, so the thread is free for the other mode.
            Assert.Equal(0, Module1.CoInitializeEx(0, 2u));
        });
        // .NET has put this thread in the STA before any of its code runs.
        OnThread(ApartmentState.STA, () =>
        {
            sbyte guard;
            // The runtime has already entered the STA, so the guard's call fails and the flag
            // stays 0. Uninitialising then leaves the runtime's initialisation in place, as the
            // failing multithreaded request below shows.
            Module1.InitComGuard((platform.com_init*)&guard);
            Assert.Equal(0, guard);
            Module1.UninitComGuard((platform.com_init*)&guard);
            Assert.Equal(unchecked((int)0x80010106u), Module1.CoInitializeEx(0, 0u));
        });
    }

    [Fact]
    public void VariantsAndBstrsAreCopied()
    {
        byte* source = stackalloc byte[16];
        byte* target = stackalloc byte[16];
        *(ushort*)source = 3;
        *(int*)(source + 8) = 42;
        // Type 3 (VT_I4) holds its integer at offset 8 and is copied as it stands.
        Module1.AssignVariant((_variant_t*)target, (_variant_t*)source);
        Assert.Equal(3, *(ushort*)target);
        Assert.Equal(42, *(int*)(target + 8));
        *(ushort*)source = 8;
        *(IntPtr*)(source + 8) = Marshal.StringToBSTR("serial");
        // For type 8 (VT_BSTR) the copy gets its own string at a new address, so source and target
        // are each freed.
        Module1.AssignVariant((_variant_t*)target, (_variant_t*)source);
        Assert.NotEqual(*(IntPtr*)(source + 8), *(IntPtr*)(target + 8));
        Assert.Equal("serial", Marshal.PtrToStringBSTR(*(IntPtr*)(target + 8)));
        Marshal.FreeBSTR(*(IntPtr*)(source + 8));
        Marshal.FreeBSTR(*(IntPtr*)(target + 8));

        int* data = stackalloc int[3];
        data[2] = 1;
        // The BSTR wrapper holds a pointer to a block whose third int is a reference count;
        // assigning shares the pointer and raises the count from 1 to 2.
        int sourceBstr = (int)data, targetBstr = 0;
        Module1.AssignBstr((_bstr_t*)&targetBstr, (_bstr_t*)&sourceBstr);
        Assert.Equal(sourceBstr, targetBstr);
        Assert.Equal(2, data[2]);
    }

    [Fact]
    public void OnlyNegativeResultsThrow()
    {
        Module1.ThrowIfFailed(0);
        // Zero passes, and a negative result throws a COMException carrying that code.
        Assert.Equal(unchecked((int)0x80004005u), Assert.Throws<COMException>(() => Module1.ThrowIfFailed(unchecked((int)0x80004005u))).ErrorCode);
    }
}
