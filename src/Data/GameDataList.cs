using System;
using System.Collections.Generic;

/// <summary>
/// One table of GameData. Rows are kept by their sortNo: Get takes a sortNo, ToList gives the rows
/// in sortNo order, and Add of a sortNo already there replaces that row, so reading a table file
/// again does not double it.
/// </summary>
public class GameDataList<T> where T : class
{
	private Func<T, int> m_SortNo;
	private SortedDictionary<int, T> m_Rows = new SortedDictionary<int, T>();

	public GameDataList(Func<T, int> sortNo)
	{
		m_SortNo = sortNo;
	}

	/// <summary>
	/// The row with that sortNo, or null when there is none.
	/// </summary>
	public T Get(int index)
	{
		T row = null;
		m_Rows.TryGetValue(index, out row);
		return row;
	}

	public List<T> ToList()
	{
		return new List<T>(m_Rows.Values);
	}

	public void Add(T item)
	{
		m_Rows[m_SortNo(item)] = item;
	}

	public void Clear()
	{
		m_Rows.Clear();
	}
}
