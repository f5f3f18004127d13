/*
 * Reads the profile collection from the XMLs/Profil text resource at start and passes one
 * profile's first dialog line to the engine. Container maps the Collection root and its
 * Profils/Profil list for XmlSerializer. Save writes the same shape to a file path and replaces
 * any file already there.
 */
using System.IO;
using UnityEngine;
using System.Xml.Serialization;

[XmlRoot("Collection")]
public class Container
{
	[XmlArray("Profils"),XmlArrayItem("Profil")]
	public Profil[] Profils;

	public static Container Load(string path)
	{
		// Load Resources
		TextAsset xmlAsset = Resources.Load<TextAsset>("XMLs/"+path);  // xml

		// Load by Note XMLSerializer
		XmlSerializer serializer = new XmlSerializer(typeof(Container));
		// If the asset is missing, xmlAsset is null and reading its text throws before deserializing.
		using(StringReader reader = new StringReader(xmlAsset.text))
		{
			return serializer.Deserialize(reader) as Container;
		}
	}

	public void Save(string path)
	{
		// Stored as an XML
		var serializer = new XmlSerializer(typeof(Container));
		using(var stream = new FileStream(path, FileMode.Create))
		{
			serializer.Serialize(stream, this);
		}
	}
}

public class Loader : MonoBehaviour {
	Container pc;
    public engine e;
    void Start()
    {
        pc = Container.Load("Profil");
        setup();
    }

    // Use this for initialization
    public void setup() 
	{
		print("Profil Container open! Nb Profils:"+pc.Profils.Length);

        // Profile index 1 is fixed, so with fewer than two profiles the bounds check below leaves
        // the engine's message untouched.
        int sceneToPlay = 1;

        print("scene to play:" + sceneToPlay);

        if ((sceneToPlay>=0) && (sceneToPlay < pc.Profils.Length))
		{
			print("Profil Name: "+pc.Profils[sceneToPlay].name);
			print("Profil Objective1:"+pc.Profils[sceneToPlay].Objective1);
			print("Profil Objective2:"+pc.Profils[sceneToPlay].Objective2);
			print("Profil Objective3:"+pc.Profils[sceneToPlay].Objective3);
			
			print("Profil Dialog1:"+pc.Profils[sceneToPlay].DialogTEXTPerso01);
            // The text goes into e.message and e.textDialog is emptied, so the engine's display
            // starts blank.
            e.message = pc.Profils[sceneToPlay].DialogTEXTPerso01;
            e.textDialog.text = "";
        }
    }
    /// <summary>
    /// Returns null if called before Start has loaded the collection.
    /// </summary>
    public Container getContainer()
    {
        return pc;
    }
}
