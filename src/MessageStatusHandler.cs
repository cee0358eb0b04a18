/// <summary>
/// Same signature as MessageEventHandler: sender object and MessageArgs, no result.
/// </summary>
public delegate void MessageStatusHandler(object sender, MessageArgs e);
