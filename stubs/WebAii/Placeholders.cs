// Stand-in for namespaces of the web-test framework that the coded steps import but take no type
// from: one empty type each, so that their using directives compile.
namespace ArtOfTest.Common.Design
{
    /// <summary>
    /// Gives each of these framework namespaces one empty static class, so that a using directive
    /// naming the namespace compiles; the classes have no members, so nothing in them can be
    /// called.
    /// </summary>
    public static class CommonDesignPlaceholder
    {
    }
}

namespace ArtOfTest.WebAii.Controls.WinControls
{
    public static class WinControlsPlaceholder
    {
    }
}

namespace ArtOfTest.WebAii.TestTemplates
{
    public static class TestTemplatesPlaceholder
    {
    }
}

namespace ArtOfTest.WebAii.DragDrop
{
    public static class DragDropPlaceholder
    {
    }
}

namespace ArtOfTest.WebAii.Drawing
{
    public static class DrawingPlaceholder
    {
    }
}

namespace ArtOfTest.WebAii.Extensions.TestCleanup
{
    public static class TestCleanupPlaceholder
    {
    }
}

namespace ArtOfTest.WebAii.Find
{
    public static class FindPlaceholder
    {
    }
}

namespace ArtOfTest.WebAii.Logbook
{
    public static class LogbookPlaceholder
    {
    }
}

namespace ArtOfTest.WebAii.Logging
{
    public static class LoggingPlaceholder
    {
    }
}

namespace ArtOfTest.WebAii.MouseKeyboard
{
    public static class MouseKeyboardPlaceholder
    {
    }
}

namespace ArtOfTest.WebAii.Popups
{
    public static class PopupsPlaceholder
    {
    }
}

namespace ArtOfTest.WebAii.ShadowDom
{
    public static class ShadowDomPlaceholder
    {
    }
}

namespace ArtOfTest.WebAii.Silverlight.UI
{
    public static class SilverlightUIPlaceholder
    {
    }
}

namespace ArtOfTest.WebAii.Win32
{
    public static class Win32Placeholder
    {
    }
}

namespace ArtOfTest.WebAii.Win32.Dialogs
{
    public static class DialogsPlaceholder
    {
    }
}

namespace ArtOfTest.WebAii.Win32.Win32Helpers
{
    public static class Win32HelpersPlaceholder
    {
    }
}

namespace ArtOfTest.WebAii.Core.Snapshots
{
    public static class SnapshotsPlaceholder
    {
    }
}

namespace ArtOfTest.WebAii.Controls.XamlControls
{
    public static class XamlControlsPlaceholder
    {
    }
}

namespace ArtOfTest.WebAii.Controls.Xrm
{
    public static class XrmPlaceholder
    {
    }
}
