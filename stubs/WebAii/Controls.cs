// Stand-in for the element and control types of the web-test framework (ArtOfTest.WebAii.ObjectModel,
// ArtOfTest.WebAii.Controls, ArtOfTest.WebAii.Controls.HtmlControls) that the coded steps use.
using System;
using System.Linq;
using AngleSharp.Dom;
using ArtOfTest.WebAii.Core;
using Element = ArtOfTest.WebAii.ObjectModel.Element;

namespace ArtOfTest.WebAii.ObjectModel
{
    /// <summary>
    /// An element bound to its criteria: each use looks it up on the page the browser shows, and a
    /// missing element throws.
    /// </summary>
    public class Element
    {
        internal Element(Browser browser, HtmlFindExpression expression)
        {
            Browser = browser;
            Expression = expression;
        }

        internal Browser Browser { get; }

        internal HtmlFindExpression Expression { get; }

        internal IElement Node
        {
            get
            {
                IElement node = Browser.Find.Locate(Expression);
                if (node == null)
                {
                    throw new InvalidOperationException("Element not found: " + Expression);
                }
                return node;
            }
        }

        public string TextContent
        {
            get { return Node.TextContent; }
        }

        public ElementWait Wait
        {
            get { return new ElementWait(this); }
        }

        public override string ToString()
        {
            return Expression.ToString();
        }
    }
}

namespace ArtOfTest.WebAii.Controls
{
    /// <summary>
    /// A control over one element of the page.
    /// </summary>
    public class Control
    {
        public Element BaseElement { get; private set; }

        internal void Bind(Element element)
        {
            BaseElement = element;
        }
    }
}

namespace ArtOfTest.WebAii.Controls.HtmlControls
{
    /// <summary>
    /// An HTML element: the actions and states that the coded steps use.
    /// </summary>
    public class HtmlControl : Control
    {
        public Browser OwnerBrowser
        {
            get { return BaseElement.Browser; }
        }

        public ElementWait Wait
        {
            get { return BaseElement.Wait; }
        }

        public bool IsEnabled
        {
            get { return !BaseElement.Node.HasAttribute("disabled"); }
        }

        /// <summary>
        /// False when the element or one around it is hidden (hidden attribute or display:none).
        /// </summary>
        public bool IsVisible()
        {
            for (IElement node = BaseElement.Node; node != null; node = node.ParentElement)
            {
                string style = (node.GetAttribute("style") ?? "").Replace(" ", "");
                if (node.HasAttribute("hidden") || style.Contains("display:none"))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// A submit input submits its form (the browser loads the form's action); an anchor loads
        /// its href; other elements only take the click.
        /// </summary>
        public void Click()
        {
            IElement node = BaseElement.Node;
            WriteLog("Click " + BaseElement);
            if (node.LocalName == "input" && node.GetAttribute("type") == "submit" && node.Closest("form") != null)
            {
                BaseElement.Browser.Follow(node.Closest("form").GetAttribute("action"));
            }
            else if (node.LocalName == "a")
            {
                BaseElement.Browser.Follow(node.GetAttribute("href"));
            }
        }

        public void MouseHover()
        {
            IElement node = BaseElement.Node;
            WriteLog("Hover over " + BaseElement + " <" + node.LocalName + ">");
        }

        internal void WriteLog(string message)
        {
            BaseElement.Browser.Manager.Log.WriteLine(message);
        }
    }

    public class HtmlAnchor : HtmlControl
    {
    }

    public class HtmlButton : HtmlControl
    {
    }

    public class HtmlDiv : HtmlControl
    {
    }

    public class HtmlImage : HtmlControl
    {
    }

    public class HtmlSpan : HtmlControl
    {
    }

    public class HtmlInputEmail : HtmlControl
    {
    }

    public class HtmlInputPassword : HtmlControl
    {
    }

    public class HtmlInputSubmit : HtmlControl
    {
    }

    public class HtmlInputText : HtmlControl
    {
    }

    public class HtmlInputCheckBox : HtmlControl
    {
        /// <summary>
        /// Sets the checked state; the two flags after it concern page scripts, which local pages
        /// do not run.
        /// </summary>
        public void Check(bool isChecked, bool invokeEvents, bool waitAfter)
        {
            IElement node = BaseElement.Node;
            if (isChecked)
            {
                node.SetAttribute("checked", "checked");
            }
            else
            {
                node.RemoveAttribute("checked");
            }
            WriteLog("Check " + BaseElement + ": " + isChecked);
        }
    }

    public class HtmlSelect : HtmlControl
    {
        /// <summary>
        /// Selects the option whose value attribute is the value; throws when none has it. The two
        /// flags concern page scripts, which local pages do not run.
        /// </summary>
        public void SelectByValue(string value, bool invokeEvents, bool waitAfter)
        {
            IHtmlCollection<IElement> options = BaseElement.Node.QuerySelectorAll("option");
            IElement chosen = options.FirstOrDefault(o => o.GetAttribute("value") == value);
            if (chosen == null)
            {
                throw new ArgumentException("No option has the value '" + value + "' in " + BaseElement);
            }
            foreach (IElement option in options)
            {
                option.RemoveAttribute("selected");
            }
            chosen.SetAttribute("selected", "selected");
            WriteLog("Select value '" + value + "' in " + BaseElement);
        }
    }
}
