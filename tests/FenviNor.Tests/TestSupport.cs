using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Xunit;

// The program keeps its state in static classes (Logger, PortSettings), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

internal static class Ui
{
    /// <summary>
    /// Runs action on this thread while a timer closes each modal window it opens (message boxes,
    /// wait and confirmation dialogs), each after it has been open for a tick. onModal, when given,
    /// may act on the window before it is closed and returns false to leave it open.
    /// </summary>
    public static void CloseModals(Action action, Func<Form, bool> onModal = null, int intervalMs = 300)
    {
        Timer timer = new Timer();
        timer.Interval = intervalMs;
        timer.Tick += (s, e) =>
        {
            List<Form> open = new List<Form>();
            foreach (Form form in Application.OpenForms)
            {
                open.Add(form);
            }
            foreach (Form form in open)
            {
                if (form.Modal && (onModal == null || onModal(form)))
                {
                    form.Close();
                }
            }
        };
        timer.Start();
        try
        {
            action();
        }
        finally
        {
            timer.Stop();
            timer.Dispose();
        }
    }

    /// <summary>Pumps the message loop until done returns true or the time runs out.</summary>
    public static bool WaitFor(Func<bool> done, int timeoutMs)
    {
        DateTime end = DateTime.Now.AddMilliseconds(timeoutMs);
        while (!done())
        {
            if (DateTime.Now > end)
            {
                return false;
            }
            Application.DoEvents();
            System.Threading.Thread.Sleep(20);
        }
        return true;
    }
}
