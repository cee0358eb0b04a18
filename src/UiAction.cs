/// <summary>Parameterless call marshalled onto the UI thread (MainForm.RunOnUiThread).</summary>
public delegate void UiAction();
