using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Xunit;

public class ActivationFormTests
{
    /// <summary>
    /// The licence server stand-ins refuse, so a typed serial ends in the form's own refusal
    /// box and is not stored. A serial with the adapter prefix first runs ProgressForm's adapter
    /// search, which ends by itself here (no WMI: FindMatchingDevice's catch reports a device).
    /// </summary>
    [Theory]
    [InlineData("AB12-CD34", false)]
    [InlineData("X", true)]
    public void ActivateRefusesTheSerial(string serial, bool adapterPrefix)
    {
        string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        Directory.CreateDirectory(folder);
        PortSettings.SetStartupPath(folder);
        PortSettings.LoadSettings();
        Logger.bvb = false;
        Logger.buu = false;
        // As MainForm sets it at start.
        Logger.bvw = ByteFormatter.GetHardwareId().Replace(StringTable.Get(-1452517520), string.Empty);
        if (adapterPrefix)
        {
            serial = StringTable.Get(-1452981948) + serial;
        }

        string hardwareCode = null;
        bool deactivateEnabled = true;
        bool clicked = false;
        bool done = false;
        DialogResult afterClick = DialogResult.OK;
        List<Form> seen = new List<Form>();
        List<string> boxes = new List<string>();
        Ui.CloseModals(() =>
        {
            using (ActivationForm form = new ActivationForm())
            {
                form.ShowDialog();
            }
        }, modal =>
        {
            ActivationForm form = modal as ActivationForm;
            if (form == null)
            {
                // The progress window closes itself; message boxes are noted and closed.
                if (!seen.Contains(modal))
                {
                    seen.Add(modal);
                    boxes.Add(modal.GetType().Name + ":" + modal.Text);
                }
                return !(modal is ProgressForm);
            }
            if (!clicked)
            {
                clicked = true;
                hardwareCode = form.Controls.Find(ResourceStrings2.Get(7150), true)[0].Text;
                deactivateEnabled = form.Controls.Find(ResourceStrings2.Get(7130), true)[0].Enabled;
                form.Controls.Find(ResourceStrings2.Get(7149), true)[0].Text = serial;
                form.BeginInvoke(new Action(() =>
                {
                    ((Button)form.AcceptButton).PerformClick();
                    afterClick = form.DialogResult;
                    done = true;
                }));
            }
            return done;
        });

        Assert.NotEqual(string.Empty, hardwareCode);
        Assert.False(deactivateEnabled);
        Assert.Equal(DialogResult.None, afterClick);
        Assert.Equal(string.Empty, PortSettings.cka());
        Assert.Equal(adapterPrefix ? 2 : 1, boxes.Count);
        Assert.Equal(adapterPrefix, boxes[0].StartsWith("ProgressForm:"));
        Assert.EndsWith(":" + ResourceStrings2.Get(6734), boxes[boxes.Count - 1]);
    }
}
