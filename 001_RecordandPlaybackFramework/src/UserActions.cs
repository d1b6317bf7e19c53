/*
 * Wraps common element operations so that a failure is logged or turned into a return value
 * instead of ending the test step. Click and Typetext catch any exception and write a line to Log.
 * dropdown, Check, Hover, waitExists, Isvisble and IsEnble return true or the element's state on
 * success and false on any exception, so a false result cannot tell a failed call from a negative
 * answer. method2 and WaitForTextContains catch nothing, so their errors reach the caller. Other
 * test classes create their own instance with new and pass in elements taken from their own Pages.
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
    public class UserActions : BaseWebAiiTest
    {
        private Pages _pages;
        /// <summary>
        /// Built lazily from Manager.Current; only method2 reads it, since the other methods work
        /// on elements passed in.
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
        /// Types the fixed user name into Pages.Gmail.EmailEmail with no catch, so a failure in
        /// SetText reaches the caller.
        /// </summary>
        public void method2()
        {
            HtmlInputEmail locator = Pages.Gmail.EmailEmail;
            string str = Pages.Gmail.EmailEmail.ToString();
            if(str.Equals(null))
            {
                Log.WriteLine("element is null");
            }
            Actions.SetText(locator, "j.sample.user");
            
        }

        /// <summary>
        /// Whatever element is passed in receives the fixed text telerik; an exception only has its
        /// message logged, and the step goes on.
        /// </summary>
        public void Typetext(HtmlInputEmail loc)
        {
            try
            {
                Actions.SetText(loc, "telerik");
            }
            catch (Exception e)
            {
                Log.WriteLine(e.Message);
            }
            
        }

        /// <summary>
        /// Any exception from the click is swallowed after a fixed log line, so callers get no
        /// signal that the click failed.
        /// </summary>
        public void Click(HtmlControl loc)
        {
            try
            {
                loc.Click();
            }
            catch (Exception)
            {
                Log.WriteLine("Element not clicked");
            }
        }

        /// <summary>
        /// index is matched against an option's value attribute, not its position: dropdown(sel,
        /// "2") picks the option whose value is 2, and returns false if that selection throws.
        /// </summary>
        public bool dropdown(HtmlSelect loc, string index)
        {
            try
            {
                loc.SelectByValue(index, true, true);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool Check(HtmlInputCheckBox loc)
        {
            try
            {
                loc.Check(true, true, true);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool Hover(HtmlImage loc)
        {
            try
            {
                // Returns true as soon as MouseHover completes without throwing; nothing on the
                // page is checked afterwards.
                loc.MouseHover();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool Isvisble(HtmlControl loc)
        {
            try
            {
                // An exception while querying visibility is reported the same as a hidden element,
                // as false.
                return (loc.IsVisible());
            }
            catch (Exception)
            {
                return (false);
            }
        }

        public bool IsEnble(HtmlControl loc)
        {
            try
            {
                // A failure reading IsEnabled is reported as false, the same as a disabled
                // element.
                return (loc.IsEnabled);
            }
            catch (Exception)
            {
                return (false);
            }
        }

        public bool waitExists(HtmlControl loc)
        {
            try
            {

                // ForExists with no arguments waits up to the framework's default timeout; a
                // timeout exception becomes false.
                loc.Wait.ForExists();
                return true;
            }
            catch (Exception)
            {
                return (false);
            }

        }
        /// <summary>
        /// Blocks until the element's TextContent contains text, with no catch, so a timeout or
        /// other exception reaches the caller; for example, text Inbox is satisfied by content
        /// Inbox (3).
        /// </summary>
        public void WaitForTextContains(HtmlDiv loc,string text)
        {
            Control element = loc;

            // The lambda is evaluated against the element's base element each time the wait checks
            // it, and the wait ends once it returns true.
            element.BaseElement.Wait.ForCondition(
                (e, o) =>
                {
                    return CompareUtils.StringCompare(e.TextContent,
                        text,
                        StringCompareType.Contains);
                });
        }


    }
}
