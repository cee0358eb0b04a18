/*
 * Builds five in-memory DataTables, fills most of them from text held in StringTable, and exposes
 * them through public fields. The constructor runs BuildTables first. BuildTables defines every
 * column, adds the fixed rows of FirstTable and CodeTable, and sets the XOR key in buffer. Only
 * after that can LoadRecords and LoadAliases run, because both add rows to those tables and
 * LoadRecords also needs the key. Each record entry goes from StringTable.Get through DecodeText
 * into AddRecord, which splits it on separators, converts the fields with ByteFormatter and
 * appends one row. AddAlias handles alias entries with the same split-and-convert steps, and
 * ImportAliasLine feeds it raw, undecoded text.
 */
using System;
using System.Data;
using System.Text;

public sealed partial class TableLoader
{
	/// <summary>
	/// Delimiter set that AddRecord and AddAlias both use for every entry, so changing it changes
	/// how all entries split. If it is null or empty, String.Split splits on white-space characters
	/// instead.
	/// </summary>
	private char[] separators;
	/// <summary>
	/// Two columns, int then string, with four fixed rows keyed 1 to 4 that BuildTables adds. Its
	/// int column takes its name from the same StringTable entry as RecordTable's second column.
	/// </summary>
	public DataTable FirstTable;
	/// <summary>
	/// Four columns (int, int, string, string), filled only by LoadRecords through AddRecord. A
	/// failed load leaves the rows that were added before the failing entry.
	/// </summary>
	public DataTable RecordTable;
	/// <summary>
	/// Two columns, int then string, with eleven fixed rows from BuildTables whose text all passes
	/// through Localizer.Translate.
	/// </summary>
	public DataTable CodeTable;
	/// <summary>
	/// BuildTables defines its eleven columns and adds no rows to it.
	/// </summary>
	public DataTable Destination;
	/// <summary>
	/// Three columns (string, string, int), filled through AddAlias. Its first and third columns
	/// share their names with Destination's fifth and eleventh columns.
	/// </summary>
	public DataTable AliasTable;
	/// <summary>
	/// XOR key for DecodeText, taken from Logger.DataKey in BuildTables. Until BuildTables runs it is
	/// null, and DecodeText would throw NullReferenceException on its first byte.
	/// </summary>
	private byte[] buffer;

	/// <summary>
	/// Builds the tables, then fills RecordTable and AliasTable from the built-in entries. An
	/// entry that does not parse ends the filling of its table; that is logged, the table leaves
	/// load mode and keeps what loaded.
	/// </summary>
	public TableLoader()
	{
		// Runs outside any try, so a failure while building the tables leaves the constructor with
		// the exception and no instance is made. It must come first because the two loads add rows
		// to the tables it creates, and DecodeText reads the key it sets.
		BuildTables();
		try
		{
			// Its own try block means a bad record entry does not stop LoadAliases from running
			// afterwards.
			LoadRecords();
		}
		catch (Exception ex)
		{
			// Only the message text goes to the log, with 2 as the second argument, while the
			// start-of-load message in LoadRecords passes 0. The stack trace is not written.
			Logger.Write(ex.Message, 2);
			// Needed because LoadRecords calls EndLoadData only as its last step, and an exception
			// skips that step.
			RecordTable.EndLoadData();
		}
		try
		{
			// Runs even when LoadRecords failed, since that failure was caught above.
			LoadAliases();
		}
		catch (Exception ex)
		{
			Logger.Write(ex.Message, 2);
			AliasTable.EndLoadData();
		}
	}

	/// <summary>
	/// Parses one decoded record and appends it to RecordTable as four columns: int, int, string,
	/// string. At least four fields are needed, because fields[1] to fields[3] are read without a
	/// length check and fewer fields throw IndexOutOfRangeException. Fields past the fourth are
	/// ignored.
	/// </summary>
	private void AddRecord(string line, int skipFieldCount)
	{
		// Splitting the decoded text, not its hex form, means the separators must appear in the
		// plaintext.
		string[] fields = line.Split(separators);
		// A record whose field count equals skipFieldCount is skipped, not added. AddEncodedRecord
		// passes 0, so this only drops a split that returned no fields at all.
		if (skipFieldCount == fields.Length)
		{
			// Example with skipFieldCount 2: a line that splits into two fields returns here. One
			// field goes on and throws at fields[1], and three fields go on and throw at
			// fields[3].
			return;
		}
		DataRowCollection rows = RecordTable.Rows;
		// The array has one slot per RecordTable column, in the column order BuildTables set. An
		// array longer than the column list makes Rows.Add throw ArgumentException.
		object[] row = new object[4];
		// The first two fields go through ToNumber and the last two through ToText. Each result
		// must convert to its column type (int for row[0] and row[1], string for row[2] and row[3]),
		// or Rows.Add throws.
		row[0] = ByteFormatter.ToNumber(fields[0]);
		row[1] = ByteFormatter.ToNumber(fields[1]);
		row[2] = ByteFormatter.ToText(fields[2]);
		row[3] = ByteFormatter.ToText(fields[3]);
		// Appends at the end, so rows keep the order of the calls in LoadRecords. While
		// LoadRecords holds the table in load mode, constraint checks and index upkeep wait until
		// EndLoadData.
		rows.Add(row);
	}

	/// <summary>
	/// Decoding comes before splitting, so separators and field positions refer to the decoded
	/// text, and every entry is decoded with the one key in buffer.
	/// </summary>
	private void AddEncodedRecord(string line)
	{
		AddRecord(DecodeText(line), 0);
	}

