/*
 * Tests drive native tag scanning, attribute-reference lists, big-endian field reads and intrusive
 * node lists through Module1's pointer-level functions. Each test allocates its own buffers with
 * Module1.@new or Native helpers, initialises them before use and frees them at the end, so no
 * state is shared between tests. Results are read back either as pointer offsets or by walking a
 * list with const iterators and copying each name into a managed string.
 */
using System;
using System.Collections.Generic;
using Xunit;

public unsafe class XmlAndListsTests
{
    /// <summary>
    /// Returns the scanner's result as an offset from the start of the text, so the text's length
    /// means "ran off the end".
    /// </summary>
    private static long Scan(string text, bool toEnd)
    {
        sbyte* chars = Native.CString(text);
        sbyte* end = chars + text.Length;
        long offset = (toEnd ? Module1.ScanToTagEnd(null, chars, end) : Module1.ScanToTagStart(null, chars, end)) - chars;
        Module1.delete(chars);
        return offset;
    }

    [Fact]
    public void ScansTags()
    {
        // "text <a>" stops on the '<' at index 5; "none" has no '<', so the scan returns end (4).
        Assert.Equal(5, Scan("text <a>", false));
        Assert.Equal(4, Scan("none", false));
        // With toEnd the result is one past the closing '>', so "<a>b" gives 3 and the unclosed
        // "<a b=1" gives end (6).
        Assert.Equal(3, Scan("<a>b", true));
        Assert.Equal(6, Scan("<a b=1", true));
    }

    [Fact]
    public void QuotedCloseIsSkipped()
    {
        // The '>' at index 10 sits inside quotes, so the scan stops one past the '>' at 13; in the
        // second case the quote never closes and the scan reaches end (8).
        Assert.Equal(14, Scan("<a href=\"x>y\">z", true));
        Assert.Equal(8, Scan("<a \"x>y>", true));
    }

    /// <summary>
    /// The name spans chars[0..name) and the value follows right after it, so Attribute(chars + 3,
    /// 5, 1) over "id1class2style3" gives name "class" and value "2".
    /// </summary>
    private static xml.tag_attribute_ref Attribute(sbyte* chars, uint name, uint value)
    {
        xml.tag_attribute_ref attribute;
        Module1.InitStringWithLength((strings.StringRef*)&attribute, chars, name);
        // The value StringRef is stored 8 bytes into the attribute, after the name.
        Module1.InitStringWithLength((strings.StringRef*)((byte*)&attribute + 8), chars + name, value);
        return attribute;
    }

    /// <summary>
    /// Reads only the name, the StringRef at the start of each node's data.
    /// </summary>
    private static List<string> Names(xml.tag_attribute_ref_list* list)
    {
        var names = new List<string>();
        Container.NodeContainer.const_node_iterator position, end;
        Module1.GetBeginConstIterator((Container.NodeContainer*)list, &position);
        for (Module1.GetEndConstIterator((Container.NodeContainer*)list, &end); Module1.IsConstIteratorDifferent(&position, &end); Module1.IncrementConstIterator(&position))
        {
            var name = (strings.StringRef*)Module1.GetIteratorData(&position);
            names.Add(new string(Module1.GetStringData(name), 0, (int)Module1.GetStringLength(name)));
        }
        return names;
    }

    [Fact]
    public void AttributeListsKeepOrderAndCopy()
    {
        sbyte* chars = Native.CString("id1class2style3");
        var list = (xml.tag_attribute_ref_list*)Module1.@new(32u);
        var copy = (xml.tag_attribute_ref_list*)Module1.@new(32u);
        Module1.InitAttributeRefList(list);
        Module1.InitAttributeRefList(copy);
        foreach (var attribute in new[] { Attribute(chars, 2, 1), Attribute(chars + 3, 5, 1), Attribute(chars + 9, 5, 1) })
        {
            xml.tag_attribute_ref value = attribute;
            Module1.AddAttributeRef(list, &value);
        }
        Assert.Equal(new[] { "id", "class", "style" }, Names(list));
        xml.tag_attribute_ref extra = Attribute(chars, 1, 1);
        Module1.AddAttributeRef(copy, &extra);
        Module1.AssignTagAttributeRefList(copy, list);
        Assert.Equal(new[] { "id", "class", "style" }, Names(copy));
        Container.NodeContainer.const_node_iterator first, copied;
        Module1.GetBeginConstIterator((Container.NodeContainer*)list, &first);
        Module1.GetBeginConstIterator((Container.NodeContainer*)copy, &copied);
        // Different first iterators show that the copy holds its own nodes and does not share the
        // source's nodes.
        Assert.True(Module1.IsConstIteratorDifferent(&first, &copied));
        var value0 = (strings.StringRef*)((byte*)Module1.GetIteratorData(&copied) + 8);
        Assert.Equal("1", new string(Module1.GetStringData(value0), 0, (int)Module1.GetStringLength(value0)));
        Module1.DestroyTagAttributeRefList(copy);
        Assert.Empty(Names(copy));
        Module1.DestroyTagAttributeRefList(list);
        Module1.delete(list);
        Module1.delete(copy);
        Module1.delete(chars);
    }

