/*
 * Gives named accessors for the elements used by the sign-in and sign-out flows, each returning an
 * element object from the Pages model built on Manager.Current. The methods only hand back the
 * element and do nothing to the page. Callers such as Methods and WebTest1 pass the result on to
 * UserActions.Click or Actions.SetText. Each element is read from Pages at the moment of the call.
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

namespace RecordandPlaybackFramework.PageConstants
{
    public class Constants : BaseWebAiiTest
    {
        
    private Pages _pages;
    /// <summary>
    /// Lazily built from Manager.Current on first read and reused by every accessor below.
    /// </summary>
    public Pages Pages
    {
        get
        {
            if(_pages == null)
            {
			    _pages = new Pages(Manager.Current);
            }
			return _pages;
        }
    }
        [CodedStep(@"Email field")]
        public HtmlInputEmail Email_field()
        {
        
            return Pages.Gmail.EmailEmail;
        }

        /// <summary>
        /// Whatever the step text says, this returns the button only; the click itself is left to
        /// the caller.
        /// </summary>
        [CodedStep(@"click next button")]
        public HtmlInputSubmit Next_Button()
        {
            return Pages.Gmail.NextSubmit;
            
                        
        }
        [CodedStep(@"Click 'Span'")]
        public HtmlSpan Click_Account()
        {
            // Click_Account and Click_signout both read from the Inbox5623K page object rather
            // than Gmail.
            return Pages.Inbox5623K.Span;
        }

        [CodedStep(@"Click 'Gb71Link'")]
        public HtmlAnchor Click_signout()
        {
            return Pages.Inbox5623K.Gb71Link;
        }

        [CodedStep(@"Wait for Exists 'NextSubmit'")]
        public HtmlInputSubmit WaitForNextsubmit()
        {
            // Returns the same element as Next_Button; GmailLogout uses it to wait for the button
            // after signing out.
            return Pages.Gmail.NextSubmit;
        }
    }
}