	/// <summary>
	/// Parses one alias entry and appends it to AliasTable as three columns: string, string, int.
	/// At least three fields are needed; fewer throw IndexOutOfRangeException, and a third field
	/// that is not a number throws FormatException. Fields past the third are ignored.
	/// </summary>
	private void AddAlias(string line, int skipFieldCount)
	{
		// Text is split as given, so for ImportAliasLine the delimiters must appear in the raw
		// line rather than only after decoding.
		string[] fields = line.Split(separators);
		// As in AddRecord, only a split with exactly skipFieldCount fields is skipped.
		if (skipFieldCount == fields.Length)
		{
			return;
		}
		DataRowCollection rows = AliasTable.Rows;
		// The three values follow AliasTable's column order from BuildTables: two strings, then an
		// int.
		object[] row = new object[3];
		row[0] = ByteFormatter.ToText(fields[0]);
		row[1] = ByteFormatter.ToText(fields[1]);
		// ToNumber's result must convert to int for the third column, or Rows.Add throws.
		row[2] = ByteFormatter.ToNumber(fields[2]);
		// Each alias is appended at the end, so table order follows call order.
		rows.Add(row);
	}

	/// <summary>
	/// Adds one alias entry as it is, without decoding, like ImportDestinationLine.
	/// </summary>
	private void ImportAliasLine(string line)
	{
		// Passing 0 means the field-count check in AddAlias skips only a split with no fields. Any
		// other line is either added or throws.
		AddAlias(line, 0);
	}

