using System;
using System.Collections.Generic;

internal interface SortableBase<T>
{
	int Count { get; }

	T First { get; }

	void Add(T item);

	/// <summary>
	/// Passing a List&lt;T&gt; binds here and adds its items, not the list itself.
	/// </summary>
	void Add(IEnumerable<T> items);

	T RemoveLast();

	T GetAt(int index);

	int IndexOf(T item);

	int FindIndex(Predicate<T> predicate);

	void Clear();
}
