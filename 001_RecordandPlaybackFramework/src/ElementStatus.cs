/*
 * Checks the state of the SignInToH2Tag heading on Pages.Gmail in three steps, using the
 * UserActions helpers for waiting, visibility and enablement. Those helpers return false instead
 * of throwing, so the first step only logs what it finds and carries on. The hard checks are the
 * Assert on IsEnabled in the second step and the unwrapped wait in the third, where a timeout
 * fails the step.
 */
using RecordandPlaybackFramework;
using RecordandPlaybackFramework.PageConstants;
using RecordandPlaybackFramework.PageParts;
using RecordandPlaybackFramework.TestSuites;
using ArtOfTest.Common;
using ArtOfTest.Common.Design;
using ArtOfTest.Common.UnitTesting;
using ArtOfTest.WebAii.Controls;
using ArtOfTest.WebAii.Controls.HtmlControls;
using ArtOfTest.WebAii.Core;
using ArtOfTest.WebAii.Design;
using ArtOfTest.WebAii.Design.Execution;
using ArtOfTest.WebAii.DragDrop;
using ArtOfTest.WebAii.Drawing;
using ArtOfTest.WebAii.Extensions.TestCleanup;
using ArtOfTest.WebAii.Find;
using ArtOfTest.WebAii.Logbook;
using ArtOfTest.WebAii.Logging;
using ArtOfTest.WebAii.MouseKeyboard;
using ArtOfTest.WebAii.ObjectModel;
using ArtOfTest.WebAii.Popups;
using ArtOfTest.WebAii.ShadowDom;
using ArtOfTest.WebAii.Silverlight;
using ArtOfTest.WebAii.Silverlight.UI;
using ArtOfTest.WebAii.Win32;
using ArtOfTest.WebAii.Win32.Dialogs;
using ArtOfTest.WebAii.Win32.Win32Helpers;
using ArtOfTest.WebAii.Core.Snapshots;

namespace RecordandPlaybackFramework
{
    public class ElementStatus : BaseWebAiiTest
    {
        private Pages _pages;
        /// <summary>
        /// Created on first access from Manager.Current and then kept for this test instance.
        /// </summary>
        public Pages Pages
        {
            get
            {
                if (_pages == null)
                {
                    _pages = new Pages(Manager.Current);
                }
                return _pages;
            }
        }
        /// <summary>
        /// Helper object built together with this test instance and shared by all three steps.
        /// </summary>
        UserActions UAobj = new UserActions();
        [CodedStep(@"Verify element 'SignInToH2Tag' 'is' visible.")]
        public void ElementStatus_CodedStep()
        {
            HtmlControl stz = Pages.Gmail.SignInToH2Tag;
            // waitExists swallows any exception, so a timeout shows up only as false here and the
            // step still goes on to the visibility check.
            bool display = UAobj.waitExists(stz);
            if (display == true)
                Log.WriteLine("Wait for element");
            else
                Log.WriteLine("Not wait for element");
            // Isvisble also maps an exception to false, so the not-visible log line covers both a
            // hidden element and one that could not be queried.
            bool visiable = UAobj.Isvisble(stz);
            if (visiable == true)
                Log.WriteLine("Element is visible");
            else
                Log.WriteLine("Element is not visible");
        }

        [CodedStep(@"Verify 'SignInToH2Tag' is enabled")]
        public void ElementStatus_CodedStep1()
        {
            // The Assert runs before the helper call, so a disabled element fails the step here
            // and the log lines below are not reached.
            Assert.AreEqual(true, Pages.Gmail.SignInToH2Tag.IsEnabled);
            HtmlControl stz = Pages.Gmail.SignInToH2Tag;
            bool display = UAobj.IsEnble(stz);
            if(display == true)
                Log.WriteLine("Element is Enabled");
            else
                Log.WriteLine("Element is not Enabled");

        }

        [CodedStep(@"Wait for Exists 'SignInToH2Tag'")]
        public void ElementStatus_CodedStep2()
        {

            // Unlike UserActions.waitExists, this wait is not wrapped, so a timeout or any other
            // exception fails the step.
            Pages.Gmail.SignInToH2Tag.Wait.ForExists();
        }
    }
}
