/*
 * Reads a login name from a custom App.config section and types it into the email field of
 * Pages.Gmail. The step asks ConfigurationManager for the INPUTDATA section, expects it back as a
 * NameValueCollection, takes the Username entry and hands that value to Actions.SetText.
 */
using System.Configuration;
using System.Collections.Specialized;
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
    public class AppconfigTest : BaseWebAiiTest
    {
        
    private Pages _pages;
    /// <summary>
    /// Built from Manager.Current on first read and kept for the life of this instance, so every
    /// step here works on one Pages object.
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

    [CodedStep(@"New Coded Step")]
    public void AppconfigTest_CodedStep() 
    {
    
        string sConfigSection = "INPUTDATA";
        string sintputname = "Username";
        

        //This returns appsetting values using App.config file    
        NameValueCollection nvclogindata = ConfigurationManager.GetSection(sConfigSection) as NameValueCollection;
        // The as-cast yields null when the section is absent or is not a NameValueCollection, and
        // this indexer then throws; a missing Username key instead gives a null string.
        string username = nvclogindata[sintputname];
       
        // The configured value is typed exactly as read, with no trimming or empty check.
        Actions.SetText(Pages.Gmail.EmailEmail, username);
    }
    }
    }
