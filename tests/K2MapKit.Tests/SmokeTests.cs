using Xunit;
namespace K2MapKit.Tests
{
    public unsafe class SmokeTests
    {
        [Fact]
        public void Ticks() { Assert.True(Module1.GetTickCount64() >= 0); }
    }
}
