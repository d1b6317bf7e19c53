/*
 * Runs recorded and coded WebAii tests through RunnerTests.Run and checks the runner's printed
 * log. Each call passes a test name, an optional start URL, and 0 where the test should pass or 1
 * where it should fail. The asserts then match exact indented log lines. The nested classes are
 * coded-step tests that the runner can be pointed at by name. The class sits in the WebAii
 * collection, so xUnit never runs it in parallel with other tests in that collection.
 */
using System.IO;
using ArtOfTest.WebAii.Core;
using ArtOfTest.WebAii.Design;
using JalroVik;
using Tests.RecordandPlayback;
using Xunit;

namespace Tests.JalroVik
{
    /// <summary>
    /// 002's jobs through the runner's own path on the local pages, in the one WebAii collection.
    /// </summary>
    [Collection("WebAii")]
    public class JalroVikTests
    {
        /// <summary>
        /// Hands itself in to Common2.
        /// </summary>
        public class Common2Caller : BaseWebAiiTest
        {
            [CodedStep("Search through Common2")]
            public void Search()
            {
                new Common2(this).actionSearch();
            }
        }

        public class MissingTestCaller : BaseWebAiiTest
        {
            [CodedStep("Execute a missing test")]
            public void Missing()
            {
                ExecuteTest("Missing.tstest");
            }
        }

        [Theory]
        [InlineData("CallingTest", null)]
        [InlineData("Common2Caller", null)]
        public void NestedSearch_RunsTheRecordedStepsOfSearchTstest(string testName, string startUrl)
        {
            // Carriage returns are stripped so that the multi-line asserts below, written with \n,
            // match on Windows too.
            string output = RunnerTests.Run(testName, startUrl, 0).Replace("\r", "");

            Assert.Contains("    Set text 'telerik' in [id=search_form_input_homepage, tagname=input]\n    passed\n", output);
            // The log must show the inner test passing, then its calling step passing, then the
            // outer test passing, in that order.
            Assert.Contains("    Click [id=search_button_homepage, tagname=input]\n    Navigate to https://duckduckgo.com/html\n    passed\n  Test passed\n  passed\nTest passed", output);
        }

        [Fact]
        public void WaitForGridToLoad_LogsTheHeaderCellCount()
        {
            string output = RunnerTests.Run("WaitForGridToLoad", "http://demos.telerik.com/silverlight/#GridView/FirstLook", 0);

            Assert.Contains("    Column Count: 4", output);
        }

        [Fact]
        public void Child_ReadsTheParentDetailsAfterTheTest()
        {
            Assert.Contains("Test passed", RunnerTests.Run("Child", null, 0));
        }

        [Fact]
        public void Pages_ResolveTheButtonByXamlPathAndTheGridCell()
        {
            new Manager(new Settings(), new StringWriter()).ActiveBrowser.NavigateTo("http://demos.telerik.com/silverlight/", true);
            Pages pages = new Pages(Manager.Current);

            Assert.NotNull(pages.Silverlight5Controls.SilverlightApp.BtnRadbutton);
            Assert.NotNull(pages.TelerikGridViewFor.SilverlightApp.Cell02Gridviewcell);
        }

        [Fact]
        public void WaitForGridToLoad_GridWithOneHeaderCell_FailsAfterItsWait()
        {
            string output = RunnerTests.Run("WaitForGridToLoad", "http://demos.telerik.com/silverlight/OneColumn", 1);

            // The whole wait must run out before the step fails. Because of that, the column count
            // line must never appear.
            Assert.Contains("FAILED: TimeoutException: Wait.For on Telerik.WebAii.Controls.Xaml.RadGridView timed out after 15000 ms", output);
            Assert.DoesNotContain("Column Count", output);
        }

        [Fact]
        public void ExecuteTest_MissingTestFile_FailsTheStep()
        {
            // MissingTestCaller asks ExecuteTest for a file that does not exist, so its step has
            // to fail.
            string output = RunnerTests.Run("MissingTestCaller", null, 1);

            Assert.Contains("FAILED: FileNotFoundException", output);
        }
    }
}
