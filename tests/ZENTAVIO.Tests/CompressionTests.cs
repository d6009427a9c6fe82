using Xunit;
namespace ZENTAVIO.Tests
{
    public class CompressionTests
    {
        [Fact]
        public void Dummy() { Assert.True(true); }
    }
}