	/// <summary>
	/// Fills RecordTable from 459 fixed StringTable entries, one AddEncodedRecord call each, in a
	/// fixed order that becomes the row order. There is no catch here, so the first failing entry
	/// stops the method and leaves the rows already added.
	/// </summary>
	private void LoadRecords()
	{
		// Logged before load mode starts, so this line appears even if the first entry fails.
		Logger.Write(StringTable.Get(-1453050376), 0);
		// BeginLoadData turns off notifications, index upkeep and constraint checks for the bulk
		// insert, and EndLoadData turns them back on. If any AddEncodedRecord throws, EndLoadData
		// is not reached here; the constructor then ends the load mode.
		RecordTable.BeginLoadData();
		// Each call fetches one entry, decodes it with buffer and appends one row. Entries after a
		// failing one are never read.
		AddEncodedRecord(StringTable.Get(-1453050391));
		AddEncodedRecord(StringTable.Get(-1453050420));
		AddEncodedRecord(StringTable.Get(-1453050491));
		AddEncodedRecord(StringTable.Get(-1453051288));
		AddEncodedRecord(StringTable.Get(-1453051359));
		AddEncodedRecord(StringTable.Get(-1453051146));
		AddEncodedRecord(StringTable.Get(-1453051187));
		AddEncodedRecord(StringTable.Get(-1453051260));
		AddEncodedRecord(StringTable.Get(-1453051025));
		AddEncodedRecord(StringTable.Get(-1453051096));
		AddEncodedRecord(StringTable.Get(-1453050903));
		AddEncodedRecord(StringTable.Get(-1453050966));
		AddEncodedRecord(StringTable.Get(-1453051797));
		AddEncodedRecord(StringTable.Get(-1453051870));
		AddEncodedRecord(StringTable.Get(-1453051893));
		AddEncodedRecord(StringTable.Get(-1453051710));
		AddEncodedRecord(StringTable.Get(-1453051733));
		AddEncodedRecord(StringTable.Get(-1453051550));
		AddEncodedRecord(StringTable.Get(-1453051593));
		AddEncodedRecord(StringTable.Get(-1453051634));
		AddEncodedRecord(StringTable.Get(-1453051451));
		AddEncodedRecord(StringTable.Get(-1453051480));
		AddEncodedRecord(StringTable.Get(-1453048209));
		AddEncodedRecord(StringTable.Get(-1453048274));
		AddEncodedRecord(StringTable.Get(-1453048083));
		AddEncodedRecord(StringTable.Get(-1453048148));
		AddEncodedRecord(StringTable.Get(-1453047959));
		AddEncodedRecord(StringTable.Get(-1453048056));
		AddEncodedRecord(StringTable.Get(-1453047889));
		AddEncodedRecord(StringTable.Get(-1453048744));
		AddEncodedRecord(StringTable.Get(-1453048591));
		AddEncodedRecord(StringTable.Get(-1453048668));
		AddEncodedRecord(StringTable.Get(-1453048481));
		AddEncodedRecord(StringTable.Get(-1453048328));
		AddEncodedRecord(StringTable.Get(-1453048431));
		AddEncodedRecord(StringTable.Get(-1453049244));
		AddEncodedRecord(StringTable.Get(-1453049289));
		AddEncodedRecord(StringTable.Get(-1453049342));
		AddEncodedRecord(StringTable.Get(-1453049131));
		AddEncodedRecord(StringTable.Get(-1453049184));
		AddEncodedRecord(StringTable.Get(-1453048965));
		AddEncodedRecord(StringTable.Get(-1453049022));
		AddEncodedRecord(StringTable.Get(-1453049055));
		AddEncodedRecord(StringTable.Get(-1453049084));
		AddEncodedRecord(StringTable.Get(-1453048891));
		AddEncodedRecord(StringTable.Get(-1453048954));
		AddEncodedRecord(StringTable.Get(-1453049763));
		AddEncodedRecord(StringTable.Get(-1453049826));
		AddEncodedRecord(StringTable.Get(-1453049643));
		AddEncodedRecord(StringTable.Get(-1453049702));
		AddEncodedRecord(StringTable.Get(-1453049511));
		AddEncodedRecord(StringTable.Get(-1453049596));
		AddEncodedRecord(StringTable.Get(-1453049417));
		AddEncodedRecord(StringTable.Get(-1453054344));
		AddEncodedRecord(StringTable.Get(-1453054423));
		AddEncodedRecord(StringTable.Get(-1453054252));
		AddEncodedRecord(StringTable.Get(-1453054331));
		AddEncodedRecord(StringTable.Get(-1453054154));
		AddEncodedRecord(StringTable.Get(-1453053979));
		AddEncodedRecord(StringTable.Get(-1453054064));
		AddEncodedRecord(StringTable.Get(-1453054903));
		AddEncodedRecord(StringTable.Get(-1453054734));
		AddEncodedRecord(StringTable.Get(-1453054805));
		AddEncodedRecord(StringTable.Get(-1453054636));
		AddEncodedRecord(StringTable.Get(-1453054715));
		AddEncodedRecord(StringTable.Get(-1453054556));
		AddEncodedRecord(StringTable.Get(-1453055423));
		AddEncodedRecord(StringTable.Get(-1453055264));
		AddEncodedRecord(StringTable.Get(-1453055359));
		AddEncodedRecord(StringTable.Get(-1453055170));
		AddEncodedRecord(StringTable.Get(-1453055009));
		AddEncodedRecord(StringTable.Get(-1453055874));
		AddEncodedRecord(StringTable.Get(-1453055975));
		AddEncodedRecord(StringTable.Get(-1453055764));
		AddEncodedRecord(StringTable.Get(-1453055821));
		AddEncodedRecord(StringTable.Get(-1453055842));
		AddEncodedRecord(StringTable.Get(-1453055659));
		AddEncodedRecord(StringTable.Get(-1453055712));
		AddEncodedRecord(StringTable.Get(-1453055489));
		AddEncodedRecord(StringTable.Get(-1453055584));
		AddEncodedRecord(StringTable.Get(-1453052299));
		AddEncodedRecord(StringTable.Get(-1453052352));
		AddEncodedRecord(StringTable.Get(-1453052391));
		AddEncodedRecord(StringTable.Get(-1453052194));
		AddEncodedRecord(StringTable.Get(-1453052259));
		AddEncodedRecord(StringTable.Get(-1453052072));
		AddEncodedRecord(StringTable.Get(-1453052159));
		AddEncodedRecord(StringTable.Get(-1453051958));
		AddEncodedRecord(StringTable.Get(-1453052809));
		AddEncodedRecord(StringTable.Get(-1453052890));
		AddEncodedRecord(StringTable.Get(-1453052713));
		AddEncodedRecord(StringTable.Get(-1453052800));
		AddEncodedRecord(StringTable.Get(-1453052595));
		AddEncodedRecord(StringTable.Get(-1453052464));
		AddEncodedRecord(StringTable.Get(-1453053327));
		AddEncodedRecord(StringTable.Get(-1453053420));
		AddEncodedRecord(StringTable.Get(-1453053251));
		AddEncodedRecord(StringTable.Get(-1453053118));
		AddEncodedRecord(StringTable.Get(-1453052949));
		AddEncodedRecord(StringTable.Get(-1453053042));
		AddEncodedRecord(StringTable.Get(-1453053931));
		AddEncodedRecord(StringTable.Get(-1453053768));
		AddEncodedRecord(StringTable.Get(-1453053585));
		AddEncodedRecord(StringTable.Get(-1453053668));
		AddEncodedRecord(StringTable.Get(-1453053517));
		AddEncodedRecord(StringTable.Get(-1453009284));
		AddEncodedRecord(StringTable.Get(-1453009351));
		AddEncodedRecord(StringTable.Get(-1453009396));
		AddEncodedRecord(StringTable.Get(-1453009207));
		AddEncodedRecord(StringTable.Get(-1453009040));
		AddEncodedRecord(StringTable.Get(-1453009089));
		AddEncodedRecord(StringTable.Get(-1453008900));
		AddEncodedRecord(StringTable.Get(-1453008981));
		AddEncodedRecord(StringTable.Get(-1453009816));
		AddEncodedRecord(StringTable.Get(-1453009897));
		AddEncodedRecord(StringTable.Get(-1453009698));
		AddEncodedRecord(StringTable.Get(-1453009539));
		AddEncodedRecord(StringTable.Get(-1453009642));
		AddEncodedRecord(StringTable.Get(-1453009463));
		AddEncodedRecord(StringTable.Get(-1453010322));
		AddEncodedRecord(StringTable.Get(-1453010419));
		AddEncodedRecord(StringTable.Get(-1453010228));
		AddEncodedRecord(StringTable.Get(-1453010293));
		AddEncodedRecord(StringTable.Get(-1453010124));
		AddEncodedRecord(StringTable.Get(-1453009947));
		AddEncodedRecord(StringTable.Get(-1453010004));
		AddEncodedRecord(StringTable.Get(-1453010859));
		AddEncodedRecord(StringTable.Get(-1453010916));
		AddEncodedRecord(StringTable.Get(-1453010739));
		AddEncodedRecord(StringTable.Get(-1453010562));
		AddEncodedRecord(StringTable.Get(-1453010675));
		AddEncodedRecord(StringTable.Get(-1453010534));
		AddEncodedRecord(StringTable.Get(-1453007317));
		AddEncodedRecord(StringTable.Get(-1453007174));
		AddEncodedRecord(StringTable.Get(-1453007035));
		AddEncodedRecord(StringTable.Get(-1453006894));
		AddEncodedRecord(StringTable.Get(-1453006965));
		AddEncodedRecord(StringTable.Get(-1453007810));
		AddEncodedRecord(StringTable.Get(-1453007659));
		AddEncodedRecord(StringTable.Get(-1453007514));
		AddEncodedRecord(StringTable.Get(-1453007579));
		AddEncodedRecord(StringTable.Get(-1453007386));
		AddEncodedRecord(StringTable.Get(-1453007451));
		AddEncodedRecord(StringTable.Get(-1453008278));
		AddEncodedRecord(StringTable.Get(-1453008361));
		AddEncodedRecord(StringTable.Get(-1453008188));
		AddEncodedRecord(StringTable.Get(-1453008241));
		AddEncodedRecord(StringTable.Get(-1453008050));
		AddEncodedRecord(StringTable.Get(-1453007887));
		AddEncodedRecord(StringTable.Get(-1453007924));
		AddEncodedRecord(StringTable.Get(-1453008773));
		AddEncodedRecord(StringTable.Get(-1453008840));
		AddEncodedRecord(StringTable.Get(-1453008669));
		AddEncodedRecord(StringTable.Get(-1453008722));
		AddEncodedRecord(StringTable.Get(-1453008551));
		AddEncodedRecord(StringTable.Get(-1453008636));
		AddEncodedRecord(StringTable.Get(-1453008463));
		AddEncodedRecord(StringTable.Get(-1453013380));
		AddEncodedRecord(StringTable.Get(-1453013481));
		AddEncodedRecord(StringTable.Get(-1453013302));
		AddEncodedRecord(StringTable.Get(-1453013121));
		AddEncodedRecord(StringTable.Get(-1453013230));
		AddEncodedRecord(StringTable.Get(-1453013071));
		AddEncodedRecord(StringTable.Get(-1453013952));
		AddEncodedRecord(StringTable.Get(-1453013807));
		AddEncodedRecord(StringTable.Get(-1453013634));
		AddEncodedRecord(StringTable.Get(-1453013755));
		AddEncodedRecord(StringTable.Get(-1453013614));
		AddEncodedRecord(StringTable.Get(-1453014485));
		AddEncodedRecord(StringTable.Get(-1453014298));
		AddEncodedRecord(StringTable.Get(-1453014337));
		AddEncodedRecord(StringTable.Get(-1453014148));
		AddEncodedRecord(StringTable.Get(-1453014239));
		AddEncodedRecord(StringTable.Get(-1453014062));
		AddEncodedRecord(StringTable.Get(-1453014121));
		AddEncodedRecord(StringTable.Get(-1453014956));
		AddEncodedRecord(StringTable.Get(-1453015039));
		AddEncodedRecord(StringTable.Get(-1453014844));
		AddEncodedRecord(StringTable.Get(-1453014883));
		AddEncodedRecord(StringTable.Get(-1453014728));
		AddEncodedRecord(StringTable.Get(-1453014583));
		AddEncodedRecord(StringTable.Get(-1453011376));
		AddEncodedRecord(StringTable.Get(-1453011209));
		AddEncodedRecord(StringTable.Get(-1453011328));
		AddEncodedRecord(StringTable.Get(-1453011139));
		AddEncodedRecord(StringTable.Get(-1453011002));
		AddEncodedRecord(StringTable.Get(-1453011869));
		AddEncodedRecord(StringTable.Get(-1453011938));
		AddEncodedRecord(StringTable.Get(-1453011785));
		AddEncodedRecord(StringTable.Get(-1453011604));
		AddEncodedRecord(StringTable.Get(-1453011697));
		AddEncodedRecord(StringTable.Get(-1453011564));
		AddEncodedRecord(StringTable.Get(-1453012441));
		AddEncodedRecord(StringTable.Get(-1453012284));
		AddEncodedRecord(StringTable.Get(-1453012137));
		AddEncodedRecord(StringTable.Get(-1453011998));
		AddEncodedRecord(StringTable.Get(-1453012081));
		AddEncodedRecord(StringTable.Get(-1453012966));
		AddEncodedRecord(StringTable.Get(-1453012801));
		AddEncodedRecord(StringTable.Get(-1453012662));
		AddEncodedRecord(StringTable.Get(-1453012523));
		AddEncodedRecord(StringTable.Get(-1453001118));
		AddEncodedRecord(StringTable.Get(-1453000969));
		AddEncodedRecord(StringTable.Get(-1453001064));
		AddEncodedRecord(StringTable.Get(-1453000921));
		AddEncodedRecord(StringTable.Get(-1453000776));
		AddEncodedRecord(StringTable.Get(-1453001625));
		AddEncodedRecord(StringTable.Get(-1453001702));
		AddEncodedRecord(StringTable.Get(-1453001533));
		AddEncodedRecord(StringTable.Get(-1453001360));
		AddEncodedRecord(StringTable.Get(-1453001433));
		AddEncodedRecord(StringTable.Get(-1453001240));
		AddEncodedRecord(StringTable.Get(-1453001321));
		AddEncodedRecord(StringTable.Get(-1453002170));
		AddEncodedRecord(StringTable.Get(-1453001997));
		AddEncodedRecord(StringTable.Get(-1453002078));
		AddEncodedRecord(StringTable.Get(-1453001875));
		AddEncodedRecord(StringTable.Get(-1453001968));
		AddEncodedRecord(StringTable.Get(-1453001785));
		AddEncodedRecord(StringTable.Get(-1453002634));
		AddEncodedRecord(StringTable.Get(-1453002715));
		AddEncodedRecord(StringTable.Get(-1453002558));
		AddEncodedRecord(StringTable.Get(-1453002389));
		AddEncodedRecord(StringTable.Get(-1453002256));
		AddEncodedRecord(StringTable.Get(-1453002363));
		AddEncodedRecord(StringTable.Get(-1452999150));
		AddEncodedRecord(StringTable.Get(-1452999003));
		AddEncodedRecord(StringTable.Get(-1452998870));
		AddEncodedRecord(StringTable.Get(-1452998725));
		AddEncodedRecord(StringTable.Get(-1452999612));
		AddEncodedRecord(StringTable.Get(-1452999467));
		AddEncodedRecord(StringTable.Get(-1452999552));
		AddEncodedRecord(StringTable.Get(-1452999351));
		AddEncodedRecord(StringTable.Get(-1452999414));
		AddEncodedRecord(StringTable.Get(-1452999253));
		AddEncodedRecord(StringTable.Get(-1453000140));
		AddEncodedRecord(StringTable.Get(-1452999973));
		AddEncodedRecord(StringTable.Get(-1452999816));
		AddEncodedRecord(StringTable.Get(-1452999925));
		AddEncodedRecord(StringTable.Get(-1452999808));
		AddEncodedRecord(StringTable.Get(-1453000659));
		AddEncodedRecord(StringTable.Get(-1453000524));
		AddEncodedRecord(StringTable.Get(-1453000371));
		AddEncodedRecord(StringTable.Get(-1453000230));
		AddEncodedRecord(StringTable.Get(-1453000311));
		AddEncodedRecord(StringTable.Get(-1453005252));
		AddEncodedRecord(StringTable.Get(-1453005097));
		AddEncodedRecord(StringTable.Get(-1453005184));
		AddEncodedRecord(StringTable.Get(-1453004987));
		AddEncodedRecord(StringTable.Get(-1453004830));
		AddEncodedRecord(StringTable.Get(-1453004895));
		AddEncodedRecord(StringTable.Get(-1453005716));
		AddEncodedRecord(StringTable.Get(-1453005809));
		AddEncodedRecord(StringTable.Get(-1453005654));
		AddEncodedRecord(StringTable.Get(-1453005473));
		AddEncodedRecord(StringTable.Get(-1453005564));
		AddEncodedRecord(StringTable.Get(-1453005385));
		AddEncodedRecord(StringTable.Get(-1453006228));
		AddEncodedRecord(StringTable.Get(-1453006311));
		AddEncodedRecord(StringTable.Get(-1453006134));
		AddEncodedRecord(StringTable.Get(-1453005961));
		AddEncodedRecord(StringTable.Get(-1453006048));
		AddEncodedRecord(StringTable.Get(-1453005825));
		AddEncodedRecord(StringTable.Get(-1453005902));
		AddEncodedRecord(StringTable.Get(-1453006725));
		AddEncodedRecord(StringTable.Get(-1453006798));
		AddEncodedRecord(StringTable.Get(-1453006835));
		AddEncodedRecord(StringTable.Get(-1453006650));
		AddEncodedRecord(StringTable.Get(-1453006691));
		AddEncodedRecord(StringTable.Get(-1453006506));
		AddEncodedRecord(StringTable.Get(-1453006571));
		AddEncodedRecord(StringTable.Get(-1453006380));
		AddEncodedRecord(StringTable.Get(-1453006437));
		AddEncodedRecord(StringTable.Get(-1453003180));
		AddEncodedRecord(StringTable.Get(-1453003237));
		AddEncodedRecord(StringTable.Get(-1453003046));
		AddEncodedRecord(StringTable.Get(-1453003135));
		AddEncodedRecord(StringTable.Get(-1453002936));
		AddEncodedRecord(StringTable.Get(-1453002761));
		AddEncodedRecord(StringTable.Get(-1453002832));
		AddEncodedRecord(StringTable.Get(-1453003663));
		AddEncodedRecord(StringTable.Get(-1453003726));
		AddEncodedRecord(StringTable.Get(-1453003763));
		AddEncodedRecord(StringTable.Get(-1453003594));
		AddEncodedRecord(StringTable.Get(-1453003393));
		AddEncodedRecord(StringTable.Get(-1453003502));
		AddEncodedRecord(StringTable.Get(-1453003307));
		AddEncodedRecord(StringTable.Get(-1453003386));
		AddEncodedRecord(StringTable.Get(-1453004233));
		AddEncodedRecord(StringTable.Get(-1453004078));
		AddEncodedRecord(StringTable.Get(-1453004119));
		AddEncodedRecord(StringTable.Get(-1453003908));
		AddEncodedRecord(StringTable.Get(-1453003983));
		AddEncodedRecord(StringTable.Get(-1453004024));
		AddEncodedRecord(StringTable.Get(-1453003853));
		AddEncodedRecord(StringTable.Get(-1453003900));
		AddEncodedRecord(StringTable.Get(-1453004719));
		AddEncodedRecord(StringTable.Get(-1453004796));
		AddEncodedRecord(StringTable.Get(-1453004615));
		AddEncodedRecord(StringTable.Get(-1453004436));
		AddEncodedRecord(StringTable.Get(-1453004543));
		AddEncodedRecord(StringTable.Get(-1453004364));
		AddEncodedRecord(StringTable.Get(-1453025687));
		AddEncodedRecord(StringTable.Get(-1453025764));
		AddEncodedRecord(StringTable.Get(-1453025615));
		AddEncodedRecord(StringTable.Get(-1453025438));
		AddEncodedRecord(StringTable.Get(-1453025519));
		AddEncodedRecord(StringTable.Get(-1453025340));
		AddEncodedRecord(StringTable.Get(-1453026189));
		AddEncodedRecord(StringTable.Get(-1453026264));
		AddEncodedRecord(StringTable.Get(-1453026107));
		AddEncodedRecord(StringTable.Get(-1453025952));
		AddEncodedRecord(StringTable.Get(-1453026045));
		AddEncodedRecord(StringTable.Get(-1453025864));
		AddEncodedRecord(StringTable.Get(-1453026725));
		AddEncodedRecord(StringTable.Get(-1453026804));
		AddEncodedRecord(StringTable.Get(-1453026647));
		AddEncodedRecord(StringTable.Get(-1453026496));
		AddEncodedRecord(StringTable.Get(-1453026309));
		AddEncodedRecord(StringTable.Get(-1453026390));
		AddEncodedRecord(StringTable.Get(-1453027219));
		AddEncodedRecord(StringTable.Get(-1453027288));
		AddEncodedRecord(StringTable.Get(-1453027133));
		AddEncodedRecord(StringTable.Get(-1453026950));
		AddEncodedRecord(StringTable.Get(-1453027053));
		AddEncodedRecord(StringTable.Get(-1453026866));
		AddEncodedRecord(StringTable.Get(-1453023635));
		AddEncodedRecord(StringTable.Get(-1453023730));
		AddEncodedRecord(StringTable.Get(-1453023577));
		AddEncodedRecord(StringTable.Get(-1453023400));
		AddEncodedRecord(StringTable.Get(-1453023239));
		AddEncodedRecord(StringTable.Get(-1453023336));
		AddEncodedRecord(StringTable.Get(-1453024217));
		AddEncodedRecord(StringTable.Get(-1453024028));
		AddEncodedRecord(StringTable.Get(-1453024079));
		AddEncodedRecord(StringTable.Get(-1453024098));
		AddEncodedRecord(StringTable.Get(-1453023893));
		AddEncodedRecord(StringTable.Get(-1453023944));
		AddEncodedRecord(StringTable.Get(-1453023995));
		AddEncodedRecord(StringTable.Get(-1453023764));
		AddEncodedRecord(StringTable.Get(-1453023815));
		AddEncodedRecord(StringTable.Get(-1453023860));
		AddEncodedRecord(StringTable.Get(-1453024679));
		AddEncodedRecord(StringTable.Get(-1453024722));
		AddEncodedRecord(StringTable.Get(-1453024551));
		AddEncodedRecord(StringTable.Get(-1453024634));
		AddEncodedRecord(StringTable.Get(-1453024463));
		AddEncodedRecord(StringTable.Get(-1453024264));
		AddEncodedRecord(StringTable.Get(-1453024341));
		AddEncodedRecord(StringTable.Get(-1453025188));
		AddEncodedRecord(StringTable.Get(-1453025029));
		AddEncodedRecord(StringTable.Get(-1453025136));
		AddEncodedRecord(StringTable.Get(-1453024951));
		AddEncodedRecord(StringTable.Get(-1453024798));
		AddEncodedRecord(StringTable.Get(-1453024869));
		AddEncodedRecord(StringTable.Get(-1453029812));
		AddEncodedRecord(StringTable.Get(-1453029677));
		AddEncodedRecord(StringTable.Get(-1453029520));
		AddEncodedRecord(StringTable.Get(-1453029615));
		AddEncodedRecord(StringTable.Get(-1453029428));
		AddEncodedRecord(StringTable.Get(-1453030291));
		AddEncodedRecord(StringTable.Get(-1453030390));
		AddEncodedRecord(StringTable.Get(-1453030235));
		AddEncodedRecord(StringTable.Get(-1453030066));
		AddEncodedRecord(StringTable.Get(-1453029909));
		AddEncodedRecord(StringTable.Get(-1453030014));
		AddEncodedRecord(StringTable.Get(-1453030855));
		AddEncodedRecord(StringTable.Get(-1453030720));
		AddEncodedRecord(StringTable.Get(-1453030551));
		AddEncodedRecord(StringTable.Get(-1453030652));
		AddEncodedRecord(StringTable.Get(-1453030503));
		AddEncodedRecord(StringTable.Get(-1453031364));
		AddEncodedRecord(StringTable.Get(-1453031261));
		AddEncodedRecord(StringTable.Get(-1453031118));
		AddEncodedRecord(StringTable.Get(-1453030955));
		AddEncodedRecord(StringTable.Get(-1453031010));
		AddEncodedRecord(StringTable.Get(-1453027747));
		AddEncodedRecord(StringTable.Get(-1453027814));
		AddEncodedRecord(StringTable.Get(-1453027645));
		AddEncodedRecord(StringTable.Get(-1453027702));
		AddEncodedRecord(StringTable.Get(-1453027491));
		AddEncodedRecord(StringTable.Get(-1453027556));
		AddEncodedRecord(StringTable.Get(-1453027375));
		AddEncodedRecord(StringTable.Get(-1453027438));
		AddEncodedRecord(StringTable.Get(-1453028245));
		AddEncodedRecord(StringTable.Get(-1453028334));
		AddEncodedRecord(StringTable.Get(-1453028151));
		AddEncodedRecord(StringTable.Get(-1453028000));
		AddEncodedRecord(StringTable.Get(-1453028065));
		AddEncodedRecord(StringTable.Get(-1453027914));
		AddEncodedRecord(StringTable.Get(-1453028757));
		AddEncodedRecord(StringTable.Get(-1453028862));
		AddEncodedRecord(StringTable.Get(-1453028703));
		AddEncodedRecord(StringTable.Get(-1453028520));
		AddEncodedRecord(StringTable.Get(-1453028353));
		AddEncodedRecord(StringTable.Get(-1453028474));
		AddEncodedRecord(StringTable.Get(-1453029297));
		AddEncodedRecord(StringTable.Get(-1453029134));
		AddEncodedRecord(StringTable.Get(-1453029193));
		AddEncodedRecord(StringTable.Get(-1453029240));
		AddEncodedRecord(StringTable.Get(-1453029049));
		AddEncodedRecord(StringTable.Get(-1453029106));
		AddEncodedRecord(StringTable.Get(-1453028939));
		AddEncodedRecord(StringTable.Get(-1453017488));
		AddEncodedRecord(StringTable.Get(-1453017521));
		AddEncodedRecord(StringTable.Get(-1453017354));
		AddEncodedRecord(StringTable.Get(-1453017411));
		AddEncodedRecord(StringTable.Get(-1453017248));
		AddEncodedRecord(StringTable.Get(-1453017295));
		AddEncodedRecord(StringTable.Get(-1453017332));
		AddEncodedRecord(StringTable.Get(-1453017137));
		AddEncodedRecord(StringTable.Get(-1453018032));
		AddEncodedRecord(StringTable.Get(-1453017857));
		AddEncodedRecord(StringTable.Get(-1453017974));
		AddEncodedRecord(StringTable.Get(-1453017825));
		AddEncodedRecord(StringTable.Get(-1453017694));
		AddEncodedRecord(StringTable.Get(-1453017719));
		AddEncodedRecord(StringTable.Get(-1453018532));
		AddEncodedRecord(StringTable.Get(-1453018581));
		AddEncodedRecord(StringTable.Get(-1453018380));
		AddEncodedRecord(StringTable.Get(-1453018429));
		AddEncodedRecord(StringTable.Get(-1453018470));
		AddEncodedRecord(StringTable.Get(-1453018263));
		AddEncodedRecord(StringTable.Get(-1453018312));
		AddEncodedRecord(StringTable.Get(-1453018125));
		AddEncodedRecord(StringTable.Get(-1453018172));
		AddEncodedRecord(StringTable.Get(-1453018211));
		AddEncodedRecord(StringTable.Get(-1453019042));
		AddEncodedRecord(StringTable.Get(-1453019113));
		AddEncodedRecord(StringTable.Get(-1453018928));
		AddEncodedRecord(StringTable.Get(-1453018997));
		AddEncodedRecord(StringTable.Get(-1453018818));
		AddEncodedRecord(StringTable.Get(-1453018641));
		AddEncodedRecord(StringTable.Get(-1453018748));
		AddEncodedRecord(StringTable.Get(-1453015497));
		AddEncodedRecord(StringTable.Get(-1453015538));
		AddEncodedRecord(StringTable.Get(-1453015353));
		AddEncodedRecord(StringTable.Get(-1453015194));
		AddEncodedRecord(StringTable.Get(-1453015289));
		AddEncodedRecord(StringTable.Get(-1453015132));
		AddEncodedRecord(StringTable.Get(-1453015987));
		AddEncodedRecord(StringTable.Get(-1453015856));
		AddEncodedRecord(StringTable.Get(-1453015685));
		AddEncodedRecord(StringTable.Get(-1453015714));
		AddEncodedRecord(StringTable.Get(-1453015775));
		AddEncodedRecord(StringTable.Get(-1453015796));
		AddEncodedRecord(StringTable.Get(-1453015605));
		AddEncodedRecord(StringTable.Get(-1453015654));
		AddEncodedRecord(StringTable.Get(-1453016479));
		AddEncodedRecord(StringTable.Get(-1453016550));
		AddEncodedRecord(StringTable.Get(-1453016371));
		AddEncodedRecord(StringTable.Get(-1453016214));
		AddEncodedRecord(StringTable.Get(-1453016313));
		AddEncodedRecord(StringTable.Get(-1453016130));
		AddEncodedRecord(StringTable.Get(-1453016993));
		AddEncodedRecord(StringTable.Get(-1453016840));
		AddEncodedRecord(StringTable.Get(-1453016937));
		AddEncodedRecord(StringTable.Get(-1453016786));
		AddEncodedRecord(StringTable.Get(-1453016627));
		// Reached only when all 459 entries were added. On any failure, the constructor's catch
		// ends load mode instead.
		RecordTable.EndLoadData();
	}

