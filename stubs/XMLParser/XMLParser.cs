// Stand-in for the small XMLParser (XMLParser, XMLNode, XMLNodeList) the game reads its tables with, parsing over System.Xml.
// A node is a table: "_text" holds its text, "@name" its attributes, and each child name the list of those children;
// a path such as "Root>0>Row" walks names and list indexes.
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;

public class XMLParser
{
    // The document as a node whose one entry is its root element's name.
    public XMLNode Parse(string content)
    {
        XmlDocument document = new XmlDocument();
        XmlReaderSettings settings = new XmlReaderSettings();
        settings.DtdProcessing = DtdProcessing.Ignore;
        settings.IgnoreComments = true;
        settings.IgnoreProcessingInstructions = true;
        using (XmlReader reader = XmlReader.Create(new StringReader(content.TrimStart('\uFEFF')), settings))
        {
            document.Load(reader);
        }
        XMLNode root = new XMLNode();
        root.AddChild(document.DocumentElement.Name, Read(document.DocumentElement));
        return root;
    }

    private static XMLNode Read(XmlElement element)
    {
        XMLNode node = new XMLNode();
        foreach (XmlAttribute attribute in element.Attributes)
        {
            node["@" + attribute.Name] = attribute.Value;
        }
        StringBuilder text = new StringBuilder();
        foreach (XmlNode child in element.ChildNodes)
        {
            if (child is XmlElement)
            {
                node.AddChild(child.Name, Read((XmlElement)child));
            }
            else if (child is XmlText || child is XmlCDataSection)
            {
                text.Append(child.Value);
            }
        }
        string value = text.ToString().Trim();
        if (value.Length > 0)
        {
            node["_text"] = value;
        }
        return node;
    }
}

public class XMLNode : Hashtable
{
    internal void AddChild(string name, XMLNode child)
    {
        XMLNodeList list = this[name] as XMLNodeList;
        if (list == null)
        {
            list = new XMLNodeList();
            this[name] = list;
        }
        list.Add(child);
    }

    public XMLNodeList GetNodeList(string path)
    {
        return GetObject(path) as XMLNodeList;
    }

    public string GetValue(string path)
    {
        return GetObject(path) as string;
    }

    // Walks the path: a name in a node, an index in a list; null where the path leads nowhere.
    private object GetObject(string path)
    {
        object current = this;
        foreach (string step in path.Split('>'))
        {
            XMLNode node = current as XMLNode;
            XMLNodeList list = current as XMLNodeList;
            int index;
            if (node != null)
            {
                current = node[step];
            }
            else if (list != null && int.TryParse(step, out index) && index >= 0 && index < list.Count)
            {
                current = list[index];
            }
            else
            {
                return null;
            }
        }
        return current;
    }
}

public class XMLNodeList : ArrayList
{
}
