public sealed partial class MainForm
{
    /// <summary>
    /// Carries the form and the catalog name to the thread that LoadSelectedItem starts, which
    /// decodes the loaded entries and collects the unit's labels.
    /// </summary>
    private sealed class ItemLoadWorker
    {
        public MainForm form;
        public string brf;

        public void Run()
        {
            form.PopulateLists(brf);
        }
    }
}
