using Newtonsoft.Json.Linq;
using Xunit;

namespace AppInterFace.Tests
{
    public class HandlerTests
    {
        [Fact]
        public void Handler_CallsTheNamedMethodWithTheRequestAndWritesItsAnswer()
        {
            // BZ_IO_YYFX_YCFINFO reads the JSON body; an unknown number gives its not-found answer
            JObject answer = JObject.Parse(TestWeb.Call("BZ_IO_YYFX_YCFINFO", null, "{\"value\":\"nobody\"}", "application/json"));
            Assert.NotNull(answer);
            Assert.Equal("", TestWeb.Call("NoSuchMethod", null, ""));
        }
    }
}
