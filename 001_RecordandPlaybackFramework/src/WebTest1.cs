/*
 * Holds the recorded sample tests as coded steps. WebTest1 walks a sign-in flow, and the smaller
 * classes check a box, select a dropdown option, hover an image, and type a search term and wait
 * for result text. Each class builds its own Pages lazily from Manager.Current and its own
 * UserActions, so no state is shared between classes. The WebTest1 steps depend on running in
 * their declared order, each acting on the page the previous one left. Where a step must fail on
 * error, it rethrows or asserts on the bool a UserActions helper returns.
 */
using System;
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
	public class WebTest1 : BaseWebAiiTest
    {
        
    private Pages _pages;
    /// <summary>
    /// Built on first use from Manager.Current and reused by all WebTest1 steps.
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
    /// <summary>
    /// Shared by all WebTest1 steps: Constants supplies the email field and Next button, and
    /// UserActions does the clicks.
    /// </summary>
    UserActions UAobj = new UserActions();
    Constants Page_consts = new Constants();

    [CodedStep(@"Navigate to : 'http://www.gmail.com/'")]
    public void WebTest1_CodedStep() 
    {
        ActiveBrowser.NavigateTo("http://www.gmail.com/", true);
    }

    [CodedStep(@"Click 'EmailEmail'")]
    public void WebTest1_CodedStep1() 
    {
        // UAobj.Click logs and swallows any failure, so this step passes even if the email field
        // is missing.
        UAobj.Click(Page_consts.Email_field());
    }

    [CodedStep(@"Enter text 'j.sample.user' in 'EmailEmail'")]
    public void WebTest1_CodedStep2() 
    {
        // A failed SetText is logged and fails the step.
        try
        {
            // Email_field is evaluated inside the try, so a failure to find the field is caught
            // too; the bare throw below rethrows the original exception with its stack trace.
            Actions.SetText(Page_consts.Email_field(), "j.sample.user");

        }
        catch(Exception)
        {
            Log.WriteLine("unable to locate the element");
            throw;
        }
    }

    [CodedStep(@"Click 'NextSubmit'")]
    public void WebTest1_CodedStep3() 
    {
        // Uses the same swallow-and-log click, so the next step runs on whatever page is then
        // loaded.
        UAobj.Click(Page_consts.Next_Button());

    }

    [CodedStep(@"Enter text 'PASSWORD_PLACEHOLDER' in 'PasswdPassword'")]
    public void WebTest1_CodedStep4() 
    {
        // This SetText is not wrapped, so any exception fails the step.
        Actions.SetText(Pages.Gmail0.PasswdPassword, "PASSWORD_PLACEHOLDER");
    }

    [CodedStep(@"Click 'SignInSubmit'")]
    public void WebTest1_CodedStep5() 
    {
        HtmlInputSubmit elem = Pages.Gmail0.SignInSubmit;
        // Clicked through UserActions, so a failed sign-in click is only logged.
        UAobj.Click(elem);
    }

    [CodedStep(@"Wait for 'TextContent' 'Contains' 'COMPOSE' on 'COMPOSEDiv'")]
    public void WebTest1_CodedStep6() 
    {
        // The upcast to Control exposes BaseElement; the wait ends once TextContent contains
        // COMPOSE, and a timeout fails the step because nothing catches it.
        Control ctrl = Pages.Inbox5595K.COMPOSEDiv;

        ctrl.BaseElement.Wait.ForCondition(
            (e, o) =>
            {
                return CompareUtils.StringCompare(e.TextContent,
                    "COMPOSE",
                    StringCompareType.Contains);
            });
    }
    }

    /// <summary>
    /// Checks one checkbox and logs the outcome; UserActions.Check returns false on any exception,
    /// so this step never fails on its own.
    /// </summary>
    public class check : BaseWebAiiTest
    {
        private Pages _pages;
        /// <summary>
        /// Lazily created from Manager.Current when first read.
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

        UserActions UAobj = new UserActions();


        [CodedStep(@"Check 'CheckBox' to be 'True'")]
        public void WebTest2check_CodedStep()
        {
            HtmlInputCheckBox loc = Pages.TheInternet0.CheckBox;
            bool display = UAobj.Check(loc);
            if (display == true)
                Log.WriteLine("the item is checked");
            else
                Log.WriteLine("Not checked");
        }
    }

    public class click : BaseWebAiiTest
    {
        private Pages _pages;
        /// <summary>
        /// Lazily created from Manager.Current, like the other classes in this file.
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

        UserActions UAobj = new UserActions();


        [CodedStep(@"Click 'BtnGButtonTag'")]
        public void WebTest2_CodedStep()
        {
        }
    }
    /// <summary>
    /// Types a search term into one page and then waits for a result element on another page to
    /// contain expected text.
    /// </summary>
    public class Entertextandverifytext : BaseWebAiiTest
    {
        private Pages _pages;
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

        UserActions UAobj = new UserActions();

        [CodedStep(@"Enter text 'telerik' in 'LstIbText'")]
        public void WebTest2Entertext_CodedStep()
        {
            HtmlInputText loc = Pages.Google0.LstIbText;
            // SetText is called directly rather than through UserActions.Typetext, so an exception
            // here fails the step.
            Actions.SetText(Pages.Google0.LstIbText, "telerik");
        }

        [CodedStep(@"Wait for 'TextContent' 'Contains' 'Telerik' on 'TelerikDiv'")]
        public void Entertext_CodedStep()
        {
            HtmlDiv elem = Pages.TelerikGoogleSearch0.TelerikDiv;
            string text = "Telerik";
            // WaitForTextContains catches nothing, so if the text never appears the wait's timeout
            // fails this step.
            UAobj.WaitForTextContains(elem, text);
        }
    }
    /// <summary>
    /// Sample hover over an avatar image; a failed hover fails the step.
    /// </summary>
    public class Hover : BaseWebAiiTest
    {
        private Pages _pages;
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

        UserActions UAobj = new UserActions();
        [CodedStep(@"Desktop command: HoverOver on UserAvatarImage")]
        public void WebTest2Hover_CodedStep()
        {
            HtmlImage loc = Pages.TheInternet1.UserAvatarImage;
            // Hover returns true once MouseHover completes without throwing, so this Assert checks
            // only that the mouse action ran, not any change on the page.
            Assert.AreEqual(true, UAobj.Hover(loc));
        }
    }

    /// <summary>
    /// Sample step that selects an option by value and logs when the selection succeeds; a failed
    /// selection fails the step.
    /// </summary>
    public class dropdown : BaseWebAiiTest
    {
        private Pages _pages;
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

        UserActions UAobj = new UserActions();

        [CodedStep(@"Select 'ByValue' option '2' on 'DropdownSelect'")]
        public void WebTest3_CodedStep()
        {
            HtmlSelect loc = Pages.TheInternet.DropdownSelect;
            // Selects the option whose value attribute is "2", not the option at position 2.
            bool display =UAobj.dropdown(loc ,"2");
            Assert.AreEqual(true, display);
            // When reached, this condition is always true, because a false result has already
            // failed the Assert above.
            if (display == true)
                Log.WriteLine("item selected from list");
        }
    }
}
