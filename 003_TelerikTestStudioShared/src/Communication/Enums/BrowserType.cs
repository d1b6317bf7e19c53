namespace Telerik.TestStudio.Shared.Communication.Enums
{
    /// <summary>
    /// The kinds of browser that a test runs in.
    /// </summary>
    public enum BrowserType
    {
        InternetExplorer,
        FireFox,
        Chrome,
        Safari
    }
}
