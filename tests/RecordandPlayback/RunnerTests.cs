/*
 * Runs recorded web jobs end to end through TestRunner.Run and checks the log each run writes. It
 * also calls UserActions directly, on a page opened by a Manager that the test builds itself. Run
 * captures the log in a StringWriter, checks the exit code and returns the text for the line
 * checks.
 */
using System.IO;
using System.Linq;
using ArtOfTest.WebAii.Core;
using RecordandPlaybackFramework;
using WebAii.Runner;
using Xunit;

namespace Tests.RecordandPlayback
{
    /// <summary>
    /// 001's web jobs through the runner's own path on the local pages. The runner sets the one
    /// Manager.Current, so these tests run one at a time.
    /// </summary>
    [Collection("WebAii")]
    public class RunnerTests
    {
        /// <summary>
        /// Returns the whole log of one job run so callers can search it. The exit code is checked
        /// first, so a wrong code fails before any line check.
        /// </summary>
        internal static string Run(string testName, string startUrl, int expectedExit)
        {
            StringWriter output = new StringWriter();
            // Every run gets a fresh Settings with WaitTimeout 300. The ElementStatus failure test
            // depends on a wait step timing out under this setting.
            int exit = TestRunner.Run(testName, startUrl, new Settings { WaitTimeout = 300 }, output);
            Assert.True(exit == expectedExit, output.ToString());
            return output.ToString();
        }

        /// <summary>
        /// Each row gives a job name, then its start URL (the first row passes null through as is),
        /// then the log lines that must appear. The params array gathers the remaining row values
        /// into expected.
        /// </summary>
        [Theory]
        [InlineData("WebTest1", null, "Set text 'PASSWORD_PLACEHOLDER' in [id=Passwd, tagname=input]", "Navigate to https://mail.google.com/")]
        [InlineData("_1GmailLogin", "http://www.gmail.com/", "Set text 'j.sample.user' in [tagname=input, id=Email]", "Navigate to https://accounts.google.com/ServiceLogin")]
        [InlineData("_2GmailLogout", "https://mail.google.com/", "Click [id=gb, |, tagIndex=span:34]", "Navigate to http://www.gmail.com/")]
        [InlineData("ElementStatus", "http://www.gmail.com/", "Wait for element", "Element is visible", "Element is Enabled")]
        [InlineData("check", "http://the-internet.herokuapp.com/checkboxes", "Check [id=checkboxes, |, tagIndex=input:0]: True", "the item is checked")]
        [InlineData("dropdown", "http://the-internet.herokuapp.com/dropdown", "Select value '2' in [id=dropdown, tagname=select]", "item selected from list")]
        [InlineData("Hover", "http://the-internet.herokuapp.com/hovers", "Hover over [id=content, |, tagIndex=img:0] <img>")]
        [InlineData("Entertextandverifytext", "https://www.google.co.in/", "Set text 'telerik' in [id=lst-ib, tagname=input]", "Step Entertext_CodedStep")]
        [InlineData("click", "https://www.google.co.in/", "Step WebTest2_CodedStep: Click 'BtnGButtonTag'\n  passed")]
        public void Job_RunsAllStepsThrough(string testName, string startUrl, params string[] expected)
        {
            // Carriage returns are dropped so that expected text with a bare \n, as in the click
            // row, matches whatever newline the writer used.
            string output = Run(testName, startUrl, 0).Replace("\r", "");
            foreach (string line in expected)
            {
                Assert.Contains(line, output);
            }
            Assert.DoesNotContain("FAILED", output);
            // Exit code 0 alone is not enough. The logout test below shows a job that logs missed
            // clicks and still exits with 0.
            Assert.DoesNotContain("Element not clicked", output);
        }

        [Fact]
        public void UserActions_TypeIntoTheEmailField()
        {
            StringWriter output = new StringWriter();
            new Manager(new Settings(), output).ActiveBrowser.NavigateTo("http://www.gmail.com/", true);
            UserActions actions = new UserActions();

            actions.method2();
            actions.Typetext(actions.Pages.Gmail.EmailEmail);

            Assert.Contains("Set text 'j.sample.user' in [tagname=input, id=Email]", output.ToString());
            Assert.Contains("Set text 'telerik' in [tagname=input, id=Email]", output.ToString());
        }

        [Fact]
        public void UserActions_Dropdown_ValueThatNoOptionHas_GivesFalse()
        {
            new Manager(new Settings(), new StringWriter()).ActiveBrowser.NavigateTo("http://the-internet.herokuapp.com/dropdown", true);
            UserActions actions = new UserActions();

            // A value that matches no option makes dropdown return false instead of throwing.
            Assert.False(actions.dropdown(actions.Pages.TheInternet.DropdownSelect, "9"));
        }

        [Fact]
        public void GmailLogout_OnTheSignInPage_LogsEachMissedClickAndGoesOn()
        {
            string output = Run("_2GmailLogout", "http://www.gmail.com/", 0);

            // Lines are trimmed and compared whole, so the count is exactly the two missed clicks
            // and not lines that merely contain the phrase.
            Assert.Equal(2, output.Split('\n').Count(l => l.Trim() == "Element not clicked"));
            Assert.Contains("  passed", output);
        }

        [Fact]
        public void ElementStatus_OnAPageWithoutTheHeading_LogsFalseAndFailsItsWaitStep()
        {
            string output = Run("ElementStatus", "http://the-internet.herokuapp.com/checkboxes", 1).Replace("\r", "");

            Assert.Contains("Not wait for element", output);
            Assert.Contains("Element is not visible", output);
            // The step's name and its FAILED result must sit on adjacent lines, which only holds
            // after the carriage returns are removed above.
            Assert.Contains("Step ElementStatus_CodedStep2: Wait for Exists 'SignInToH2Tag'\n  FAILED: TimeoutException", output);
        }
    }
}
