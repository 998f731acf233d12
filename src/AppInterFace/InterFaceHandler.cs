using System;
using System.Linq;
using System.Reflection;
using System.Web;

namespace AppInterFace
{
    /// <summary>
    /// 接口入口: interface.ashx?m=方法名 calls the AppInterFace method of that name with the request
    /// and writes back the string it returns
    /// </summary>
    public class InterFaceHandler : IHttpHandler
    {
        /// <summary>
        /// One instance may serve many requests, so this handler must keep no per-request state in
        /// fields.
        /// </summary>
        public bool IsReusable
        {
            get { return true; }
        }

        public void ProcessRequest(HttpContext context)
        {
            // Only public static methods of types in the AppInterFace namespace whose first
            // parameter is HttpRequest can be reached. The name match is case-sensitive, and the
            // first match wins when names repeat.
            MethodInfo method = typeof(InterFaceHandler).Assembly.GetTypes()
                .Where(t => t.Namespace == "AppInterFace")
                .SelectMany(t => t.GetMethods(BindingFlags.Public | BindingFlags.Static))
                .FirstOrDefault(m => m.Name == context.Request.QueryString["m"] && m.GetParameters().FirstOrDefault()?.ParameterType == typeof(HttpRequest));
            // A missing or unknown m gives 404 with an empty body.
            if (method == null)
            {
                context.Response.StatusCode = 404;
                return;
            }
            // Parameters after the first are passed as null, so value-type ones receive their
            // default.
            object[] args = new object[method.GetParameters().Length];
            args[0] = context.Request;
            context.Response.ContentType = "application/json";
            context.Response.Write(method.Invoke(null, args));
        }
    }
}
