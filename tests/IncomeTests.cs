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
