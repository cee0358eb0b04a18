/*
 * Holds one static string-to-integer map, unassigned here, so null until set.
 */
using System.Collections.Generic;

internal sealed class CodeTable
{
    internal static Dictionary<string, int> codes;
}
