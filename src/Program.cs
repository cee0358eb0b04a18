using System;
using System.Diagnostics;
using System.Windows.Forms;

internal static class Program
{
    [STAThread]
    static void Main()
    {
        string[] args = Environment.GetCommandLineArgs();
        string arg = string.Empty;
        for (int index = 0; index < args.Length; index++)
        {
            arg = args[index];
            // Only an argument of the form "/update=value" matches, and the switch name is
            // case-insensitive.
            if (arg.Split('=').Length > 1 && arg.Split('=')[0].ToLower() == "/update")
            {
                string updateValue = arg.Split('=')[1];
                string systemFolder = Environment.GetFolderPath(Environment.SpecialFolder.System);
                // Hands the value to the system waitfor command and exits without showing the main
                // window.
                Process.Start(new ProcessStartInfo(systemFolder + "\\waitfor.exe", @" /U " + updateValue));
                Application.Exit();
                return;
            }
        }
        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);
        Application.Run(new MainForm());
    }
}
