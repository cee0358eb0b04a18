/*
 * Windows Forms label with automatic sizing off, carrying a separate integer.
 */
using System.Windows.Forms;

public sealed class ValueLabel : Label {
    private int value = 0;
    public ValueLabel() {
        this.AutoSize = false;
    }
    public int Value() {
        return value;
    }
    /// <summary>
    /// Updates only the stored number; the label's Text stays unchanged.
    /// </summary>
    public void Value(int newValue) {
        value = newValue;
    }
}
