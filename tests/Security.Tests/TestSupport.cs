/*
 * Reflection helpers reach the windows' private fields and handlers, and a path helper resolves
 * repository files. Test parallelization is disabled because the tests share the user's
 * certificate stores and the crypto config.
 */
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Security.Tests
{
    /// <summary>Reaches the windows' private handlers and controls, as the user's clicks would.</summary>
    internal static class TestSupport
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        public static T Field<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, Members).GetValue(target);
        }

        public static object Call(object target, string name, params object[] args)
        {
            return target.GetType().GetMethod(name, Members).Invoke(target, args);
        }

        public static string RepositoryPath(string relative, [CallerFilePath] string here = "")
        {
            // Goes two folders up from this source file's folder, tests/Security.Tests, to reach
            // the repository root, then adds the relative path.
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(here), "..", "..", relative));
        }
    }
}
