/*
 * Checks that an Axes keeps its given name, takes a new one, and keeps the old name when handed an
 * empty string.
 */
using TouchControlsKit;
using Xunit;

public class AxesTests
{
    [Fact]
    public void AxisIsNamedRenamedAndKeepsItsNameWhenGivenAnEmptyOne()
    {
        Axes axis = new Axes("Horizontal");
        Assert.Equal("Horizontal", axis.Name);
        axis.Name = "Steer";
        Assert.Equal("Steer", axis.Name);
        axis.Name = string.Empty;
        Assert.Equal("Steer", axis.Name);
    }
}