	/// <summary>
	/// Turns the hex-like text of one entry into bytes through ByteFormatter.FromHex, XORs only
	/// the first 13 bytes with buffer, and reads the result as ASCII. Bytes after index 12 are
	/// passed through unchanged. An input shorter than 13 bytes is XORed over its whole length.
	/// </summary>
	private string DecodeText(string text)
	{
		// The XOR below changes this array in place, so ByteFormatter.FromHex must return a fresh
		// array on every call for each entry to decode independently.
		byte[] encryptedBytes = ByteFormatter.FromHex(text);
		// keyIndex walks buffer cyclically while i walks the data. Both start at 0, so every entry
		// is XORed with the key from its first byte.
		int keyIndex = 0;
		int i = 0;
		// Stops at the shorter of the data length and 13. Example: an 8-byte input has all 8 bytes
		// XORed, while a 20-byte input has bytes 0 to 12 XORed and bytes 13 to 19 left as they
		// are.
		while (i < encryptedBytes.Length && i < 13)
		{
			// Example with a 5-byte key: bytes 0 to 12 use key indices 0,1,2,3,4,0,1,2,3,4,0,1,2.
			// A zero-length key makes buffer[0] throw IndexOutOfRangeException.
			encryptedBytes[i] ^= buffer[keyIndex];
			keyIndex++;
			// Wraps only when the key is shorter than 13 bytes. With a key of 13 or more bytes,
			// only its first 13 bytes are ever used.
			if (keyIndex >= buffer.Length)
			{
				keyIndex = 0;
			}
			i++;
		}
		// Encoding.ASCII turns each byte above 127 into '?', so the text handed to Split holds
		// only 7-bit characters.
		return Encoding.ASCII.GetString(encryptedBytes);
	}

