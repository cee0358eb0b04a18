using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

public class SettingsDialogTests
{
    private static Control Find(Form form, string name)
    {
        // Searches nested controls too; [0] throws when no control has that name.
        return form.Controls.Find(name, true)[0];
    }

    /// <summary>
    /// Shows the dialog as MainForm does, types into the first identifier box and presses the
    /// given button (the dialog's AcceptButton or CancelButton).
    /// </summary>
    private static DialogResult EditIdentifier(string text, bool ok)
    {
        DialogResult result = DialogResult.None;
        Ui.CloseModals(() =>
        {
            using (SettingsDialog dialog = new SettingsDialog())
            {
                result = dialog.ShowDialog();
            }
        }, form =>
        {
            Find(form, StringTable.Get(-1452978523)).Text = text;
            ((Button)(ok ? form.AcceptButton : form.CancelButton)).PerformClick();
            // False leaves the closing to the pressed button, whose DialogResult ends ShowDialog.
            return false;
        });
        return result;
    }

    [Fact]
    public void OkSavesForTheNextStartAndCancelChangesNothing()
    {
        // A new folder holds no settings file, so the first save creates the one found below.
        string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        Directory.CreateDirectory(folder);
        PortSettings.SetStartupPath(folder);
        PortSettings.LoadSettings();
        PortSettings.LoadLayout();
        PortSettings.LoadFonts();

        Assert.Equal(DialogResult.OK, EditIdentifier("first", true));
        string file = Directory.GetFiles(folder, ResourceStrings2.Get(2500))[0];
        string saved = File.ReadAllText(file);

        Assert.Equal(DialogResult.Cancel, EditIdentifier("second", false));
        Assert.Equal("first", PortSettings.GetFirstIdentifier());
        // Cancel leaves the saved file's text unchanged.
        Assert.Equal(saved, File.ReadAllText(file));

        // A restart reads the file again.
        PortSettings.SetFirstIdentifier("lost");
        // SetFirstIdentifier changed only the value in memory; reloading brings back the saved
        // one.
        PortSettings.LoadSettings();
        Assert.Equal("first", PortSettings.GetFirstIdentifier());
    }

    [Fact]
    public void InterfaceTypeSelectsTheSpeedItImplies()
    {
        // The dialog is never shown: setting SelectedItem alone moves the speed box.
        using (SettingsDialog dialog = new SettingsDialog())
        {
            ComboBox type = (ComboBox)Find(dialog, StringTable.Get(-1452982010));
            ComboBox speed = (ComboBox)Find(dialog, StringTable.Get(-1452979949));
            type.SelectedItem = PortSettings.InterfaceTypeNames[2];
            Assert.Equal(2, speed.SelectedIndex);
            type.SelectedItem = PortSettings.InterfaceTypeNames[3];
            Assert.Equal(4, speed.SelectedIndex);
            type.SelectedItem = PortSettings.InterfaceTypeNames[4];
            Assert.Equal(0, speed.SelectedIndex);
            // Types 0 and 1 keep the speed there is.
            type.SelectedItem = PortSettings.InterfaceTypeNames[1];
            Assert.Equal(0, speed.SelectedIndex);
        }
    }
}
