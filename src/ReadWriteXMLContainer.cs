using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;


[XmlRoot("Collection")]
public class ContainerShip
{
    [XmlArray("ProfilShips"), XmlArrayItem("ProfilShip")]
    public ProfilShip[] ProfilShips;
    /// <summary>
    /// path is relative to a Resources/XMLs folder and has no extension; a missing asset leaves
    /// xmlAsset null and reading its text throws.
    /// </summary>
    public static ContainerShip Load(string path)
    {
        TextAsset xmlAsset = Resources.Load<TextAsset>("XMLs/"+path);

        XmlSerializer serializer = new XmlSerializer(typeof(ContainerShip));

        using(StringReader reader = new StringReader(xmlAsset.text))
        {
            // Returns null if the root deserializes as a different type.
            return serializer.Deserialize(reader) as ContainerShip;
        }
    }

    // Here we can save a ContainerShip to a XML file
    public void Save(string path)
    {
        var serializer = new XmlSerializer(typeof(ContainerShip));
        // FileMode.Create overwrites an existing file; path is a plain file path, not a Resources
        // path.
        using(var stream = new FileStream(path, FileMode.Create))
        {
            serializer.Serialize(stream, this);
        }
    }
}
public class ProfilShip
{
    /// <summary>
    /// Element names must match the XML exactly, including case, or the field keeps its default.
    /// </summary>
    [XmlAttribute("name")]
    public string name;
    [XmlElement("power")]
    public float power;
    [XmlElement("percentPara")]
    public float percentPara;
    [XmlElement("percentChoc")]
    public float percentChoc;
    [XmlElement("centerZone")]
    public float centerZone;
    [XmlElement("AngleAttaque")]
    public float AngleAttaque;
    [XmlElement("RgB2D_Mass")]
    public float RgB2D_Mass;
    [XmlElement("RgB2D_Drag")]
    public float RgB2D_Drag;
    [XmlElement("RgB2D_GravityScale")]
    public float RgB2D_GravityScale;
    [XmlElement("NameShip")]
    public string NameShip;
    [XmlElement("dialog")]
    public string dialog;
}
