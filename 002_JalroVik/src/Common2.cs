/*
 * Lets a calling WebAii test run the shared search test as a step of its own run.
 */
using ArtOfTest.WebAii.Design;
using ArtOfTest.WebAii.Design.Execution;
using ArtOfTest.WebAii.Controls.HtmlControls;

namespace JalroVik
{
    public class Common2
    {
        ArtOfTest.WebAii.Design.BaseWebAiiTest activeTest = null;
        public Common2(ArtOfTest.WebAii.Design.BaseWebAiiTest callingTest)
        {
            this.activeTest = callingTest;
        }

        public void actionSearch()
        {
            // Runs through the test given to the constructor, so that test must not be null.
            this.activeTest.ExecuteTest("Search.tstest");

        }
    }
}
