// Stand-in for the host of the web-test framework: starts the Manager on the local pages, opens the
// start URL, creates the test class by name, runs its coded steps in declaration order and reports.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using ArtOfTest.WebAii.Core;
using ArtOfTest.WebAii.Design;
using ArtOfTest.WebAii.Design.Execution;

namespace WebAii.Runner
{
    /// <summary>
    /// The runner's core, used by its program and by the tests.
    /// </summary>
    public static class TestRunner
    {
        /// <summary>
        /// Runs every step, printing each step's outcome under its log lines; returns 0 when all
        /// steps pass, 1 when one fails, 2 when no test class has the name.
        /// </summary>
        public static int Run(string testName, string startUrl, Settings settings, TextWriter output)
        {
            Type type = FindTest(testName);
            if (type == null)
            {
                output.WriteLine("No test class named " + testName);
                return 2;
            }
            output.WriteLine("Test " + type.FullName + " on " + settings.PagesFolder);
            Manager manager = new Manager(settings, output);
            if (startUrl != null)
            {
                manager.ActiveBrowser.NavigateTo(startUrl, true);
            }
            BaseWebAiiTest test = (BaseWebAiiTest)Activator.CreateInstance(type);
            int failed = 0;
            foreach (MethodInfo step in type.GetMethods().Where(m => m.IsDefined(typeof(CodedStepAttribute))).OrderBy(m => m.MetadataToken))
            {
                output.WriteLine("Step " + step.Name + ": " + step.GetCustomAttribute<CodedStepAttribute>().Description);
                try
                {
                    step.Invoke(test, null);
                    output.WriteLine("  passed");
                }
                catch (TargetInvocationException e)
                {
                    failed++;
                    output.WriteLine("  FAILED: " + e.InnerException.GetType().Name + ": " + e.InnerException.Message);
                }
            }
            test.OnAfterTestCompleted(new TestResult(failed == 0));
            output.WriteLine(failed == 0 ? "Test passed" : "Test failed: " + failed + " step(s) failed");
            return failed == 0 ? 0 : 1;
        }

        /// <summary>
        /// Loads the assemblies beside the program that it references and takes the test class of
        /// that name from the ones built on the framework.
        /// </summary>
        private static Type FindTest(string testName)
        {
            foreach (string file in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
            {
                try
                {
                    Assembly.Load(AssemblyName.GetAssemblyName(file));
                }
                catch (Exception e) when (e is BadImageFormatException || e is IOException)
                {
                    // Not an assembly, or not one the program references.
                }
            }
            string framework = typeof(BaseWebAiiTest).Assembly.GetName().Name;
            return AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => !a.IsDynamic && a.GetReferencedAssemblies().Any(r => r.Name == framework))
                .SelectMany(a => a.GetTypes())
                .FirstOrDefault(t => (t.Name == testName || t.FullName == testName) && typeof(BaseWebAiiTest).IsAssignableFrom(t));
        }
    }
}
