using System;
using System.Collections.Generic;
using System.IO;
using DorvaVik.Api;
using Xunit;

namespace AppInterFace.Tests
{
    /// <summary>
    /// A plug-in class for AppFactory to find in this test assembly.
    /// </summary>
    public class TestDatabase : IDatabase
    {
        public DatabaseType DatabaseType { get; set; }
        public string ConnectStr { get; set; }
        public string DatabasePrefix { get; set; }
        public string ModuleData { get; set; }
        public bool Import(Dictionary<string, string> data, ref string error) { return true; }
        public object Clone() { return MemberwiseClone(); }
        public void Dispose() { }
    }

    public class AppFactoryTests
    {
        [Fact]
        public void CreateDatabase_GivesInstanceOnlyFromDllHoldingImplementation()
        {
            // This assembly holds TestDatabase.
            Assert.IsType<TestDatabase>(AppFactory.CreateDatabase(typeof(TestDatabase).Assembly.Location));

            // DorvaVik.Api.dll holds only the interfaces.
            Assert.Null(AppFactory.CreateDatabase(typeof(IDatabase).Assembly.Location));

            // A missing file.
            Assert.Null(AppFactory.CreateDatabase(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".dll")));
        }
    }
}
