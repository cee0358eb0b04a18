/// <summary>
/// Puts new texts into MainForm's open wait dialog from a worker thread; the arguments are those of
/// the CancelToken constructor.
/// </summary>
public delegate void StatusCallback(string caption, string text, string buttonText, bool closable, int timeout);
