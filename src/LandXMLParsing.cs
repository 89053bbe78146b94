/*
 * Holds the land XML document. At Start it is loaded from a file named LandXmlFile in the
 * persistent data path, or from the Resources text asset of the same name when that file does not
 * exist. readLandItem scans the LandData/LandItem elements for an id attribute and fills a
 * LandItem. createLandItem saves through ES2 under a per-id tag rather than writing to the XML.
 */
using UnityEngine;
using System;
using System.Xml; //Needed for XML manipulation
using System.IO; //Needed for StringReader, etc.
using UnityEngine.UI;

public class LandXMLParsing : MonoBehaviour {
	
    private string path,fileInfo;
    private XmlDocument xmlDoc;
    private WWW www;
    TextAsset textXml;
    string fileName;

    struct LandStruct
    {
        public int id;
        public bool flag;
        public int prefabId;
        public int yRot;
    };

    void Awake()
    {
        Debug.Log(Application.persistentDataPath);
        fileName = "LandXmlFile";
    }
    // Use this for initialization
    void Start()
    {
        loadXMLFromAssest();
    }
    void loadXMLFromAssest()
    {
        xmlDoc = new XmlDocument();
        // The saved file in persistent data is preferred over the bundled resource.
        if (File.Exists(getPath()))
        {
            xmlDoc.LoadXml(File.ReadAllText(getPath()));
        }
        else
        {
            textXml = Resources.Load(fileName, typeof(TextAsset)) as TextAsset;
            xmlDoc.LoadXml(textXml.text);
        }
    }
    /// <summary>
    /// Returns the first match. int.Parse throws on a missing or non-numeric id, prefabId or yRot,
    /// and the id of every node before the match is parsed too.
    /// </summary>
    public LandItem readLandItem(int id)
    {
        LandItem land = new LandItem();
        XmlNodeList landList = xmlDoc.SelectNodes("LandData/LandItem");
        foreach (XmlElement node in landList)
        {
            LandStruct landStruct = new LandStruct();
            landStruct.id = int.Parse(node.GetAttribute("id"));
            if (landStruct.id == id)
            {
                land.id = id;
                land.prefabId = int.Parse(node.GetAttribute("prefabId"));
                // flag comes from a child element's text, not from an attribute. Only the exact
                // text "True" gives true.
                land.flag = node.SelectSingleNode("flag").InnerText == "True" ? true : false;
                land.yRot = int.Parse(node.GetAttribute("yRot"));
                Debug.Log("xml land readed");
                return land;
            }
        }
        // When no id matches, a new LandItem with default fields is returned.
        return land;
    }

   
    public void createLandItem(LandItem land)
    {
        // Each land item has its own tag, so saving one keeps the others.
        ES2.Save(land.id, "landData.txt?tag=id" + land.id);
        
        Debug.Log("saving new item " + land.id);
    }
    /// <summary>
    /// The element is created but not appended to the document.
    /// </summary>
    XmlNode createNodeByName(string name, string innerText)
    {
        XmlNode node = xmlDoc.CreateElement(name);
        node.InnerText = innerText;
        return node;
    }
    string getPath()
    { 
     return Path.Combine(Application.persistentDataPath, fileName);
    }
    string GetiPhoneDocumentsPath()
    {
        // Drops the last five characters, then the last path segment, then appends /Documents. For
        // example, "/a/b/App.app/Data" becomes "/a/b/App.app", then "/a/b", then "/a/b/Documents".
        string path = Application.dataPath.Substring(0, Application.dataPath.Length - 5);
        path = path.Substring(0, path.LastIndexOf('/'));
        return path + "/Documents";
    }
    
}
