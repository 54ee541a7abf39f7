/*
 * Checks the currency display, the income text and number formatting. Idle income of 1 per second
 * gives 3 after 3.1 s.
 */
using _Project.Scripts.Helpers;
using Xunit;

public class IncomeTests : GameTest
{
    [Fact]
    public void IdleIncomeShowsInTheDisplay()
    {
        Run(3.1f);
        Assert.Equal("3 ", Scene.CurrencyText.text);
        Assert.Equal("(+1 /c)", Scene.IncomeText.text);
    }
}

public class IncomeRuleTests : GameTest
{
    [Fact]
    public void SpendingRefusesNegativeAmountsAndAmountsAboveTheFunds()
    {
        // After 2.1 s the funds are 2, so a negative amount and 2.5 are both refused and leave the
        // funds at 2.
        Run(2.1f);
        var resources = Scene.Resources;
        Assert.False(resources.SpendCurrency(-1f));
        Assert.False(resources.SpendCurrency(2.5f));
        Assert.Equal(2f, resources.Currency);
        Assert.True(resources.SpendCurrency(1.5f));
        Assert.Equal(0.5f, resources.Currency);
        // The 0.5 that is left shows as 0, because amounts under 10000 drop their fraction.
        Assert.Equal("0 ", Scene.CurrencyText.text);
    }

    [Fact]
    public void IncomeChangesShowInTheIncomeText()
    {
        Run(0.1f);
        Scene.Resources.SetIncome(5f);
        Assert.Equal("(+5 /c)", Scene.IncomeText.text);
        // The 5 set earlier plus 10000 makes 10005, shown with one decimal and k.
        Scene.Resources.AddIncome(10000f);
        Assert.Equal("(+10.0 k/c)", Scene.IncomeText.text);
        Run(1f);
        Assert.Equal("10.0 k", Scene.CurrencyText.text);
    }

    [Fact]
    public void NumbersAreFormattedByBand()
    {
        // Below 10000 only the whole part is kept (9999.7 gives 9999, -5.5 gives -5); true adds a
        // space before the suffix, which is empty below a thousand.
        Assert.Equal("9999 ", 9999.7f.Format(true));
        Assert.Equal("9999", 9999.7f.Format(false));
        Assert.Equal("12.3 k", 12345f.Format(true));
        Assert.Equal("12.3k", 12345f.Format(false));
        Assert.Equal("2.5M", 2500000f.Format(false));
        Assert.Equal("-12.3 k", (-12345f).Format(true));
        Assert.Equal("-5", (-5.5f).Format(false));
    }
}
