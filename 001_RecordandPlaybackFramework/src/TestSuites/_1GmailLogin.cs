/*
 * Runs the sign-in sequence as a single coded step by delegating to Methods.GmailLogin. The class
 * keeps its own lazily built Pages. The step itself works through the Methods instance, which
 * creates its own Constants, UserActions and Pages objects, all based on Manager.Current.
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

namespace RecordandPlaybackFramework.TestSuites
{
    public class _1GmailLogin : BaseWebAiiTest
    {
        private Pages _pages;
        /// <summary>
        /// Built from Manager.Current on the first read and kept afterwards.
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
         /// Created with the test instance, so each _1GmailLogin object gets its own Methods,
         /// UserActions and Constants objects.
         /// </summary>
         Methods _gmail_objects = new Methods();
        [CodedStep(@"New Coded Step")]
        public void _1GmailLogin_CodedStep()
        {
            // Click failures inside GmailLogin are only logged by UserActions, so this step can
            // pass even when a click did nothing.
            _gmail_objects.GmailLogin();
        }
    }
}
