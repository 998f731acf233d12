/*
 * Loads a plugin assembly from a file path and creates an instance of the first exported concrete
 * class that implements a requested interface. CreateInterface does the reflection work and
 * swallows every exception. On any failure it returns null, whether the file is missing, cannot be
 * loaded, has no matching type or its constructor throws. Each typed Create method passes one
 * interface to it and casts the result, so callers test for null instead of catching exceptions.
 */
using System;
using System.Reflection;

namespace DorvaVik.Api
{
    /// <summary>
    /// AppInterFace生成工厂类
    /// </summary>
    public class AppFactory
    {
        public static object CreateInterface(Type type, string dllPath)
        {
            object o = null;

            try
            {
                Assembly assembly = Assembly.LoadFrom(dllPath);

                foreach (Type t in assembly.GetExportedTypes())
                {
                    // A type qualifies only if it is a public, non-abstract class assignable to
                    // the requested type, so interfaces, abstract bases and structs are skipped.
                    if (!t.IsAbstract && t.IsPublic && t.IsClass && type.IsAssignableFrom(t))
                    {
                        o = Activator.CreateInstance(t);
                        // Stops at the first match in the order GetExportedTypes yields, so an
                        // assembly with two implementations gives only one.
                        break;
                    }
                }
            }
            catch
            {
            }

            return o;
        }

        public static IApp CreateApp(string dllPath)
        {
            object o = CreateInterface(typeof(IApp), dllPath);

            // The cast cannot fail, because CreateInterface only instantiates types assignable to
            // the requested interface; the same holds for every Create method below.
            if (o != null) return (IApp)o;
            return null;
        }

        public static IWebPost CreateWebPost(string dllPath)
        {
            object o = CreateInterface(typeof(IWebPost), dllPath);

            if (o != null) return (IWebPost)o;
            return null;
        }

        public static IDatabase CreateDatabase(string dllPath)
        {
            object o = CreateInterface(typeof(IDatabase), dllPath);

            if (o != null) return (IDatabase)o;
            return null;
        }

        public static IBBSCopier CreateBBSCopier(string dllPath)
        {
            object o = CreateInterface(typeof(IBBSCopier), dllPath);

            if (o != null) return (IBBSCopier)o;
            return null;
        }

        public static ISuperJob CreateSuperJob(string dllPath)
        {
            object o = CreateInterface(typeof(ISuperJob), dllPath);

            if (o != null) return (ISuperJob)o;
            return null;
        }

        public static ILocoySpider CreateLocoySpider(string dllPath)
        {
            object o = CreateInterface(typeof(ILocoySpider), dllPath);

            if (o != null) return (ILocoySpider)o;
            return null;
        }
    }
}
