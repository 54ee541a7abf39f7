/*
 * Checks the phone input validator and the dropdown button's text.
 */
using Xunit;

public class SampleTests : GameTest
{
    [Fact]
    public void PhoneFieldFormatsDigitsAndRefusesTheRest()
    {
        var validator = Scene.Phone;
        string text = "";
        int caret = 0;
        // Ten digits are formatted into (555) 123-4567, leaving the caret at the end, position 14.
        foreach (char ch in "5551234567") validator.Validate(ref text, ref caret, ch);
        Assert.Equal("(555) 123-4567", text);
        Assert.Equal(14, caret);
        // A letter is refused with '\0', and a digit after a full number leaves the text
        // unchanged.
        Assert.Equal('\0', validator.Validate(ref text, ref caret, 'a'));
        validator.Validate(ref text, ref caret, '8');
        Assert.Equal("(555) 123-4567", text);
    }

    [Fact]
    public void DropdownButtonShowsBothValuesOrAsksForASelection()
    {
        Run(0.1f);
        Scene.Dropdowns.OnButtonClick();
        // With neither dropdown chosen, the button shows an error.
        Assert.Equal("Error: Please make a selection", Scene.DropdownText.text);
        Scene.DropdownWithoutPlaceholder.value = 1;
        Scene.DropdownWithPlaceholder.value = 2;
        Scene.Dropdowns.OnButtonClick();
        Assert.Equal("Selected values:\n1 - 2", Scene.DropdownText.text);
    }
}
