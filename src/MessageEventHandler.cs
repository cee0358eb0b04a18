/// <summary>
/// Handler type taking a sender object and MessageArgs, returning nothing.
/// </summary>
public delegate void MessageEventHandler(object sender, MessageArgs e);
