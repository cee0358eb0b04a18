// Stand-in for the program's hidden string table (the obfuscator's encrypted strings).
// It decodes nothing and holds no text: every key gets a placeholder that names the key,
// so that each key stays distinct, non-empty and usable as a file-dialog filter.
internal static class StringTable
{
    public static string Get(int key)
    {
        return "S" + key + "|*";
    }
}
