// Stand-in for the Silverlight part of the web-test framework (ArtOfTest.WebAii.Silverlight): the
// page's Silverlight apps, each with its visual tree read from the XAML file that the app's object
// element names in its source parameter, and finding elements in that tree.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using AngleSharp.Dom;
using ArtOfTest.WebAii.Controls.HtmlControls;
using ArtOfTest.WebAii.Core;

namespace ArtOfTest.WebAii.Silverlight
{
    /// <summary>
    /// The apps of a page are its object elements of a Silverlight type, in page order.
    /// </summary>
    public static class SilverlightAppFinder
    {
        public static int GetSilverlightAppIndex(Browser browser, HtmlControl host)
        {
            return Hosts(browser).IndexOf(host.BaseElement.Node);
        }

        /// <summary>
        /// Reads each app's XAML file, its source parameter taken relative to the page.
        /// </summary>
        public static IList<SilverlightApp> SilverlightApps(Browser browser)
        {
            return Hosts(browser)
                .Select(o => new Uri(browser.Url, o.QuerySelector("param[name=source]").GetAttribute("value")))
                .Select(source => new SilverlightApp(new VisualFind(XDocument.Load(browser.LocalFile(source)).Root)))
                .ToList();
        }

        private static List<IElement> Hosts(Browser browser)
        {
            return browser.Document.QuerySelectorAll("object[type^='application/x-silverlight']").ToList();
        }
    }

    public class SilverlightApp
    {
        internal SilverlightApp(VisualFind find)
        {
            Find = find;
        }

        public VisualFind Find { get; }
    }

    /// <summary>
    /// Finds elements in an app's visual tree.
    /// </summary>
    public class VisualFind
    {
        internal VisualFind(XElement root)
        {
            Root = root;
        }

        internal XElement Root { get; }
    }

    /// <summary>
    /// Criteria for one element of the visual tree: "XamlTag=tag" matches the element's tag and
    /// "name=value" an attribute (attached ones by their last part, e.g. AutomationId), names in any
    /// case, values exactly; the first descendant that meets them all is taken. "|" searches inside
    /// the element found so far; "XamlPath=/tag[i]/tag[name=value]" walks down from it, one child a
    /// step: the i-th (from 0) child of that tag, or the first one with that attribute value.
    /// </summary>
    public class XamlFindExpression
    {
        private readonly string[] _clauses;

        public XamlFindExpression(params string[] clauses)
        {
            _clauses = clauses;
        }

        internal XElement Locate(XElement root)
        {
            XElement found = root;
            int start = 0;
            for (int i = 0; i <= _clauses.Length && found != null; i++)
            {
                if (i == _clauses.Length || _clauses[i] == "|")
                {
                    found = Match(found, _clauses[start..i]);
                    start = i + 1;
                }
            }
            return found;
        }

        private static XElement Match(XElement scope, string[] group)
        {
            if (!group[0].StartsWith("XamlPath="))
            {
                return scope.Descendants().FirstOrDefault(e => group.All(c => Matches(e, c)));
            }
            foreach (string step in group[0].Substring("XamlPath=".Length).Split('/', StringSplitOptions.RemoveEmptyEntries))
            {
                Match parts = Regex.Match(step, @"^(\w+)\[(.+)\]$");
                IEnumerable<XElement> children = scope.Elements().Where(e => Matches(e, "XamlTag=" + parts.Groups[1].Value));
                string pick = parts.Groups[2].Value;
                scope = int.TryParse(pick, out int index) ? children.ElementAtOrDefault(index) : children.FirstOrDefault(e => Matches(e, pick));
                if (scope == null)
                {
                    return null;
                }
            }
            return scope;
        }

        private static bool Matches(XElement element, string clause)
        {
            int equals = clause.IndexOf('=');
            string name = clause.Substring(0, equals);
            string value = clause.Substring(equals + 1);
            if (name.Equals("XamlTag", StringComparison.OrdinalIgnoreCase))
            {
                return element.Name.LocalName.Equals(value, StringComparison.OrdinalIgnoreCase);
            }
            return element.Attributes().Any(a => a.Name.LocalName.Split('.').Last().Equals(name, StringComparison.OrdinalIgnoreCase) && a.Value == value);
        }

        public override string ToString()
        {
            return "[" + string.Join(", ", _clauses) + "]";
        }
    }

    /// <summary>
    /// A XAML control bound to its element of the visual tree.
    /// </summary>
    public class XamlControl
    {
        internal XElement Node { get; set; }

        /// <summary>
        /// The controls of this type among the element's descendants.
        /// </summary>
        internal List<T> Descendants<T>() where T : XamlControl, new()
        {
            return Node.Descendants().Where(e => e.Name.LocalName == typeof(T).Name).Select(e => new T { Node = e }).ToList();
        }
    }

    /// <summary>
    /// A page object over an app's visual tree.
    /// </summary>
    public class XamlElementContainer
    {
        private readonly VisualFind _find;

        public XamlElementContainer(VisualFind find)
        {
            _find = find;
        }

        /// <summary>
        /// Finds the element now; throws when none meets the criteria.
        /// </summary>
        public T Get<T>(params string[] clauses) where T : XamlControl, new()
        {
            XamlFindExpression expression = new XamlFindExpression(clauses);
            XElement node = expression.Locate(_find.Root);
            if (node == null)
            {
                throw new InvalidOperationException("Element not found: " + expression);
            }
            return new T { Node = node };
        }
    }
}
