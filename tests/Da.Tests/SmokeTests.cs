using Xunit;

namespace Da.Tests
{
    public class SmokeTests
    {
        [Fact]
        public void ProgramAssemblyLoads() => Assert.NotNull(typeof(Da.Program).Assembly);
    }
}
