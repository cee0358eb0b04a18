/// <summary>
/// Same signature as FrameEventHandler: sender object and FrameArgs, no result.
/// </summary>
public delegate void FrameStatusHandler(object sender, FrameArgs e);
