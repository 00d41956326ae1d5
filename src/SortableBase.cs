/*
 * A generic collection contract: elements are added one at a time or in bulk and found by
 * position, by item or by predicate.
 */
using System;
using System.Collections.Generic;

internal interface SortableBase<T>
{
	int Count { get; }

	T Top { get; }

	void Add(T item);

	void Add(IEnumerable<T> items);

	void Remove();

	T At(int index);

	int IndexOf(T item);

	int IndexOf(Predicate<T> predicate);

	void Clear();
}