    [Fact]
    public void SwapsWithAnEmptyListOnEitherSide()
    {
        sbyte* chars = Native.CString("ab");
        var full = (xml.tag_attribute_ref_list*)Module1.@new(32u);
        var empty = (xml.tag_attribute_ref_list*)Module1.@new(32u);
        Module1.InitAttributeRefList(full);
        Module1.InitAttributeRefList(empty);
        xml.tag_attribute_ref attribute = Attribute(chars, 1, 1);
        Module1.AddAttributeRef(full, &attribute);
        // Swapping in both directions checks that an empty list works on either side of the swap.
        Module1.SwapAttributeRefLists(full, empty);
        Assert.Empty(Names(full));
        Assert.Equal(new[] { "a" }, Names(empty));
        Module1.SwapAttributeRefLists(full, empty);
        Assert.Equal(new[] { "a" }, Names(full));
        Assert.Empty(Names(empty));
        Module1.DestroyTagAttributeRefList(full);
        Module1.delete(full);
        Module1.delete(empty);
        Module1.delete(chars);
    }

    [Fact]
    public void ReadsLicenceDataBigEndian()
    {
        std.NativeString* raw = Native.Bytes(0x01, 0x02, 0x03, 0x04, 0xFF);
        Assert.Equal(0x01020304, Module1.ReadBigEndianInt32(null, raw, 0u));
        // At offset 2 only three bytes remain, too few for an Int32, so the read yields 0; the
        // UInt16 read at offset 4 likewise has a single byte.
        Assert.Equal(0, Module1.ReadBigEndianInt32(null, raw, 2u));
        Assert.Equal((ushort)0x04FF, Module1.ReadBigEndianUInt16(null, raw, 3u));
        Assert.Equal((ushort)0, Module1.ReadBigEndianUInt16(null, raw, 4u));
        Native.Free(raw);
        std.NativeString* key = Native.Bytes(0x00, 0x02);
        Assert.Equal(2, Module1.ReadAuthorizationKeyVersion(null, key));
        Native.Free(key);
    }

    [Fact]
    public void NodeListsLinkAndUnlink()
    {
        var container = (Container.NodeContainer2*)Module1.@new(48u);
        // The nodes live inside the same 48-byte block, starting 12 bytes after the container's
        // sentinel.
        var nodes = (Container.basic_node*)((byte*)container + 12);
        Module1.InitNodeContainer(container);
        for (int i = 0; i < 3; i++)
        {
            // Linking between the current last node and the sentinel appends, so the nodes end up
            // in order 0, 1, 2.
            Module1.LinkNodeBetween(nodes + i, Module1.GetPrevNode((Container.basic_node*)container), (Container.basic_node*)container);
        }
        var order = new List<long>();
        Container.NodeContainer2.node_iterator position, end;
        Module1.GetEndIterator(container, &end);
        Module1.UnlinkNode(nodes + 1);
        for (Module1.GetBeginIterator(container, &position); Module1.NodeIteratorsDiffer(&position, &end); Module1.AdvanceNodeIterator(&position))
        {
            // The iterator's first field is the node pointer, so subtracting the array base gives
            // the node's index.
            order.Add(*(Container.basic_node**)&position - nodes);
        }
        Assert.Equal(new long[] { 0, 2 }, order);
        Module1.delete(container);
    }
}
