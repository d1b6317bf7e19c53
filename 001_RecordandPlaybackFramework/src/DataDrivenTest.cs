/*
 * Pulls one text value out of an XML file that sits beside the build output and types it into the
 * email field of Pages.Gmail. The step builds the path Data/XMLData.xml under
 * AppContext.BaseDirectory and passes that path and the XPath Data/text to XMLData.xml. The inner
 * text it returns goes to Actions.SetText.
 */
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
   public class DataDrivenTest : BaseWebAiiTest
    {
    private Pages _pages;
    /// <summary>
    /// Lazily created on first use from Manager.Current and reused by later reads on this instance.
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
    public void DataDrivenTest_CodedStep() 
    {
        //accessing the tag text here. tag specify the text to access
        string tag="Data/text";

        //file path of the xml text
        string filepath = System.IO.Path.Combine(System.AppContext.BaseDirectory, "Data", "XMLData.xml");

        // Data/text is evaluated from the document node, so it matches a child element named text
        // under a root element named Data; the first match's InnerText comes back, and when
        // nothing matches XMLData.xml reads InnerText from a null node and throws.
        string text = Datadriven.XMLData.xml(filepath, tag);
        Actions.SetText(Pages.Gmail.EmailEmail, text);
    }
  }
}
