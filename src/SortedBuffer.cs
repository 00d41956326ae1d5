using System;
using System.Collections.Generic;

/// <summary>
/// Binary min-heap stored in a list: the item that sorts lowest under the comparer sits at index 0,
/// and each parent sorts no higher than its children.
/// </summary>
internal class SortedBuffer<T>
    : SortableBase<T>
{
    #region fields and properties
    private readonly List<T> _buffer;
    private readonly IComparer<T> _comparer;

    private bool _isDirty;

    /// <summary>
    /// Get the number of items in the heap
    /// </summary>
    public int Count
    {
        get { return _buffer.Count; }
    }

    /// <summary>
    /// Get the top item in the heap
    /// </summary>
    public T Top
    {
        get { return _buffer.Count == 0 ? default(T) : _buffer[0]; }
    }

    public bool Dirty
    {
        get { return _isDirty; }
        set { _isDirty = value; }
    }
    #endregion

    #region constructor
    /// <summary>
    /// Initialise a new instance of the heap. No deep or shallow cloning of the buffers occurs.
    /// </summary>
    /// <param name="buffer">The buffer to construct the heap around</param>
    /// <param name="comparer">The comparer which defines the sort order in the heap </param>
    public SortedBuffer(List<T> buffer, IComparer<T> comparer)
    {
        if (buffer == null)
            throw new ArgumentNullException("buffer");
        if (comparer == null)
            throw new ArgumentNullException("comparer");

        // The caller's list is used in place, so any outside change to it can break heap order
        // until Compact or another Heapify runs.
        _buffer = buffer;
        _comparer = comparer;
    }
    #endregion

    #region methods
    /// <summary>
    /// Add an item to this heap
    /// </summary>
    /// <param name="item">The item to be added</param>
    public void Add(T item)
    {
        if (item == null)
            throw new ArgumentNullException("item");
        _buffer.Add(item);
        // Only the new last slot can be out of order, so one upward pass restores the heap in
        // O(log n).
        PercolateUp(_buffer.Count - 1);
    }

    /// <summary>
    /// Add many items to this heap
    /// </summary>
    /// <param name="items">Items to add</param>
    public void Add(IEnumerable<T> items)
    {
        if (items == null)
            throw new ArgumentNullException("items");

        foreach (var item in items)
            _buffer.Add(item);
        // Items are appended without per-item checks, then the whole list is rebuilt in O(n);
        // nulls are not rejected on this path.
        Heapify();
    }

    /// <summary>
    /// Remove the top item from the heap
    /// </summary>
    public void Remove()
    {
        if (_buffer.Count == 0)
            return;

        // Moving the top to the end lets RemoveAt drop it without shifting the rest of the list.
        Swap(0, _buffer.Count - 1);
        _buffer.RemoveAt(_buffer.Count - 1);
        PercolateDown(0);
    }

    /// <summary>
    /// Removed the item at the specified index from this heap
    /// </summary>
    public void Remove(int index)
    {
        if (index < 0 || index >= _buffer.Count)
            throw new ArgumentOutOfRangeException("index");

        // The last item fills the hole and may belong either above or below it. PercolateDown does
        // nothing if it is already in place, so PercolateUp handles the other case.
        Swap(index, _buffer.Count - 1);
        _buffer.RemoveAt(_buffer.Count - 1);
        PercolateDown(index);
        // When the removed item was last, the index is now past the end and nothing is left to
        // fix.
        if (index < _buffer.Count)
            PercolateUp(index);
    }

    /// <summary>
    /// Get the item at the specified index
    /// </summary>
    public T At(int index)
    {
        if (index < 0 || index >= _buffer.Count)
            throw new ArgumentOutOfRangeException("index");
        return _buffer[index];
    }

    #region heap maintenance
    /// <summary>
    /// Percolate the item at the index down the heap until it reaches the correct position
    /// </summary>
    private void PercolateDown(int index)
    {
        var order = index;
        do
        {
            index = order;

            var lc = GetLeftChild(index);
            var rc = GetRightChild(index);

            bool needLeftSwap = false, needRightSwap = false;
            if (lc < _buffer.Count)
                needLeftSwap = _comparer.Compare(_buffer[lc], _buffer[index]) < 0;

            if (rc < _buffer.Count)
                needRightSwap = _comparer.Compare(_buffer[rc], _buffer[index]) < 0;

            if (needLeftSwap && needRightSwap)
            {
                // Swapping with the lower child keeps that child valid as the parent of its
                // sibling.
                order = _comparer.Compare(_buffer[rc], _buffer[lc]) < 0 ? rc : lc;
            }
            else if (needRightSwap)
            {
                order = rc;
            }
            else if (needLeftSwap)
            {
                order = lc;
            }

            if (order != index)
                Swap(index, order);
        } while (order != index);
    }

    /// <summary>
    /// Percolate the item at the given index up the heap until it reaches the correct position.
    /// </summary>
    private int PercolateUp(int index)
    {
        var order = index;
        do
        {
            index = order;

            var parent = GetParent(index);
            // Index 0 gives (0 - 1) / 2, which truncates to 0, so this branch never fires; the
            // loop ends because the root never sorts below itself.
            if (parent < 0)
                return index;

            if (_comparer.Compare(_buffer[index], _buffer[parent]) < 0)
            {
                order = parent;
                Swap(index, order);
            }
        } while (order != index);

        return index;
    }

    private static int GetLeftChild(int index)
    {
        return (index * 2) + 1;
    }

    private static int GetRightChild(int index)
    {
        return (index * 2) + 2;
    }

    private static int GetParent(int index)
    {
        // Children 2i+1 and 2i+2 both map back to i, e.g. 5 and 6 both give 2.
        return (index - 1) / 2;
    }

    private void Swap(int a, int b)
    {
        var ha = _buffer[a];
        var hb = _buffer[b];

        _buffer[a] = hb;
        _buffer[b] = ha;
    }

    private bool Comparer(T a, T b)
    {
        if (ReferenceEquals(a, null))
            return ReferenceEquals(b, null);
        if (ReferenceEquals(b, null))
            return false;

        return _comparer.Compare(a, b) < 0;
    }
    #endregion

    /// <summary>
    /// Sort the internal buffer into heap order
    /// </summary>
    private void Heapify()
    {
        // Starts at the last node that has a child, e.g. Count 7 gives 2, then sifts each one down
        // toward the root.
        for (var i = _buffer.Count / 2 - 1; i >= 0; --i)
            PercolateDown(i);
    }

    public void Compact()
    {
        // Nulls are dropped first because heap order no longer holds after removal, and Heapify
        // then rebuilds it.
        _buffer.RemoveAll(i => ReferenceEquals(i, null));

        Heapify();
    }

    /// <summary>
    /// Linear scan by reference identity, returning the first match or -1, because heap order gives
    /// no way to search faster.
    /// </summary>
    public int IndexOf(T item)
    {
        var index = -1;

        for (int i = 0; i < Count; ++i)
        {
            if (ReferenceEquals(_buffer[i], item))
            {
                index = i;
                break;
            }
        }

        return index;
    }

    public int IndexOf(Predicate<T> predicate)
    {
        var index = -1;

        for (int i = 0; i < Count; ++i)
        {
            if (predicate(_buffer[i]))
            {
                index = i;
                break;
            }
        }

        return index;
    }

    public void Clear()
    {
        _buffer.Clear();
    }
    #endregion
}
