// Stand-in for the program's hidden resource strings (the obfuscator's encrypted resource table).
// It decodes nothing and holds no text: every id gets a placeholder that names the id,
// so that each id stays distinct, non-empty and usable as a file-dialog filter.
internal static class ResourceStrings2
{
    public static string Get(int id)
    {
        return "R" + id + "|*";
    }
}
