/// <summary>
/// The project's byte encoding of data fields: each stored byte is the plain byte XORed with the
/// stored byte before it (ByteFormatter.Encode writes it).
/// </summary>
internal static class ByteCodec
{
    /// <summary>
    /// Decodes one field into a new array of the same length; data is left as it was.
    /// </summary>
    public static byte[] Decode(byte[] data)
    {
        byte[] plain = new byte[data.Length];
        for (int i = 0; i < data.Length; i++)
        {
            plain[i] = i == 0 ? data[0] : (byte)(data[i] ^ data[i - 1]);
        }
        return plain;
    }
}
