// Stand-in for the host of the web-test framework: starts the Manager on the local pages, opens the
// start URL, creates the test class by name, runs its coded steps in declaration order and reports;
// runs the test files that a test executes nested in it.
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using ArtOfTest.WebAii.Controls.HtmlControls;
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
            BaseWebAiiTest.ExecuteTestHandler = (caller, testPath) => ExecuteTest(caller, testPath, type.Name, output);
            return RunTest(type, new string[0], new TestInfo(type.Name, type.Name, null), output) == 0 ? 0 : 1;
        }

        /// <summary>
        /// Runs the test file beside the calling test's assembly, on the same browser, its report
        /// indented under the calling step: its recorded steps (one a line), then the coded steps of
        /// its code-behind, the test class named like the file. A file that can't be found or a
        /// failed step fails the calling step.
        /// </summary>
        private static void ExecuteTest(BaseWebAiiTest caller, string testPath, string rootName, TextWriter output)
        {
            string file = Path.Combine(Path.GetDirectoryName(caller.GetType().Assembly.Location), testPath);
            string[] recorded = File.ReadAllLines(file);
            string name = Path.GetFileNameWithoutExtension(testPath);
            IndentedTextWriter nested = new IndentedTextWriter(output, "  ") { Indent = 1 };
            nested.WriteLine("Test " + testPath + " from " + file);
            int failed = RunTest(FindTest(name), recorded, new TestInfo(name, rootName, testPath), nested);
            if (failed > 0)
            {
                throw new InvalidOperationException(testPath + ": " + failed + " step(s) failed");
            }
        }

        /// <summary>
        /// Runs the recorded steps, then the coded steps, then OnAfterTestCompleted with the test's
        /// details; returns how many steps failed.
        /// </summary>
        private static int RunTest(Type type, string[] recorded, TestInfo info, TextWriter output)
        {
            BaseWebAiiTest test = (BaseWebAiiTest)Activator.CreateInstance(type);
            test.ExecutionContext = info;
            List<(string, Action)> steps = recorded.Select(line => (line, (Action)(() => RunRecorded(test, line)))).ToList();
            steps.AddRange(type.GetMethods().Where(m => m.IsDefined(typeof(CodedStepAttribute))).OrderBy(m => m.MetadataToken)
                .Select(m => (m.Name + ": " + m.GetCustomAttribute<CodedStepAttribute>().Description, (Action)(() => m.Invoke(test, null)))));
            int failed = 0;
            foreach ((string description, Action step) in steps)
            {
                output.WriteLine("Step " + description);
                try
                {
                    step();
                    output.WriteLine("  passed");
                }
                catch (Exception e)
                {
                    failed++;
                    Exception cause = e is TargetInvocationException ? e.InnerException : e;
                    output.WriteLine("  FAILED: " + cause.GetType().Name + ": " + cause.Message);
                }
            }
            test.OnAfterTestCompleted(new TestResult(failed == 0, info));
            output.WriteLine(failed == 0 ? "Test passed" : "Test failed: " + failed + " step(s) failed");
            return failed;
        }

        /// <summary>
        /// A recorded step: "navigate URL", "settext ELEMENT TEXT" or "click ELEMENT", where ELEMENT
        /// is a property path from the test, e.g. Pages.SearchDuckDuckGo.SearchButtonHomepageSubmit.
        /// </summary>
        private static void RunRecorded(BaseWebAiiTest test, string line)
        {
            string[] parts = line.Split(' ', 3);
            if (parts[0] == "navigate")
            {
                test.ActiveBrowser.NavigateTo(parts[1], true);
                return;
            }
            object element = test;
            foreach (string property in parts[1].Split('.'))
            {
                element = element.GetType().GetProperty(property).GetValue(element);
            }
            if (parts[0] == "settext")
            {
                test.Actions.SetText((HtmlControl)element, parts[2]);
            }
            else if (parts[0] == "click")
            {
                ((HtmlControl)element).Click();
            }
            else
            {
                throw new NotSupportedException("Unknown recorded step: " + line);
            }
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
