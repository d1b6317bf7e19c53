// Stand-in for the waiting and the finished test's details of the web-test framework
// (ArtOfTest.WebAii.Design, ArtOfTest.WebAii.Design.Execution) that the coded steps use.
using System;
using System.Diagnostics;
using System.Threading;

namespace ArtOfTest.WebAii.Design
{
    /// <summary>
    /// Waits on any target.
    /// </summary>
    public class Wait
    {
        /// <summary>
        /// Polls the predicate on the target until it gives true; throws when the timeout (ms) ends.
        /// </summary>
        public void For<T>(Func<T, bool> predicate, T target, int timeout)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!predicate(target))
            {
                if (watch.ElapsedMilliseconds > timeout)
                {
                    throw new TimeoutException("Wait.For on " + target + " timed out after " + timeout + " ms");
                }
                Thread.Sleep(50);
            }
        }
    }
}

namespace ArtOfTest.WebAii.Design.Execution
{
    /// <summary>
    /// A test that ran: its name, a new id for each run, the name of the outermost test it ran in
    /// and its test file (null for a test class run by itself).
    /// </summary>
    public class TestInfo
    {
        public TestInfo(string name, string rootName, string fileName)
        {
            Name = name;
            Id = Guid.NewGuid();
            RootName = rootName;
            FileName = fileName;
        }

        public string Name { get; }

        public Guid Id { get; }

        public string RootName { get; }

        public string FileName { get; }
    }
}
