/*
 * Calls the request handler through TestWeb.Call with a method name and a body, and parses the
 * named method's JSON answer. A method name that doesn't exist gives back an empty string.
 */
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
            Assert.Equal("400", (string)answer["statusCode"]);
            Assert.Equal("未找到孕产妇的围产保健信息", (string)answer["message"]);
            Assert.Equal("", TestWeb.Call("NoSuchMethod", null, ""));
        }
    }
}
