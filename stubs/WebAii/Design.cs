// Stand-in for the test base, step attribute, assertions and string comparison of the web-test
// framework (ArtOfTest.WebAii.Design, ArtOfTest.WebAii.Design.Execution, ArtOfTest.Common,
// ArtOfTest.Common.UnitTesting) that the coded steps use.
using System;
using System.Collections.Generic;
using ArtOfTest.WebAii.Core;
using ArtOfTest.WebAii.Design.Execution;

namespace ArtOfTest.WebAii.Design
{
    /// <summary>
    /// Marks a method as a coded step; the runner runs them in declaration order.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class CodedStepAttribute : Attribute
    {
        public CodedStepAttribute(string description)
        {
            Description = description;
        }

        public string Description { get; }
    }

    /// <summary>
    /// Base of every test class: the running Manager, its browser, actions and log.
    /// </summary>
    public class BaseWebAiiTest
    {
        public Manager Manager
        {
            get { return Manager.Current; }
        }

        public Browser ActiveBrowser
        {
            get { return Manager.Current.ActiveBrowser; }
        }

        public Actions Actions
        {
            get { return ActiveBrowser.Actions; }
        }

        public Log Log
        {
            get { return Manager.Current.Log; }
        }

        public Wait Wait
        {
            get { return new Wait(); }
        }

        /// <summary>
        /// The running test's details, set by the host on each test it runs; null on a test made
        /// with new, which the host never started.
        /// </summary>
        public TestInfo ExecutionContext { get; set; }

        /// <summary>
        /// Set by the host: runs a test file nested in the calling test.
        /// </summary>
        public static Action<BaseWebAiiTest, string> ExecuteTestHandler { get; set; }

        /// <summary>
        /// Runs the test file (a name like Search.tstest) nested in this test, on the same browser;
        /// only a test that the host runs can do so.
        /// </summary>
        public void ExecuteTest(string testPath)
        {
            if (ExecutionContext == null)
            {
                throw new InvalidOperationException("ExecuteTest on a test that the host did not start");
            }
            ExecuteTestHandler(this, testPath);
        }

        /// <summary>
        /// Called by the runner after the last step of every test it runs, a nested one too.
        /// </summary>
        public virtual void OnAfterTestCompleted(TestResult result)
        {
        }
    }
}

namespace ArtOfTest.WebAii.Design.Execution
{
    /// <summary>
    /// The outcome of a finished test.
    /// </summary>
    public class TestResult
    {
        public TestResult(bool passed, TestInfo parent)
        {
            Passed = passed;
            Parent = parent;
        }

        public bool Passed { get; }

        /// <summary>
        /// The test that ran.
        /// </summary>
        public TestInfo Parent { get; }
    }
}

namespace ArtOfTest.Common
{
    public enum StringCompareType
    {
        Contains
    }

    public static class CompareUtils
    {
        /// <summary>
        /// Contains: the text holds the expected text, case and all.
        /// </summary>
        public static bool StringCompare(string text, string expected, StringCompareType compareType)
        {
            return text != null && text.Contains(expected, StringComparison.Ordinal);
        }
    }
}

namespace ArtOfTest.Common.UnitTesting
{
    public static class Assert
    {
        public static void AreEqual<T>(T expected, T actual)
        {
            if (!EqualityComparer<T>.Default.Equals(expected, actual))
            {
                throw new InvalidOperationException("Assert.AreEqual failed: expected " + expected + ", actual " + actual);
            }
        }
    }
}
