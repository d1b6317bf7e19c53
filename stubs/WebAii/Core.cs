// Stand-in for the core of the web-test framework (ArtOfTest.WebAii.Core): the manager, a browser
// that loads local HTML pages in place of web sites, finding elements on them and the actions.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using AngleSharp.Dom;
using AngleSharp.Html.Parser;
using ArtOfTest.WebAii.Controls;
using ArtOfTest.WebAii.Controls.HtmlControls;
using Element = ArtOfTest.WebAii.ObjectModel.Element;

namespace ArtOfTest.WebAii.Core
{
    /// <summary>
    /// What the host sets up: the folder that holds the pages and how long a wait polls.
    /// </summary>
    public class Settings
    {
        /// <summary>
        /// A URL loads the file PagesFolder/host/path. By default the environment variable
        /// WEBAII_PAGES, else the stubs/pages folder found above the running program.
        /// </summary>
        public string PagesFolder { get; set; } = Environment.GetEnvironmentVariable("WEBAII_PAGES") ?? FindPagesFolder();

        /// <summary>
        /// Milliseconds a wait polls before it throws.
        /// </summary>
        public int WaitTimeout { get; set; } = 5000;

        private static string FindPagesFolder()
        {
            for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                string pages = Path.Combine(dir.FullName, "stubs", "pages");
                if (Directory.Exists(pages))
                {
                    return pages;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Holds the browser and the log of the running test; the latest one made is Current.
    /// </summary>
    public class Manager
    {
        public Manager(Settings settings, TextWriter output)
        {
            Settings = settings;
            Log = new Log(output);
            ActiveBrowser = new Browser(this);
            Current = this;
        }

        public static Manager Current { get; private set; }

        public Settings Settings { get; }

        public Browser ActiveBrowser { get; }

        public Log Log { get; }
    }

    /// <summary>
    /// Writes the test's log lines, indented under the step that wrote them.
    /// </summary>
    public class Log
    {
        private readonly TextWriter _output;

        public Log(TextWriter output)
        {
            _output = output;
        }

        public void WriteLine(string message)
        {
            _output.WriteLine("    " + message);
        }
    }

    /// <summary>
    /// A browser over local files: it shows one parsed page at a time.
    /// </summary>
    public class Browser
    {
        internal Browser(Manager manager)
        {
            Manager = manager;
            Find = new Find(this);
            Actions = new Actions(this);
        }

        internal Manager Manager { get; }

        internal Uri Url { get; private set; }

        internal IDocument Document { get; private set; }

        public Find Find { get; }

        public Actions Actions { get; }

        /// <summary>
        /// Loads the page's local file. Loading is synchronous, so the page is always loaded on
        /// return.
        /// </summary>
        public void NavigateTo(string url, bool waitForLoad)
        {
            Manager.Log.WriteLine("Navigate to " + url);
            Uri uri = new Uri(url);
            Document = new HtmlParser().ParseDocument(File.ReadAllText(LocalFile(uri)));
            Url = uri;
        }

        /// <summary>
        /// PagesFolder/host/path (index.html for an empty path or one ending in /); the query and
        /// the fragment are ignored.
        /// </summary>
        internal string LocalFile(Uri uri)
        {
            string path = Uri.UnescapeDataString(uri.AbsolutePath.TrimStart('/'));
            return Path.Combine(Manager.Settings.PagesFolder, uri.Host, path.Length == 0 || path.EndsWith('/') ? path + "index.html" : path);
        }

        /// <summary>
        /// Follows a link or a form action, relative to the page shown.
        /// </summary>
        internal void Follow(string target)
        {
            NavigateTo(new Uri(Url, target ?? "").AbsoluteUri, true);
        }
    }

    /// <summary>
    /// Finds elements on the page the browser shows.
    /// </summary>
    public class Find
    {
        internal Find(Browser browser)
        {
            Browser = browser;
        }

        internal Browser Browser { get; }

        internal IElement Locate(HtmlFindExpression expression)
        {
            return Browser.Document == null ? null : expression.Locate(Browser.Document);
        }
    }

    /// <summary>
    /// Criteria for one element: "name=value" matches exactly and "name=^x" matches a start, where
    /// name is tagname, TextContent or an attribute; "tagIndex=tag:n" takes the n-th (from 0) such
    /// tag; "|" searches inside the element found so far.
    /// </summary>
    public class HtmlFindExpression
    {
        private readonly string[] _clauses;

        public HtmlFindExpression(params string[] clauses)
        {
            _clauses = clauses;
        }

        internal IElement Locate(IParentNode root)
        {
            IElement found = null;
            List<string> group = new List<string>();
            foreach (string clause in _clauses.Append("|"))
            {
                if (clause != "|")
                {
                    group.Add(clause);
                    continue;
                }
                found = Match(found ?? root, group);
                if (found == null)
                {
                    return null;
                }
                group.Clear();
            }
            return found;
        }

        private static IElement Match(IParentNode scope, List<string> clauses)
        {
            IEnumerable<IElement> candidates = scope.QuerySelectorAll("*");
            int index = 0;
            foreach (string clause in clauses)
            {
                int equals = clause.IndexOf('=');
                string name = clause.Substring(0, equals);
                string value = clause.Substring(equals + 1);
                if (name == "tagIndex")
                {
                    string[] parts = value.Split(':');
                    name = "tagname";
                    value = parts[0];
                    index = int.Parse(parts[1]);
                }
                candidates = candidates.Where(e => Matches(Read(e, name), value));
            }
            return candidates.ElementAtOrDefault(index);
        }

        private static string Read(IElement element, string name)
        {
            if (name == "tagname")
            {
                return element.LocalName;
            }
            return name == "TextContent" ? element.TextContent : element.GetAttribute(name);
        }

        private static bool Matches(string actual, string value)
        {
            if (actual == null)
            {
                return false;
            }
            return value.StartsWith("^") ? actual.StartsWith(value.Substring(1), StringComparison.Ordinal) : actual == value;
        }

        public override string ToString()
        {
            return "[" + string.Join(", ", _clauses) + "]";
        }
    }

    /// <summary>
    /// A page object: its controls are bound to their criteria and looked up on the page the
    /// browser shows each time they are used.
    /// </summary>
    public class HtmlPage
    {
        private readonly Find _find;

        public HtmlPage(string url, Find find)
        {
            _find = find;
        }

        public T Get<T>(params string[] clauses) where T : HtmlControl, new()
        {
            T control = new T();
            control.Bind(new Element(_find.Browser, new HtmlFindExpression(clauses)));
            return control;
        }
    }

    /// <summary>
    /// Actions on controls that the browser carries out.
    /// </summary>
    public class Actions
    {
        private readonly Browser _browser;

        internal Actions(Browser browser)
        {
            _browser = browser;
        }

        /// <summary>
        /// Sets the value of the element; throws when it is missing.
        /// </summary>
        public void SetText(Control control, string text)
        {
            control.BaseElement.Node.SetAttribute("value", text);
            _browser.Manager.Log.WriteLine("Set text '" + text + "' in " + control.BaseElement);
        }
    }

    /// <summary>
    /// Polls the live page until an element meets a condition or the Manager's wait timeout ends.
    /// </summary>
    public class ElementWait
    {
        private readonly Element _element;

        internal ElementWait(Element element)
        {
            _element = element;
        }

        public void ForExists()
        {
            ForCondition((e, o) => true);
        }

        /// <summary>
        /// The condition gets the element (only while it exists) and no custom data.
        /// </summary>
        public void ForCondition(Func<Element, object, bool> condition)
        {
            Browser browser = _element.Browser;
            Stopwatch watch = Stopwatch.StartNew();
            while (browser.Find.Locate(_element.Expression) == null || !condition(_element, null))
            {
                if (watch.ElapsedMilliseconds > browser.Manager.Settings.WaitTimeout)
                {
                    throw new TimeoutException("Wait for " + _element + " timed out after " + browser.Manager.Settings.WaitTimeout + " ms");
                }
                Thread.Sleep(50);
            }
        }
    }
}
