/// <summary>
/// Handler type taking a sender object and FrameArgs, returning nothing.
/// </summary>
public delegate void FrameEventHandler(object sender, FrameArgs e);
