/// <summary>Parameterless call that closes MainForm's wait dialog from a worker thread.</summary>
public delegate void ConnectDelegate();
