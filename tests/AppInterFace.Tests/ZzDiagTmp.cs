using System;
using Xunit;
namespace AppInterFace.Tests
{
    public class ZzDiagTmp
    {
        [Fact]
        public void Diag()
        {
            string s = "cfg=" + AppDomain.CurrentDomain.SetupInformation.ConfigurationFile + " base=" + AppDomain.CurrentDomain.BaseDirectory + " default=" + AppDomain.CurrentDomain.IsDefaultAppDomain()
                + " entry=" + System.Reflection.Assembly.GetEntryAssembly();
            TestWeb.Call("BZ_IO_WriteResult", "yhid=Y01&dwid=D01", "");
            s += " hosted=" + AppDomain.CurrentDomain.GetData(".:!MonoAspNetHostedApp!:.") + " app=" + System.Web.HttpRuntime.AppDomainAppPath + " v=" + System.Web.HttpRuntime.AppDomainAppVirtualPath;
            try { s += " file=" + System.Web.Configuration.WebConfigurationManager.OpenWebConfiguration("/").FilePath; } catch (Exception e) { s += " ex=" + e.Message; }
            s += " cs=" + (System.Configuration.ConfigurationManager.ConnectionStrings["ConnectionString"] != null);
            Assert.True(false, s);
        }
    }
}
