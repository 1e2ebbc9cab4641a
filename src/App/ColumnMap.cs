using System.Collections.Generic;

/// <summary>
/// Column-name lookups that the workers build once, on first use, and keep for later runs.
/// Each field stays null until its worker fills it.
/// </summary>
internal static class ColumnMap
{
	public static Dictionary<string, int> ColumnIndex;

	public static Dictionary<string, int> ColumnIndex2;

	public static Dictionary<string, int> ColumnIndexes;

	public static Dictionary<string, int> Indexes;

	public static Dictionary<string, int> Lookup;

	public static Dictionary<string, int> RequiredColumns;

	public static Dictionary<string, int> bi;

	public static Dictionary<string, int> cd;

	public static Dictionary<string, int> cm;

	public static Dictionary<string, int> cn;
}
