/// <summary>
/// Handler type taking a sender object and SessionArgs, returning nothing.
/// </summary>
public delegate void SessionEventHandler(object sender, SessionArgs e);