	/// <summary>
	/// Defines the columns of all five tables, adds the fixed rows of FirstTable and CodeTable, and
	/// sets buffer in between. Column names come from StringTable, and some entries are reused,
	/// which gives these columns identical names: FirstTable's first and RecordTable's second,
	/// RecordTable's first and Destination's second, CodeTable's first and Destination's third, and
	/// AliasTable's first and third with Destination's fifth and eleventh.
	/// </summary>
	private void BuildTables()
	{
		// One variable is reused, but each row gets a new array before Rows.Add, so no array is
		// filled for two rows.
		object[] row;
		FirstTable = new DataTable();
		// Int key column. The ids set below run from 1 to 4.
		FirstTable.Columns.Add(StringTable.Get(-1453021612), typeof(int));
		FirstTable.Columns.Add(StringTable.Get(-1453021625), typeof(string));
		DataRowCollection rows = FirstTable.Rows;
		row = new object[2];
		row[0] = 1;
		row[1] = StringTable.Get(-1453021620);
		rows.Add(row);
		row = new object[2];
		row[0] = 2;
		row[1] = StringTable.Get(-1453021639);
		rows.Add(row);
		row = new object[2];
		row[0] = 3;
		row[1] = StringTable.Get(-1453021658);
		rows.Add(row);
		row = new object[2];
		row[0] = 4;
		// Only the fourth entry goes through Localizer.Translate. Entries 1 to 3 keep their text as
		// it is in every language.
		row[1] = Localizer.Translate(StringTable.Get(-1453021679));
		rows.Add(row);
		// Starts empty. Its four columns must match, position by position, the array built in
		// AddRecord.
		RecordTable = new DataTable();
		RecordTable.Columns.Add(StringTable.Get(-1453021666), typeof(int));
		RecordTable.Columns.Add(StringTable.Get(-1453021612), typeof(int));
		RecordTable.Columns.Add(StringTable.Get(-1453021688), typeof(string));
		RecordTable.Columns.Add(StringTable.Get(-1453021452), typeof(string));
		// Rows carry ids 1 to 8, then 11, 12 and 9, added in that order. There is no 10, and since
		// row order follows insertion, id 9 is the last row.
		CodeTable = new DataTable();
		CodeTable.Columns.Add(StringTable.Get(-1453021462), typeof(int));
		CodeTable.Columns.Add(StringTable.Get(-1453021479), typeof(string));
		DataRowCollection codeRows = CodeTable.Rows;
		row = new object[2];
		row[0] = 1;
		// Each code text is translated here at build time, so the stored text stays in whatever
		// language Localizer returns while the constructor runs.
		row[1] = Localizer.Translate(StringTable.Get(-1453021490));
		codeRows.Add(row);
		row = new object[2];
		row[0] = 2;
		row[1] = Localizer.Translate(StringTable.Get(-1453021509));
		codeRows.Add(row);
		row = new object[2];
		row[0] = 3;
		row[1] = Localizer.Translate(StringTable.Get(-1453021536));
		codeRows.Add(row);
		row = new object[2];
		row[0] = 4;
		row[1] = Localizer.Translate(StringTable.Get(-1453021523));
		codeRows.Add(row);
		row = new object[2];
		row[0] = 5;
		row[1] = Localizer.Translate(StringTable.Get(-1453021542));
		codeRows.Add(row);
		row = new object[2];
		row[0] = 6;
		row[1] = Localizer.Translate(StringTable.Get(-1453021561));
		codeRows.Add(row);
		row = new object[2];
		row[0] = 7;
		row[1] = Localizer.Translate(StringTable.Get(-1453021556));
		codeRows.Add(row);
		row = new object[2];
		row[0] = 8;
		row[1] = Localizer.Translate(StringTable.Get(-1453021319));
		codeRows.Add(row);
		row = new object[2];
		// Ids 11 and 12 come before 9, so code that reads these rows by position rather than by id
		// sees this order.
		row[0] = 11;
		row[1] = Localizer.Translate(StringTable.Get(-1453021338));
		codeRows.Add(row);
		row = new object[2];
		row[0] = 12;
		row[1] = Localizer.Translate(StringTable.Get(-1453021357));
		codeRows.Add(row);
		row = new object[2];
		row[0] = 9;
		row[1] = Localizer.Translate(StringTable.Get(-1453021352));
		codeRows.Add(row);
		// Eleven rows were just added to a new table, so Count is 11 and buffer is set on every
		// run that gets here.
		if (CodeTable.Rows.Count > 2)
		{
			// DecodeText reads these bytes but writes only to the array from FromHex, so the key
			// stays the same for every entry.
			buffer = Logger.DataKey;
		}
		// Eleven columns: three int, five string, then three int. Its column names repeat those of
		// RecordTable, CodeTable and AliasTable as listed above.
		Destination = new DataTable();
		Destination.Columns.Add(StringTable.Get(-1453021371), typeof(int));
		Destination.Columns.Add(StringTable.Get(-1453021666), typeof(int));
		Destination.Columns.Add(StringTable.Get(-1453021462), typeof(int));
		Destination.Columns.Add(StringTable.Get(-1453021386), typeof(string));
		Destination.Columns.Add(StringTable.Get(-1452516450), typeof(string));
		Destination.Columns.Add(StringTable.Get(-1453021403), typeof(string));
		Destination.Columns.Add(StringTable.Get(-1453021420), typeof(string));
		Destination.Columns.Add(StringTable.Get(-1453021429), typeof(string));
		Destination.Columns.Add(StringTable.Get(-1453021190), typeof(int));
		Destination.Columns.Add(StringTable.Get(-1453021205), typeof(int));
		Destination.Columns.Add(StringTable.Get(-1453021220), typeof(int));
		// Column order string, string, int matches the array AddAlias builds. The table starts
		// empty and gets its rows through AddAlias.
		AliasTable = new DataTable();
		AliasTable.Columns.Add(StringTable.Get(-1452516450), typeof(string));
		AliasTable.Columns.Add(StringTable.Get(-1453021236), typeof(string));
		AliasTable.Columns.Add(StringTable.Get(-1453021220), typeof(int));
	}
}
