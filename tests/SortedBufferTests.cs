/*
 * Checks SortedBuffer, used through SortableBase, as an ordered buffer whose Top is the lowest
 * string by ordinal comparison. Covered are draining order, removal at an index, reference-based
 * lookup, compaction after direct edits to the backing list, and clearing. Heap builds one from a
 * batch, and Drain empties it by reading Top and calling Remove until Count is zero. The assembly
 * attribute below turns off parallel runs for every test class, so tests writing the shared
 * VoiceSettings.Instance never overlap.
 */
using System;
using System.Collections.Generic;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SortedBufferTests
{
    private static SortableBase<string> Heap(params string[] items)
    {
        // The caller supplies the backing list, which CompactDropsNullsAndRestoresOrder then edits
        // directly.
        SortableBase<string> heap = new SortedBuffer<string>(new List<string>(), StringComparer.Ordinal);
        heap.Add(items);
        return heap;
    }

    private static List<string> Drain(SortableBase<string> heap)
    {
        var order = new List<string>();
        while (heap.Count > 0)
        {
            order.Add(heap.Top);
            heap.Remove();
        }
        return order;
    }

    [Fact]
    public void ItemsComeOutLowestFirst()
    {
        var heap = Heap("m", "c", "x", "a");
        heap.Add("k");
        heap.Add("b");

        Assert.Equal(new[] { "a", "b", "c", "k", "m", "x" }, Drain(heap));
    }

    [Fact]
    public void RemoveAtIndexKeepsTheRestInOrder()
    {
        var heap = (SortedBuffer<string>)Heap("e", "d", "c", "b", "a", "f", "g");
        // The predicate finds the position of "c". At returns that same string object, which the
        // reference-based IndexOf can find.
        var c = heap.At(heap.IndexOf(s => s == "c"));

        heap.Remove(heap.IndexOf(c));

        Assert.Equal(-1, heap.IndexOf(c));
        Assert.Equal(new[] { "a", "b", "d", "e", "f", "g" }, Drain(heap));
        // Once drained, index 0 is out of range and Remove throws.
        Assert.Throws<ArgumentOutOfRangeException>(() => heap.Remove(0));
    }

    [Fact]
    public void IndexOfMatchesByReference()
    {
        // new string makes a distinct object equal to "a", so IndexOf by item gives -1 while the
        // value-comparing predicate finds it at 0.
        var heap = Heap(new string('a', 1));

        Assert.Equal(-1, heap.IndexOf(new string('a', 1)));
        Assert.Equal(0, heap.IndexOf(s => s == "a"));
    }

    [Fact]
    public void CompactDropsNullsAndRestoresOrder()
    {
        var items = new List<string>();
        var heap = new SortedBuffer<string>(items, StringComparer.Ordinal);
        heap.Add(new[] { "d", "b", "c" });
        // Nulls are put straight into the backing list, at the front and the end. Compact must
        // drop them and restore the order.
        items.Insert(0, null);
        items.Add(null);

        heap.Compact();

        Assert.Equal(new[] { "b", "c", "d" }, Drain(heap));
    }

    [Fact]
    public void ClearEmptiesTheHeap()
    {
        var heap = Heap("a", "b");

        heap.Clear();

        Assert.Equal(0, heap.Count);
        // Top on an emptied heap gives null.
        Assert.Null(heap.Top);
    }
}
