/*
 * Holds one profile's settings as Container reads them from XML: name is an attribute and every
 * other field is an element with the same name. A field missing from the XML keeps the initial
 * value given here. Text fields then hold their own field name, objective values hold -2,
 * AnimalType holds Girafe, the light is 0.3/0.2/0.1 and the time is 21 seconds.
 */
using System.Xml.Serialization;

public class Profil {
	[XmlAttribute("name")]
	public string name;

	[XmlElement("Obj1_Value")]
	public int Obj1_Value=-2;

	[XmlElement("Obj2_Value")]
	public int Obj2_Value=-2;

	[XmlElement("Obj3_Value")]
	public int Obj3_Value=-2;
	
	[XmlElement("Objective1")]
	public string Objective1="Objective1";

	[XmlElement("Objective2")]
	public string Objective2="Objective2";
	
	[XmlElement("Objective3")]
	public string Objective3="Objective3";

	[XmlElement("DialogTEXTPerso01")]
	public string DialogTEXTPerso01="DialogTEXTPerso01";

	[XmlElement("DialogTEXTPerso02")]
	public string DialogTEXTPerso02="DialogTEXTPerso02";

	[XmlElement("DialogTEXTPerso03")]
	public string DialogTEXTPerso03="DialogTEXTPerso03";

	[XmlElement("DialogTEXTPerso04")]
	public string DialogTEXTPerso04="DialogTEXTPerso04";

	[XmlElement("DialogTEXTPerso05")]
	public string DialogTEXTPerso05="DialogTEXTPerso05";

	[XmlElement("DialogTEXTPerso06")]
	public string DialogTEXTPerso06="DialogTEXTPerso06";

	[XmlElement("DialogTEXTPerso07")]
	public string DialogTEXTPerso07="DialogTEXTPerso07";

	[XmlElement("DialogTEXTPerso08")]
	public string DialogTEXTPerso08="DialogTEXTPerso08";

	[XmlElement("DialogTEXTPerso09")]
	public string DialogTEXTPerso09="DialogTEXTPerso09";

	[XmlElement("DialogTEXTPerso10")]
	public string DialogTEXTPerso10="DialogTEXTPerso10";
	
	[XmlElement("Piskel")]
	public string Piskel="Piskel";

	[XmlElement("BkgFAR")]
	public string BkgFAR="BkgFAR";

	[XmlElement("BkgNEAR")]
	public string BkgNEAR="BkgNEAR";

	[XmlElement("BkgCLOSE")]
	public string BkgCLOSE="BkgCLOSE";

	[XmlElement("BkgMusic")]
	public string BkgMusic="BkgMusic";

    /// <summary>
    /// XmlSerializer writes and reads enums by member name, so the element text must match a
    /// Human2.Animal2Type name exactly.
    /// </summary>
    [XmlElement("AnimalType")]
    public Human2.Animal2Type AnimalType = Human2.Animal2Type.Girafe;

    /// <summary>
    /// XmlSerializer parses floats in a culture-invariant format, so decimals in the XML need a
    /// dot, e.g. 0.5.
    /// </summary>
    [XmlElement("LightR")]
	public float LightR = 0.3f;

	[XmlElement("LightG")]
	public float LightG = 0.2f;

	[XmlElement("LightB")]
	public float LightB = 0.1f;

	[XmlElement("TimeInSec")]
	public float TimeInSec=21;
}
