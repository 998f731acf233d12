using System;
using System.Collections.Generic;
using System.Reflection;
using DorvaVik.Api;

namespace PluginExample
{
    /// <summary>
    /// The plug-in: a public class with a parameterless constructor that implements a DorvaVik.Api interface.
    /// </summary>
    public class ConsoleDatabase : IDatabase
    {
        public DatabaseType DatabaseType { get; set; }
        public string ConnectStr { get; set; }
        public string DatabasePrefix { get; set; }
        public string ModuleData { get; set; }
        public bool Import(Dictionary<string, string> data, ref string error) { return true; }
        public object Clone() { return MemberwiseClone(); }
        public void Dispose() { }
    }

    public static class Program
    {
        public static void Main()
        {
            // This exe is the plug-in DLL here; any assembly path works the same way.
            IDatabase db = AppFactory.CreateDatabase(Assembly.GetExecutingAssembly().Location);
            Console.WriteLine(db == null ? "no plug-in found" : "created " + db.GetType().FullName);
        }
    }
}
