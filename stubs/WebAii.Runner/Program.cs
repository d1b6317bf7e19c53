// Stand-in for the host of the web-test framework: the command line of the runner.
using System;
using ArtOfTest.WebAii.Core;

namespace WebAii.Runner
{
    /// <summary>
    /// WebAii.Runner &lt;test class&gt; [start URL]: runs the class's coded steps on the local pages
    /// (folder: WEBAII_PAGES, else stubs/pages).
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.WriteLine("usage: WebAii.Runner <test class> [start URL]");
                return 2;
            }
            return TestRunner.Run(args[0], args.Length > 1 ? args[1] : null, new Settings(), Console.Out);
        }
    }
}
