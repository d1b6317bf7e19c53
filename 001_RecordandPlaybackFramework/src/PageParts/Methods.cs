/*
 * Combines the Constants element accessors and the UserActions helpers into a sign-in sequence and
 * a sign-out sequence that the test suite classes call. GmailLogin clicks the email field, types
 * the fixed user name through Methods_CodedStep1 and clicks Next. GmailLogout opens the account
 * menu, clicks the sign-out link and waits for the Next button to exist again. The clicks and the
 * final wait go through UserActions, which log or return false on failure instead of throwing, so
 * a missing element does not stop either sequence.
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

namespace RecordandPlaybackFramework.PageParts
{
    
    public class Methods : BaseWebAiiTest
    {
        private Pages _pages;
        /// <summary>
        /// Created from Manager.Current the first time it is read, then held for this instance.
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
        /// Helper and element-accessor objects created with this instance and used by both
        /// sequences.
        /// </summary>
        UserActions UAobj = new UserActions();

        Constants Page_consts = new Constants();
        
        public void GmailLogin()
        {
            UAobj.Click(Page_consts.Email_field());
            // Typing goes through this coded step rather than a UserActions wrapper, so an
            // exception from SetText is not caught here and ends GmailLogin.
            Methods_CodedStep1();
            UAobj.Click(Page_consts.Next_Button());
            
        }
        public void GmailLogout()
        {
            UAobj.Click(Page_consts.Click_Account());
            UAobj.Click(Page_consts.Click_signout());
            // The bool from waitExists is dropped, so a timeout is neither logged nor raised to
            // the caller.
            UAobj.waitExists(Page_consts.WaitForNextsubmit());
        }

        [CodedStep(@"New Coded Step")]
        public void Methods_CodedStep1()
        {
            Actions.SetText(Pages.Gmail.EmailEmail, "j.sample.user");
        }

    }
}
