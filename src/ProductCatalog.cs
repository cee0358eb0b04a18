/*
 * Fills a twelve-column DataTable, Records, with catalogue entries. The entries come either from a
 * fixed list of literal rows or from masked data files, filtered by an exact model string. Both
 * constructors call TableSlim first, which replaces Records with an empty schema and points
 * SlimCon at Logger.DataKey, the key SlimDecrypt XORs with. The file loaders walk the catalogue
 * names from ByteFormatter and skip names according to a running count of a prefix. For each
 * remaining name they open one file, unmask each record's 26-byte header into field lengths, read
 * twelve fields in a fixed order and decode them with ByteCodec. Matching records become rows,
 * with four fields converted to ints and the rest to UTF-16 strings.
 */
using System.IO;
public sealed class ProductCatalog {
    /// <summary>
    /// Assigned a new DataTable in TableSlim, and each constructor calls TableSlim once, before any
    /// row is added. Columns 0, 3, 4 and 11 hold ints and the others hold strings, and every
    /// Rows.Add in this class passes twelve values in that column order.
    /// </summary>
    public System.Data.DataTable Records;
    /// <summary>
    /// Key array read by SlimDecrypt. The six-byte array set here is replaced in TableSlim, which
    /// both constructors run before any decryption. SlimDecrypt therefore works with
    /// Logger.DataKey, and the length of that array sets the repeat period of the XOR.
    /// </summary>
    private byte[] SlimCon = new byte[] {0, 0, 0, 0, 0, 0};
    //Creazione delle tabelle
    public ProductCatalog() {
        // Must run before TableSlimAdd. A DataTable without columns rejects a twelve-value
        // Rows.Add with an ArgumentException, so swapping these two calls would fail on the first
        // literal row.
        TableSlim();
        // Adds only the literal rows. This path reads no files, does not consult Logger.bvb or
        // PortSettings, and runs nothing through SlimDecrypt, so the SlimCon swap made in
        // TableSlim has no effect on these rows.
        TableSlimAdd();
    }
    /// <summary>
    /// Builds the table and fills it only with file records whose model field equals model
    /// exactly. A value that matches nothing leaves the table empty, not null.
    /// </summary>
    public ProductCatalog(string model) {
        // Creates the empty schema. Unlike the parameterless constructor, no literal rows are
        // added here, so every row in Records comes from the data files.
        TableSlim();
        // Runs after TableSlim, so SlimCon has already been swapped for Logger.DataKey before any
        // field is decrypted.
        SlimRomFs(model);
    }
    /// <summary>
    /// Builds the schema from scratch, with column names taken from StringTable lookups. The
    /// Rows.Add calls in both loaders and in TableSlimAdd depend on the position of each
    /// Columns.Add call, as marked by the trailing index. Inserting or reordering a column shifts
    /// every later value into the wrong column, and an int column given a non-numeric value throws.
    /// </summary>
    private void TableSlim() {
        Records = new System.Data.DataTable();
        Records.Columns.Add(StringTable.Get(-1452516436), typeof(int));//0
        Records.Columns.Add(StringTable.Get(-1452516450), typeof(string));//1
        Records.Columns.Add(StringTable.Get(-1452516465), typeof(string));//2
        Records.Columns.Add(StringTable.Get(-1452517256), typeof(int));//3
        Records.Columns.Add(StringTable.Get(-1452517272), typeof(int));//4
        Records.Columns.Add(StringTable.Get(-1452517281), typeof(string));//5
        Records.Columns.Add(StringTable.Get(-1452517297), typeof(string));//6
        Records.Columns.Add(StringTable.Get(-1452517316), typeof(string));//7
        Records.Columns.Add(StringTable.Get(-1452517336), typeof(string));//8
        Records.Columns.Add(StringTable.Get(-1452517350), typeof(string));//9
        Records.Columns.Add(StringTable.Get(-1452517367), typeof(string));//10
        Records.Columns.Add(StringTable.Get(-1452517121), typeof(int));//11
        // The twelve adds above make Count 12, so this branch runs on every call and SlimCon ends
        // up holding Logger.DataKey. With seven or fewer columns the initial array would stay in
        // place.
        if (Records.Columns.Count > 7) {
            // SlimCon takes the same array reference as Logger.DataKey. The array is not copied.
            SlimCon = Logger.DataKey;
        }
    }
    /// <summary>
    /// Undoes a repeating-key XOR and reads the result as UTF-16 text. Byte x of c is combined with
    /// key byte x modulo the key length. For example, with a four-byte key, byte 5 uses key byte 1.
    /// The input array itself is overwritten, so the masked bytes are gone after the call. An empty
    /// array yields an empty string.
    /// </summary>
    private string SlimDecrypt(byte[] c) {
        int v = 0;
        for (int x = 0; x < c.Length; x++) {
            // v runs alongside x and is reset to 0 when it reaches the key length. This gives the
            // same index as x % SlimCon.Length without a division for each byte.
            c[x] = (byte)(c[x] ^ SlimCon[v++]);
            if (v >= SlimCon.Length) {
                v = 0;
            }
        }
        // Encoding.Unicode reads two bytes per character, low byte first, so n characters need 2n
        // bytes. An odd length leaves a last byte that cannot form a whole character.
        return System.Text.Encoding.Unicode.GetString(c);
    }
    /// <summary>
    /// Reads every listed data file and adds a row for each record whose model field equals
    /// model. A missing file makes the FileStream constructor throw, and the table keeps the rows
    /// added so far.
    /// </summary>
    private void SlimRomFs(string model) {
        // v counts the catalogue names seen so far that start with the first StringTable prefix,
        // including the current name. Together with the test below, it decides which names are
        // loaded.
        int v = 0;
        // The setting is only initialised when Logger.bvb is false, so it must be set before the
        // file path is built from PortSettings.GetDataFolder().
        if (!Logger.bvb) {
            // An empty language list makes the [0] index throw before any file is opened.
            PortSettings.SetSecondaryLanguage(Localizer.CatalogueLanguages()[0]);
        }
        // GetCatalogueNames() is called again for the bound and for each index. The loop therefore
        // assumes it returns the same names in the same order on every call.
        for (int i = 0; i < ByteFormatter.GetCatalogueNames().Length; i++) {
            if (ByteFormatter.GetCatalogueNames()[i].StartsWith(StringTable.Get(-1452517137))) {
                v++;
            }
            // The second clause reduces to v == 2. A name is loaded only while the running count
            // is 1 or at least 4, and never when it starts with the second prefix. For example,
            // take names A, P1, B, P2, C, P3, D, P4, where P marks the first prefix. A has count
            // 0, P1 and B count 1, P2 and C count 2, P3 and D count 3, and P4 count 4. So only P1,
            // B and P4 are opened.
            if (v == 0 || v == 2 && v <= 3 || v == 3 || ByteFormatter.GetCatalogueNames()[i].StartsWith(StringTable.Get(-1452517164))) {
                continue;
            }
            // The path joins the data folder, a StringTable separator piece, the catalogue name
            // and a StringTable suffix piece. GetDataFolder() is read again for each loaded name.
            string path = PortSettings.GetDataFolder() + StringTable.Get(-1452517184) + ByteFormatter.GetCatalogueNames()[i] + StringTable.Get(-1452517198);
            // The stream is read strictly forward, one record after another, and each record's
            // field sizes come from its own header. One wrong length would therefore misalign
            // every later record in the same file.
            FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read);
            // Both arrays are allocated once per file and reused for every record. header is
            // overwritten by each read and lengths is fully recomputed, so nothing carries over
            // from one record to the next.
            byte[] header = new byte[26];
            int[] lengths = new int[13];
            // Each record is a 26-byte header followed by twelve fields whose byte counts are
            // lengths[1] to lengths[12]. For example, if each of those lengths were 4, a record
            // would take 26 + 48 = 74 bytes. Reading continues while Position is below the file
            // length.
            while (stream.Position < stream.Length) {
                // The header bytes are still masked at this point. The XOR steps below turn them
                // into the low and high byte pairs that the lengths are built from.
                stream.Read(header, 0, header.Length);
                // The XOR steps undo the file's masking and depend on order. Each step reads bytes
                // that earlier steps may have changed, e.g. header[15] is used by header[14] and
                // header[21] before header[15] itself is changed, so the sequence must stay exactly
                // as written.
                header[25] ^= header[2];
                header[24] ^= header[1];
                header[14] ^= header[15];
                header[21] ^= header[15];
                header[19] ^= header[14];
                header[18] ^= header[14];
                header[23] ^= header[12];
                header[16] ^= header[13];
                header[23] ^= header[22];
                header[20] ^= header[21];
                header[17] ^= header[20];
                header[15] ^= header[13];
                header[15] ^= header[12];
                // header[2] is rewritten here, after header[25] has already used its masked value
                // and before header[7] and header[6] use the new one. For example, with masked
                // header[2] = 0x05 and header[3] = 0x01, header[2] becomes 0x04, and the next two
                // steps XOR with 0x04 rather than 0x05. header[3] itself changes only in the last
                // two steps.
                header[2] ^= header[3];
                header[9] ^= header[3];
                header[7] ^= header[2];
                header[6] ^= header[2];
                // Bytes 0, 1, 10, 12, 13 and 22 are never rewritten in this sequence, so they act
                // as fixed inputs throughout. Here header[11] takes header[0] and header[10], and
                // at the end header[3] takes header[1] and header[0].
                header[11] ^= header[0];
                header[4] ^= header[1];
                header[11] ^= header[10];
                header[8] ^= header[9];
                header[5] ^= header[8];
                header[3] ^= header[1];
                header[3] ^= header[0];
                // Each length is low byte + 256 × high byte, from 0 to 65535. For example, a low
                // byte of 0x10 and a high byte of 0x02 give 16 + 512 = 528. lengths[0] is computed
                // but no buffer uses it.
                lengths[0] = header[8] + 256*header[0];
                // lengths[k] sizes the field stored in column k − 1, from lengths[1] for column 0
                // up to lengths[12] for column 11, and the buffers below follow that order. Each
                // length pairs two separate header bytes, so changing the XOR order changes every
                // length those bytes feed.
                lengths[1] = header[3] + 256*header[2];
                lengths[2] = header[6] + 256*header[10];
                lengths[3] = header[1] + 256*header[7];
                lengths[4] = header[11] + 256*header[5];
                lengths[5] = header[9] + 256*header[4];
                lengths[6] = header[20] + 256*header[12];
                lengths[7] = header[15] + 256*header[14];
                lengths[8] = header[18] + 256*header[22];
                lengths[9] = header[13] + 256*header[19];
                lengths[10] = header[23] + 256*header[17];
                lengths[11] = header[21] + 256*header[16];
                lengths[12] = header[24] + 256*header[25];
                // Buffers are created for each record with the sizes above, from 0 to 65535 bytes.
                // A zero length gives an empty array, and its Read consumes nothing.
                byte[] m = new byte[lengths[1]];
                byte[] o = new byte[lengths[2]];
                byte[] M = new byte[lengths[3]];
                byte[] a = new byte[lengths[4]];
                byte[] I = new byte[lengths[5]];
                byte[] b = new byte[lengths[6]];
                byte[] B1 = new byte[lengths[7]];
                byte[] n = new byte[lengths[8]];
                byte[] C = new byte[lengths[9]];
                byte[] B2 = new byte[lengths[10]];
                byte[] B3 = new byte[lengths[11]];
                byte[] B4 = new byte[lengths[12]];
                // Each read continues where the previous one stopped. The order m, o, M, a, I, b,
                // B1, n, C, B2, B3, B4 must therefore match the file layout and columns 0 to 11
                // exactly.
                stream.Read(m, 0, m.Length);
                stream.Read(o, 0, o.Length);
                // Only the model field is decoded before the match test, and o takes the array
                // that ByteCodec.Decode returns. Non-matching records cost only their reads, and
                // their other eleven fields are dropped while still encoded.
                o = ByteCodec.Decode(o);
                stream.Read(M, 0, M.Length);
                stream.Read(a, 0, a.Length);
                stream.Read(I, 0, I.Length);
                stream.Read(b, 0, b.Length);
                stream.Read(B1, 0, B1.Length);
                stream.Read(n, 0, n.Length);
                stream.Read(C, 0, C.Length);
                stream.Read(B2, 0, B2.Length);
                stream.Read(B3, 0, B3.Length);
                stream.Read(B4, 0, B4.Length);
                // A double negative: the record is kept only when the decoded model string equals
                // model. The comparison is ordinal and case-sensitive.
                if (!(System.Text.Encoding.Unicode.GetString(o) != model)) {
                    // Decoding of the remaining fields happens only for matching records. After
                    // ByteCodec.Decode, the fields for columns 2, 5, 6, 7, 9 and 10 also pass
                    // through SlimDecrypt in the Rows.Add call below. Columns 1 and 8 are
                    // converted straight from UTF-16, and columns 0, 3, 4 and 11 go through
                    // ByteFormatter.ToInt.
                    m = ByteCodec.Decode(m);
                    M = ByteCodec.Decode(M);
                    a = ByteCodec.Decode(a);
                    I = ByteCodec.Decode(I);
                    b = ByteCodec.Decode(b);
                    B1 = ByteCodec.Decode(B1);
                    n = ByteCodec.Decode(n);
                    C = ByteCodec.Decode(C);
                    B2 = ByteCodec.Decode(B2);
                    B3 = ByteCodec.Decode(B3);
                    B4 = ByteCodec.Decode(B4);
                    // Values must follow the column order from TableSlim. The ToInt results go into
                    // the int columns 0, 3, 4 and 11, and Rows.Add throws if one of them cannot
                    // convert to int.
                    Records.Rows.Add(ByteFormatter.ToInt(System.Text.Encoding.Unicode.GetString(m)), System.Text.Encoding.Unicode.GetString(o),
                        SlimDecrypt(M), ByteFormatter.ToInt(System.Text.Encoding.Unicode.GetString(a)),
                        ByteFormatter.ToInt(System.Text.Encoding.Unicode.GetString(I)), SlimDecrypt(b),
                        SlimDecrypt(B1), SlimDecrypt(n), System.Text.Encoding.Unicode.GetString(C),
                        SlimDecrypt(B2), SlimDecrypt(B3), ByteFormatter.ToInt(System.Text.Encoding.Unicode.GetString(B4)));
                }
            }
            // Closed once every record of this file has been read. The next loaded name opens a
            // new stream and reuses nothing from this one.
            stream.Close();
        }
    }
    /// <summary>
    /// Walks the same names and record layout as the one-argument loader. Here x is the prefix
    /// count and v is an index into Localizer.CatalogueLanguages() that is checked for each
    /// matching record.
    /// </summary>
    private void SlimRomFs(string model, string sq) {
        int v = 0, x = 0;
        if (!Logger.bvb) {
            PortSettings.SetSecondaryLanguage(Localizer.CatalogueLanguages()[0]);
        }
        // v starts at −1 so that, when the first catalogue name already has the prefix, the
        // increment below brings it to 0.
        v--;
        for (int i = 0; i < ByteFormatter.GetCatalogueNames().Length; i++) {
            string path;
            FileStream stream;
            int[] lengths;
            // These buffers are declared once per name but reassigned for every record. pm and pk
            // take the places of m and o in the other loader.
            byte[] header, pm, pk, m, a, I, b, B1, n;
            // x counts the prefixed names seen so far, including the current one, and plays the
            // part that v plays in the one-argument loader.
            if (ByteFormatter.GetCatalogueNames()[i].StartsWith(StringTable.Get(-1452517137))) {
                x++;
            }
            // While x is 1, v grows by one per name. Once x exceeds 1, v is x + 1, and while x is
            // 0, v is −2. For example, with names P1, B, C where P marks the prefix, v becomes 0,
            // 1 and 2, so those files check language entries 0, 1 and 2. With a name before P1, v
            // is −2 at that name and −1 at P1, and a negative index throws in the language check.
            if (x == 1) {
                v++;
            }
            if (x > 1) {
                v = x + 1;
            }
            if (x == 0) {
                v = x - 2;
            }
            // Same load rule as the one-argument loader, keyed on x: names load while x is 1 or at
            // least 4, and never with the second prefix. v is updated before this test, so skipped
            // names still move it.
            if (x == 0 || x == 2 && x <= 3 || x == 3 || ByteFormatter.GetCatalogueNames()[i].StartsWith(StringTable.Get(-1452517164))) {
                continue;
            }
            path = PortSettings.GetDataFolder() + StringTable.Get(-1452517184) + ByteFormatter.GetCatalogueNames()[i] + StringTable.Get(-1452517198);
            stream = new FileStream(path, FileMode.Open, FileAccess.Read);
            header = new byte[26];
            lengths =new int[13];
            while(stream.Position < stream.Length)
            {
                // The header unmasking and length pairing below repeat the one-argument loader
                // step for step. Any change to the file format has to be made in both places.
                stream.Read(header, 0, header.Length);
                header[25] ^= header[2];
                header[24] ^= header[1];
                header[14] ^= header[15];
                header[21] ^= header[15];
                header[19] ^= header[14];
                header[18] ^= header[14];
                header[23] ^= header[12];
                header[16] ^= header[13];
                header[23] ^= header[22];
                header[20] ^= header[21];
                header[17] ^= header[20];
                header[15] ^= header[13];
                header[15] ^= header[12];
                header[2] ^= header[3];
                header[9] ^= header[3];
                header[7] ^= header[2];
                header[6] ^= header[2];
                header[11] ^= header[0];
                header[4] ^= header[1];
                header[11] ^= header[10];
                header[8] ^= header[9];
                header[5] ^= header[8];
                header[3] ^= header[1];
                header[3] ^= header[0];
                lengths[0] = header[8] + 256*header[0];
                lengths[1] = header[3] + 256*header[2];
                lengths[2] = header[6] + 256*header[10];
                lengths[3] = header[1] + 256*header[7];
                lengths[4] = header[11] + 256*header[5];
                lengths[5] = header[9] + 256*header[4];
                lengths[6] = header[20] + 256*header[12];
                lengths[7] = header[15] + 256*header[14];
                lengths[8] = header[18] + 256*header[22];
                lengths[9] = header[13] + 256*header[19];
                lengths[10] = header[23] + 256*header[17];
                lengths[11] = header[21] + 256*header[16];
                lengths[12] = header[24] + 256*header[25];
                // Field order and sizes match the one-argument loader. pm is column 0 and pk is
                // the model field in column 1, followed by m, a, I, b, B1, n, C, B2, B3 and B4 for
                // columns 2 to 11.
                pm = new byte[lengths[1]];
                pk = new byte[lengths[2]];
                m = new byte[lengths[3]];
                a = new byte[lengths[4]];
                I = new byte[lengths[5]];
                b = new byte[lengths[6]];
                B1 = new byte[lengths[7]];
                n = new byte[lengths[8]];
                byte[] C = new byte[lengths[9]];
                byte[] B2 = new byte[lengths[10]];
                byte[] B3 = new byte[lengths[11]];
                byte[] B4 = new byte[lengths[12]];
                stream.Read(pm, 0, pm.Length);
                stream.Read(pk, 0, pk.Length);
                // As in the other loader, only the model field is decoded before the model test.
                pk = ByteCodec.Decode(pk);
                stream.Read(m, 0, m.Length);
                stream.Read(a, 0, a.Length);
                stream.Read(I, 0, I.Length);
                stream.Read(b, 0, b.Length);
                stream.Read(B1, 0, B1.Length);
                stream.Read(n, 0, n.Length);
                stream.Read(C, 0, C.Length);
                stream.Read(B2, 0, B2.Length);
                stream.Read(B3, 0, B3.Length);
                stream.Read(B4, 0, B4.Length);
                // A mismatch skips just this record. All twelve fields have already been read, so
                // the stream is positioned at the next header.
                if (System.Text.Encoding.Unicode.GetString(pk) != model) {
                    continue;
                }
                // The first matching record whose Localizer.CatalogueLanguages() entry at index v
                // differs from PortSettings.GetSecondaryLanguage() ends this file completely. The loop
                // breaks before stream.Close, and the loader moves on to the next file. An index past
                // the array end throws.
                if  (Localizer.CatalogueLanguages()[v] != PortSettings.GetSecondaryLanguage()) {
                    break;
                }
                // The string fields here are added after ByteCodec.Decode only. SlimDecrypt is not
                // applied, unlike in the one-argument loader.
                pm = ByteCodec.Decode(pm);
                m = ByteCodec.Decode(m);
                a = ByteCodec.Decode(a);
                I = ByteCodec.Decode(I);
                b = ByteCodec.Decode(b);
                B1 = ByteCodec.Decode(B1);
                n = ByteCodec.Decode(n);
                C = ByteCodec.Decode(C);
                B2 = ByteCodec.Decode(B2);
                B3 = ByteCodec.Decode(B3);
                B4 = ByteCodec.Decode(B4);
                // The int columns 0, 3, 4 and 11 are filled through ByteFormatter.ToInt exactly as
                // in the one-argument loader. Rows from either loader therefore share one schema
                // and can sit in the same table.
                Records.Rows.Add(ByteFormatter.ToInt(System.Text.Encoding.Unicode.GetString(pm)),
                    System.Text.Encoding.Unicode.GetString(pk), System.Text.Encoding.Unicode.GetString(m),
                    ByteFormatter.ToInt(System.Text.Encoding.Unicode.GetString(a)), ByteFormatter.ToInt(System.Text.Encoding.Unicode.GetString(I)),
                    System.Text.Encoding.Unicode.GetString(b), System.Text.Encoding.Unicode.GetString(B1),
                    System.Text.Encoding.Unicode.GetString(n), System.Text.Encoding.Unicode.GetString(C),
                    System.Text.Encoding.Unicode.GetString(B2), System.Text.Encoding.Unicode.GetString(B3),
                    ByteFormatter.ToInt(System.Text.Encoding.Unicode.GetString(B4)));
            }
            // Runs after the while loop ends, whether it reached the file end or stopped at the
            // language check, and before the next name is processed.
            stream.Close();
        }
    }
    /// <summary>
    /// Fills the table with literal rows only, grouped by column 0: eight rows with 1, eighty with
    /// 2 and seventeen with 3, in that order. Text values come straight from StringTable and never
    /// pass through ByteCodec or SlimDecrypt. No primary key or unique constraint is set, so
    /// repeated values are accepted.
    /// </summary>
    private void TableSlimAdd() {
        // Group 1 rows hold 1 in column 3 and leave columns 7, 8 and 9 empty. Their column 4
        // values range from 1 to 11.
        Records.Rows.Add(1, StringTable.Get(-1452517185), StringTable.Get(-1452517212), 1, 5, StringTable.Get(-1452517227), StringTable.Get(-1452517238), string.Empty, string.Empty, string.Empty, StringTable.Get(-1452517008), 1770);
        Records.Rows.Add(1, StringTable.Get(-1452517185), StringTable.Get(-1452517038), 1, 11, StringTable.Get(-1452517053), StringTable.Get(-1452517063), string.Empty, string.Empty, string.Empty, StringTable.Get(-1452517008), 1817);
        Records.Rows.Add(1, StringTable.Get(-1452517185), StringTable.Get(-1452517081), 1, 11, StringTable.Get(-1452517104), StringTable.Get(-1452517063), string.Empty, string.Empty, string.Empty, StringTable.Get(-1452517008), 1840);
        Records.Rows.Add(1, StringTable.Get(-1452517185), StringTable.Get(-1452517110), 1, 1, StringTable.Get(-1452516869), StringTable.Get(-1452516884), string.Empty, string.Empty, string.Empty, StringTable.Get(-1452517008), 1781);
        Records.Rows.Add(1, StringTable.Get(-1452517185), StringTable.Get(-1452516903), 1, 11, StringTable.Get(-1452516918), StringTable.Get(-1452517063), string.Empty, string.Empty, string.Empty, StringTable.Get(-1452517008), 1841);
        Records.Rows.Add(1, StringTable.Get(-1452517185), StringTable.Get(-1452516932), 1, 2, StringTable.Get(-1452516947), StringTable.Get(-1452516884), string.Empty, string.Empty, string.Empty, StringTable.Get(-1452517008), 1782);
        Records.Rows.Add(1, StringTable.Get(-1452517185), StringTable.Get(-1452516986), 1, 6, StringTable.Get(-1452521865), StringTable.Get(-1452517063), string.Empty, string.Empty, string.Empty, StringTable.Get(-1452517008), 1818);
        Records.Rows.Add(1, StringTable.Get(-1452517185), StringTable.Get(-1452521875), 1, 4, StringTable.Get(-1452521890), StringTable.Get(-1452521925), string.Empty, string.Empty, string.Empty, StringTable.Get(-1452517008), 1819);
        // Group 2 rows fill column 7 when column 4 is 2 or 3. Rows with column 4 equal to 1
        // usually use column 9 instead, but a few rows depart from that pattern.
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452521952), 1, 3, StringTable.Get(-1452521967), StringTable.Get(-1452521982), StringTable.Get(-1452521970), string.Empty, string.Empty, StringTable.Get(-1452521739), 2004);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452521659), 1, 1, StringTable.Get(-1452521674), StringTable.Get(-1452521688), string.Empty, string.Empty, string.Empty, StringTable.Get(-1452521708), 1950);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452521561), 1, 2, StringTable.Get(-1452521584), StringTable.Get(-1452521591), StringTable.Get(-1452522374), string.Empty, string.Empty, StringTable.Get(-1452522399), 1851);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452522442), 1, 1, StringTable.Get(-1452522457), StringTable.Get(-1452522472), StringTable.Get(-1452522487), string.Empty, string.Empty, StringTable.Get(-1452522249), 1688);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452522258), 1, 3, StringTable.Get(-1452522273), StringTable.Get(-1452521982), StringTable.Get(-1452521970), string.Empty, string.Empty, StringTable.Get(-1452521739), 1823);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452522312), 1, 2, StringTable.Get(-1452522327), StringTable.Get(-1452522366), StringTable.Get(-1452522124), string.Empty, string.Empty, StringTable.Get(-1452522141), 1784);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452522177), 1, 2, StringTable.Get(-1452522200), StringTable.Get(-1452521688), StringTable.Get(-1452522487), string.Empty, string.Empty, StringTable.Get(-1452522211), 1989);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452522027), 1, 2, StringTable.Get(-1452522042), StringTable.Get(-1452522054), StringTable.Get(-1452522074), string.Empty, string.Empty, StringTable.Get(-1452522093), 1802);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452522909), 1, 2, StringTable.Get(-1452522900), StringTable.Get(-1452521982), StringTable.Get(-1452522074), string.Empty, string.Empty, StringTable.Get(-1452522958), 1871);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452522766), 1, 2, StringTable.Get(-1452522781), StringTable.Get(-1452522054), StringTable.Get(-1452522074), string.Empty, string.Empty, StringTable.Get(-1452522093), 1872);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452522791), 1, 2, StringTable.Get(-1452522806), StringTable.Get(-1452521982), StringTable.Get(-1452522818), string.Empty, string.Empty, StringTable.Get(-1452522844), 1804);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452522549), 1, 2, StringTable.Get(-1452522572), StringTable.Get(-1452522607), StringTable.Get(-1452518508), string.Empty, string.Empty, StringTable.Get(-1452522618), 1811);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452523430), 1, 2, StringTable.Get(-1452523445), StringTable.Get(-1452521982), StringTable.Get(-1452522818), string.Empty, string.Empty, StringTable.Get(-1452523481), 1803);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452523293), 1, 2, StringTable.Get(-1452523284), StringTable.Get(-1452522054), StringTable.Get(-1452523314), string.Empty, string.Empty, StringTable.Get(-1452523338), 1805);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452523165), 1, 2, StringTable.Get(-1452523156), StringTable.Get(-1452523189), StringTable.Get(-1452522374), string.Empty, string.Empty, StringTable.Get(-1452523207), 1801);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452519693), 1, 2, StringTable.Get(-1452519684), StringTable.Get(-1452523189), StringTable.Get(-1452522374), string.Empty, string.Empty, StringTable.Get(-1452523207), 1800);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452519721), 1, 2, StringTable.Get(-1452519744), StringTable.Get(-1452519751), StringTable.Get(-1452519762), string.Empty, string.Empty, StringTable.Get(-1452519781), 1798);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452519599), 1, 2, StringTable.Get(-1452519614), StringTable.Get(-1452519751), StringTable.Get(-1452519762), string.Empty, string.Empty, StringTable.Get(-1452519617), 1799);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452519433), 1, 1, StringTable.Get(-1452519456), StringTable.Get(-1452518500), string.Empty, string.Empty, StringTable.Get(-1452519461), StringTable.Get(-1452519505), 2023);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452520834), 1, 2, StringTable.Get(-1452520849), StringTable.Get(-1452522054), StringTable.Get(-1452523314), string.Empty, string.Empty, StringTable.Get(-1452520890), 1810);
        // Column 2 can repeat across rows with different column 11 values, as this entry does with
        // later rows. Column 3 is 2 here, while most group 2 rows hold 1.
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452520580), 2, 1, StringTable.Get(-1452520849), StringTable.Get(-1452518500), string.Empty, string.Empty, StringTable.Get(-1452520595), StringTable.Get(-1452520627), 2092);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452520462), 1, 2, StringTable.Get(-1452520477), StringTable.Get(-1452521688), StringTable.Get(-1452520490), string.Empty, string.Empty, StringTable.Get(-1452520509), 1809);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452521359), 1, 2, StringTable.Get(-1452521374), StringTable.Get(-1452521688), StringTable.Get(-1452520490), string.Empty, string.Empty, StringTable.Get(-1452521379), 1808);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452521438), 1, 2, StringTable.Get(-1452521453), StringTable.Get(-1452522054), StringTable.Get(-1452523314), string.Empty, string.Empty, StringTable.Get(-1452521470), 1744);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452521256), 1, 2, StringTable.Get(-1452521271), StringTable.Get(-1452521305), StringTable.Get(-1452518508), string.Empty, string.Empty, StringTable.Get(-1452521324), 1667);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452509489), 1, 2, StringTable.Get(-1452509512), StringTable.Get(-1452522607), StringTable.Get(-1452518508), string.Empty, string.Empty, StringTable.Get(-1452509545), 1812);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452510021), 1, 2, StringTable.Get(-1452510044), StringTable.Get(-1452522607), StringTable.Get(-1452518508), string.Empty, string.Empty, StringTable.Get(-1452509545), 1813);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452510077), 1, 2, StringTable.Get(-1452510068), StringTable.Get(-1452522054), StringTable.Get(-1452509856), string.Empty, string.Empty, StringTable.Get(-1452509843), 1988);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452509879), 1, 2, StringTable.Get(-1452509894), StringTable.Get(-1452522366), StringTable.Get(-1452522124), string.Empty, string.Empty, StringTable.Get(-1452509908), 2003);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452509702), 1, 2, StringTable.Get(-1452509717), StringTable.Get(-1452522607), StringTable.Get(-1452518508), string.Empty, string.Empty, StringTable.Get(-1452509754), 1765);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452510608), 1, 2, StringTable.Get(-1452510623), StringTable.Get(-1452521688), StringTable.Get(-1452520490), string.Empty, string.Empty, StringTable.Get(-1452510635), 1771);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452510467), 1, 2, StringTable.Get(-1452510482), StringTable.Get(-1452522607), StringTable.Get(-1452518508), string.Empty, string.Empty, StringTable.Get(-1452522618), 1787);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452510517), 1, 2, StringTable.Get(-1452510540), StringTable.Get(-1452521982), StringTable.Get(-1452522074), string.Empty, string.Empty, StringTable.Get(-1452510574), 1807);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452510401), 1, 2, StringTable.Get(-1452510424), StringTable.Get(-1452521982), StringTable.Get(-1452522074), string.Empty, string.Empty, StringTable.Get(-1452510450), 1806);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452510294), 1, 2, StringTable.Get(-1452510309), StringTable.Get(-1452522607), StringTable.Get(-1452518508), string.Empty, string.Empty, StringTable.Get(-1452510323), 1785);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452511162), 1, 1, StringTable.Get(-1452511177), StringTable.Get(-1452518500), string.Empty, string.Empty, StringTable.Get(-1452511215), StringTable.Get(-1452510991), 1318);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452511057), 1, 1, StringTable.Get(-1452511080), StringTable.Get(-1452518500), string.Empty, string.Empty, StringTable.Get(-1452511092), StringTable.Get(-1452510876), 1975);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452510950), 1, 2, StringTable.Get(-1452510965), StringTable.Get(-1452522054), StringTable.Get(-1452523314), string.Empty, string.Empty, StringTable.Get(-1452510750), 1747);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452510786), 1, 2, StringTable.Get(-1452510801), StringTable.Get(-1452522366), StringTable.Get(-1452522124), string.Empty, string.Empty, StringTable.Get(-1452510842), 1986);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452507544), 1, 2, StringTable.Get(-1452507559), StringTable.Get(-1452522607), StringTable.Get(-1452518508), string.Empty, string.Empty, StringTable.Get(-1452507591), 1764);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452520580), 2, 1, StringTable.Get(-1452507416), StringTable.Get(-1452518500), string.Empty, string.Empty, StringTable.Get(-1452507454), StringTable.Get(-1452507486), 2085);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452507513), 1, 2, StringTable.Get(-1452507280), StringTable.Get(-1452507286), StringTable.Get(-1452518508), string.Empty, string.Empty, StringTable.Get(-1452507297), 1557);
        // These five rows share their column 2 and column 10 entries and carry consecutive column
        // 11 values from 2110 to 2114. They differ in columns 5 and 9, and column 3 drops from 2
        // to 1 in the last of them.
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452507360), 2, 1, StringTable.Get(-1452507375), StringTable.Get(-1452518500), string.Empty, string.Empty, StringTable.Get(-1452507382), StringTable.Get(-1452507193), 2110);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452507360), 2, 1, StringTable.Get(-1452507205), StringTable.Get(-1452518500), string.Empty, string.Empty, StringTable.Get(-1452507220), StringTable.Get(-1452507193), 2111);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452507360), 2, 1, StringTable.Get(-1452508055), StringTable.Get(-1452518500), string.Empty, string.Empty, StringTable.Get(-1452508094), StringTable.Get(-1452507193), 2112);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452507360), 2, 1, StringTable.Get(-1452508129), StringTable.Get(-1452518500), string.Empty, string.Empty, StringTable.Get(-1452507920), StringTable.Get(-1452507193), 2113);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452507360), 1, 1, StringTable.Get(-1452507955), StringTable.Get(-1452518500), string.Empty, string.Empty, StringTable.Get(-1452508009), StringTable.Get(-1452507193), 2114);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452511057), 1, 1, StringTable.Get(-1452507796), StringTable.Get(-1452518500), string.Empty, string.Empty, StringTable.Get(-1452507454), StringTable.Get(-1452507826), 1833);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452511057), 1, 1, StringTable.Get(-1452507655), StringTable.Get(-1452518500), string.Empty, string.Empty, StringTable.Get(-1452507685), StringTable.Get(-1452507826), 1834);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452507717), 1, 1, StringTable.Get(-1452507740), StringTable.Get(-1452518500), string.Empty, string.Empty, StringTable.Get(-1452507775), StringTable.Get(-1452508556), 1795);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452508668), 1, 1, StringTable.Get(-1452508427), StringTable.Get(-1452518500), string.Empty, string.Empty, StringTable.Get(-1452507775), StringTable.Get(-1452508453), 1638);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452508305), 1, 1, StringTable.Get(-1452508328), StringTable.Get(-1452518500), string.Empty, string.Empty, StringTable.Get(-1452507775), StringTable.Get(-1452508364), 2143);
        // Column 11 values are not unique: 1430 here also appears in a group 3 row, and the same
        // holds for 1638, 1421 and 1970.
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452508177), 1, 1, StringTable.Get(-1452508200), StringTable.Get(-1452518500), string.Empty, string.Empty, StringTable.Get(-1452511215), StringTable.Get(-1452508216), 1430);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452508282), 1, 1, StringTable.Get(-1452509065), StringTable.Get(-1452518500), string.Empty, string.Empty, StringTable.Get(-1452511215), StringTable.Get(-1452509077), 1829);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452509178), 1, 1, StringTable.Get(-1452508937), StringTable.Get(-1452518500), string.Empty, string.Empty, StringTable.Get(-1452511215), StringTable.Get(-1452509077), 1830);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452508949), 1, 1, StringTable.Get(-1452508972), StringTable.Get(-1452518500), string.Empty, string.Empty, StringTable.Get(-1452511215), StringTable.Get(-1452508977), 2022);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452511057), 1, 1, StringTable.Get(-1452508850), StringTable.Get(-1452518500), string.Empty, string.Empty, StringTable.Get(-1452508885), StringTable.Get(-1452508924), 2099);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452511057), 1, 1, StringTable.Get(-1452508728), StringTable.Get(-1452518500), string.Empty, string.Empty, StringTable.Get(-1452508764), StringTable.Get(-1452508771), 1745);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452511057), 2, 1, StringTable.Get(-1452513733), StringTable.Get(-1452518500), string.Empty, string.Empty, StringTable.Get(-1452508885), StringTable.Get(-1452513752), 1789);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452511057), 2, 1, StringTable.Get(-1452513582), StringTable.Get(-1452518500), string.Empty, string.Empty, StringTable.Get(-1452513600), StringTable.Get(-1452513625), 1749);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452520580), 2, 1, StringTable.Get(-1452513468), StringTable.Get(-1452518500), string.Empty, string.Empty, StringTable.Get(-1452513478), StringTable.Get(-1452513510), 1794);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452519433), 1, 1, StringTable.Get(-1452513342), StringTable.Get(-1452518500), string.Empty, string.Empty, StringTable.Get(-1452513348), StringTable.Get(-1452513404), 1756);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452519433), 1, 1, StringTable.Get(-1452514264), StringTable.Get(-1452518500), string.Empty, string.Empty, StringTable.Get(-1452514294), StringTable.Get(-1452514072), 2021);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452513964), 1, 2, StringTable.Get(-1452513979), StringTable.Get(-1452518500), string.Empty, string.Empty, StringTable.Get(-1452511215), StringTable.Get(-1452514030), 2033);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452511057), 1, 1, StringTable.Get(-1452513912), StringTable.Get(-1452518500), string.Empty, string.Empty, StringTable.Get(-1452514706), StringTable.Get(-1452507193), 1815);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452511057), 2, 1, StringTable.Get(-1452514746), StringTable.Get(-1452518500), string.Empty, string.Empty, StringTable.Get(-1452514758), StringTable.Get(-1452514771), 1857);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452511057), 2, 1, StringTable.Get(-1452514623), StringTable.Get(-1452518500), string.Empty, string.Empty, StringTable.Get(-1452514628), StringTable.Get(-1452514682), 1859);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452511057), 2, 1, StringTable.Get(-1452514504), StringTable.Get(-1452518500), string.Empty, string.Empty, StringTable.Get(-1452514533), StringTable.Get(-1452514307), 1860);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452511057), 2, 1, StringTable.Get(-1452514409), StringTable.Get(-1452518500), string.Empty, string.Empty, StringTable.Get(-1452515211), StringTable.Get(-1452515242), 1858);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452520580), 2, 1, StringTable.Get(-1452515079), StringTable.Get(-1452518500), string.Empty, string.Empty, StringTable.Get(-1452515092), StringTable.Get(-1452507193), 1220);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452515124), 1, 1, StringTable.Get(-1452515139), StringTable.Get(-1452518500), string.Empty, string.Empty, StringTable.Get(-1452507775), StringTable.Get(-1452515200), 1421);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452514995), 2, 1, StringTable.Get(-1452515010), StringTable.Get(-1452518500), string.Empty, string.Empty, StringTable.Get(-1452507775), StringTable.Get(-1452507193), 1873);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452515045), 1, 2, StringTable.Get(-1452515068), StringTable.Get(-1452522054), StringTable.Get(-1452509856), string.Empty, StringTable.Get(-1452507775), StringTable.Get(-1452507193), 1869);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452514846), 1, 2, StringTable.Get(-1452514861), StringTable.Get(-1452521982), StringTable.Get(-1452522074), string.Empty, string.Empty, StringTable.Get(-1452514872), 1870);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452511057), 1, 1, StringTable.Get(-1452511641), StringTable.Get(-1452518500), string.Empty, string.Empty, StringTable.Get(-1452511651), StringTable.Get(-1452507193), 1922);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452511691), 1, 1, StringTable.Get(-1452511706), StringTable.Get(-1452518500), string.Empty, string.Empty, StringTable.Get(-1452507775), StringTable.Get(-1452507193), 2145);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452511057), 1, 1, StringTable.Get(-1452511743), StringTable.Get(-1452518500), string.Empty, string.Empty, StringTable.Get(-1452511499), StringTable.Get(-1452507193), 1974);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452511525), 1, 1, StringTable.Get(-1452511548), StringTable.Get(-1452518500), string.Empty, string.Empty, StringTable.Get(-1452507775), StringTable.Get(-1452507193), 1970);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452508282), 1, 1, StringTable.Get(-1452511556), StringTable.Get(-1452522054), StringTable.Get(-1452523314), string.Empty, string.Empty, StringTable.Get(-1452507193), 2037);
        Records.Rows.Add(2, StringTable.Get(-1452517185), StringTable.Get(-1452511570), 1, 1, StringTable.Get(-1452511585), StringTable.Get(-1452511604), StringTable.Get(-1452522818), string.Empty, string.Empty, StringTable.Get(-1452507193), 2062);
        // Group 3 rows all hold 1 in column 3 and 2 in column 4, put their text in column 8, and
        // leave columns 7 and 9 empty.
        Records.Rows.Add(3, StringTable.Get(-1452517185), StringTable.Get(-1452511368), 1, 2, StringTable.Get(-1452508200), StringTable.Get(-1452517063), string.Empty, StringTable.Get(-1452511378), string.Empty, StringTable.Get(-1452511397), 1430);
        Records.Rows.Add(3, StringTable.Get(-1452517185), StringTable.Get(-1452511274), 1, 2, StringTable.Get(-1452511292), StringTable.Get(-1452517063), string.Empty, StringTable.Get(-1452511302), string.Empty, StringTable.Get(-1452511397), 2168);
        Records.Rows.Add(3, StringTable.Get(-1452517185), StringTable.Get(-1452511321), 1, 2, StringTable.Get(-1452511339), StringTable.Get(-1452517063), string.Empty, StringTable.Get(-1452511345), string.Empty, StringTable.Get(-1452511397), 2160);
        Records.Rows.Add(3, StringTable.Get(-1452517185), StringTable.Get(-1452512140), 1, 2, StringTable.Get(-1452512150), StringTable.Get(-1452517063), string.Empty, StringTable.Get(-1452511345), string.Empty, StringTable.Get(-1452511397), 1729);
        Records.Rows.Add(3, StringTable.Get(-1452517185), StringTable.Get(-1452512185), 1, 2, StringTable.Get(-1452512203), StringTable.Get(-1452517063), string.Empty, StringTable.Get(-1452511345), string.Empty, StringTable.Get(-1452511397), 1961);
        Records.Rows.Add(3, StringTable.Get(-1452517185), StringTable.Get(-1452512234), 1, 2, StringTable.Get(-1452523284), StringTable.Get(-1452517063), string.Empty, StringTable.Get(-1452512252), string.Empty, StringTable.Get(-1452511397), 1232);
        Records.Rows.Add(3, StringTable.Get(-1452517185), StringTable.Get(-1452512015), 1, 2, StringTable.Get(-1452509065), StringTable.Get(-1452517063), string.Empty, StringTable.Get(-1452512025), string.Empty, StringTable.Get(-1452512020), 2117);
        Records.Rows.Add(3, StringTable.Get(-1452517185), StringTable.Get(-1452511922), 1, 2, StringTable.Get(-1452511940), StringTable.Get(-1452517063), string.Empty, StringTable.Get(-1452512252), string.Empty, StringTable.Get(-1452511971), 2101);
        Records.Rows.Add(3, StringTable.Get(-1452517185), StringTable.Get(-1452511794), 1, 2, StringTable.Get(-1452511812), StringTable.Get(-1452511848), string.Empty, StringTable.Get(-1452511862), string.Empty, StringTable.Get(-1452512649), 1638);
        Records.Rows.Add(3, StringTable.Get(-1452517185), StringTable.Get(-1452512712), 1, 2, StringTable.Get(-1452512722), StringTable.Get(-1452511848), string.Empty, StringTable.Get(-1452512758), string.Empty, StringTable.Get(-1452511397), 2132);
        Records.Rows.Add(3, StringTable.Get(-1452517185), StringTable.Get(-1452512521), 1, 2, StringTable.Get(-1452512539), StringTable.Get(-1452511848), string.Empty, StringTable.Get(-1452512252), string.Empty, StringTable.Get(-1452511397), 1421);
        Records.Rows.Add(3, StringTable.Get(-1452517185), StringTable.Get(-1452512549), 1, 2, StringTable.Get(-1452512567), StringTable.Get(-1452511848), string.Empty, StringTable.Get(-1452512252), string.Empty, StringTable.Get(-1452511397), 1624);
        Records.Rows.Add(3, StringTable.Get(-1452517185), StringTable.Get(-1452512599), 1, 2, StringTable.Get(-1452512609), StringTable.Get(-1452511848), string.Empty, StringTable.Get(-1452512252), string.Empty, StringTable.Get(-1452511397), 1970);
        Records.Rows.Add(3, StringTable.Get(-1452517185), StringTable.Get(-1452512391), 1, 2, StringTable.Get(-1452512401), StringTable.Get(-1452511848), string.Empty, StringTable.Get(-1452512442), string.Empty, StringTable.Get(-1452511397), 1874);
        Records.Rows.Add(3, StringTable.Get(-1452517185), StringTable.Get(-1452512461), 1, 2, StringTable.Get(-1452512479), StringTable.Get(-1452517063), string.Empty, StringTable.Get(-1452512252), string.Empty, StringTable.Get(-1452511397), 2094);
        Records.Rows.Add(3, StringTable.Get(-1452517185), StringTable.Get(-1452512484), 1, 2, StringTable.Get(-1452508937), StringTable.Get(-1452517063), string.Empty, StringTable.Get(-1452512270), string.Empty, StringTable.Get(-1452512257), 2118);
        // This is the last literal row. Rows keep their insertion order, so code that indexes
        // Records.Rows by position sees group 1 first, then group 2, then group 3.
        Records.Rows.Add(3, StringTable.Get(-1452517185), StringTable.Get(-1452513190), 1, 2, StringTable.Get(-1452513979), StringTable.Get(-1452517063), string.Empty, StringTable.Get(-1452511302), string.Empty, StringTable.Get(-1452514030), 1925);
    }
}
