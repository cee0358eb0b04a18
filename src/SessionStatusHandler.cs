/// <summary>
/// Same signature as SessionEventHandler: sender object and SessionArgs, no result.
/// </summary>
public delegate void SessionStatusHandler(object sender, SessionArgs e);
