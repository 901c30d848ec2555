using UnityEngine;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Parses comma-separated text into grid[column, row]. Quoted fields may hold commas, line breaks
/// and doubled quotes (""). The grid has one spare column and one spare row (null cells), so loops
/// may stop one short of GetUpperBound; short rows are padded with null too.
/// </summary>
public static class CSVReader
{
	public static string[,] SplitCsvGrid(string csvText)
	{
		List<List<string>> rows = ReadRows(csvText);
		int width = 0;
		foreach (List<string> row in rows)
		{
			width = Mathf.Max(width, row.Count);
		}

		string[,] grid = new string[width + 1, rows.Count + 1];
		for (int y = 0; y < rows.Count; y++)
		{
			for (int x = 0; x < rows[y].Count; x++)
			{
				grid[x, y] = rows[y][x];
			}
		}
		return grid;
	}

	public static void DebugOutputGrid(string[,] grid)
	{
		StringBuilder text = new StringBuilder();
		for (int y = 0; y <= grid.GetUpperBound(1); y++)
		{
			for (int x = 0; x <= grid.GetUpperBound(0); x++)
			{
				text.Append(grid[x, y]).Append("|");
			}
			text.Append("\n");
		}
		Debug.Log(text.ToString());
	}

	/// <summary>
	/// Splits the text into rows of fields; blank lines are skipped.
	/// </summary>
	static List<List<string>> ReadRows(string text)
	{
		List<List<string>> rows = new List<List<string>>();
		List<string> row = new List<string>();
		StringBuilder field = new StringBuilder();
		bool quoted = false;
		bool rowStarted = false;

		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (quoted)
			{
				if (c != '"')
					field.Append(c);
				else if (i + 1 < text.Length && text[i + 1] == '"')
					field.Append(text[++i]);
				else
					quoted = false;
			}
			else if (c == '"')
			{
				quoted = true;
				rowStarted = true;
			}
			else if (c == ',')
			{
				row.Add(field.ToString());
				field.Length = 0;
				rowStarted = true;
			}
			else if (c == '\n' || c == '\r')
			{
				if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
					i++;
				if (rowStarted || field.Length > 0)
				{
					row.Add(field.ToString());
					rows.Add(row);
				}
				row = new List<string>();
				field.Length = 0;
				rowStarted = false;
			}
			else
			{
				field.Append(c);
			}
		}
		if (rowStarted || field.Length > 0)
		{
			row.Add(field.ToString());
			rows.Add(row);
		}
		return rows;
	}
}
