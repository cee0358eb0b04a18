using Xunit;

public class DigitEntryDialogTests
{
    [Fact]
    public void PreselectsOneCharacterPerBoxAndReturnsChoiceIndices()
    {
        string[] choices = { "0", "1", "2", "3" };
        using (var dialog = new DigitEntryDialog("title", "31x", choices, 4))
        {
            // "3" and "1" are choices, "x" is not, and the fourth box lies past the value.
            Assert.Equal(new[] { 3, 1, -1, 0 }, dialog.GetSelectedDigits());
        }
    }

    [Fact]
    public void SingleBoxSelectsTheWholeValue()
    {
        string[] choices = { "AB", "CD" };
        using (var dialog = new DigitEntryDialog("title", "CD", choices, 1))
        {
            Assert.Equal(new[] { 1 }, dialog.GetSelectedDigits());
        }
    }
}
