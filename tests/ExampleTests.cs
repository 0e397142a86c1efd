/*
 * Runs the example's Main with no argument and with each backend name, and expects exit code 0.
 */
using Xunit;

public class ExampleTests : SceneTest
{
    [Theory]
    [InlineData()]
    [InlineData("OPEN_FEINT")]
    [InlineData("THE9GAMEZONE")]
    public void TheExampleRunsToItsEndOnEachBackend(params string[] args)
    {
        Assert.Equal(0, Program.Main(args));
    }
}
