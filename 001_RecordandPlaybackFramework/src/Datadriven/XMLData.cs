using System.Xml;

namespace RecordandPlaybackFramework.Datadriven
{
  /// <summary>
  /// Helper that returns the text of the first node an XPath expression matches in an XML file.
  /// </summary>
  public static class XMLData
    {
        public static string xml(string filepath,string tag)
        {
            XmlDocument xmldoc = new XmlDocument();
            // With no resolver, external DTDs and entities are not fetched while the file loads.
            xmldoc.XmlResolver = null;
            //loading the xml file
            xmldoc.Load(filepath);

            //accessing the node
            XmlNode xnode = xmldoc.SelectSingleNode(tag);

            //inner text of the node stored in text variable
            return xnode.InnerText;

        }
    }
}
