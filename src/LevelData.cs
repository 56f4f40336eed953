/*
 * XML-serialized description of one level: its place in a suit, budgets, scenery placement, entry
 * and exit rows and the duct grid. Load reads it from a Resources text asset and Save writes it to
 * a file path, while the attributes map fields to the XML element and array names.
 */
using UnityEngine;
using System.IO;
using System.Xml.Serialization;

[XmlRoot("Level")]
public class LevelData 
{
	[XmlAttribute("EDITOR_VERSION")]
	public int nVersion;

	[XmlAttribute("LevelNoInSuit")]
	public int nLevelNoInSuit;

	[XmlAttribute("LevelsInSuit")]
	public int nNoLVLsInSuit;                 
									
	public int MinimumBudget;
	public int AvailableBudget;	
	public bool DayLevel;	
																
	public Vector2 SunPos;
	
	[XmlArray("FrontMountains")]
	[XmlArrayItem("FrontMountain")]
	public Vector2[] FrontMountains;

	[XmlArray("BackMountains")]
	[XmlArrayItem("BackMountain")]
	public Vector2[] BackMountains;

	public Vector2 SmallCactusScale;
	public Vector2 BigCactusScale;
	public Vector2 RigCactusScale;
	/// <summary>
	/// Positions default to (-20,-20) and keep that value when the XML leaves them out.
	/// </summary>
	public Vector2 SmallCactusPosition = new Vector2	(-20, -20);
	public Vector2 BigCactusPosition = new Vector2  	(-20,-20);
	public Vector2 RigCactusPosition = new Vector2  	(-20,-20);
	public Vector2 TumbleWeedPosition = new Vector2  	(-20,-20);

	[XmlArray("BeginingElements")]
	[XmlArrayItem("BeginingElement")]
	public int[] BeginingDuctRow;
	
	[XmlArray("DeactivatedBEs")]
	[XmlArrayItem("DeactivatedBE")]
	public int[] DeactivateBE;
	
	[XmlArray("EndingElements")]
	[XmlArrayItem("EndingElement")]
	public int[] EndingDuctRow;
	
	[XmlArray("DeactivatedEEs")]
	[XmlArrayItem("DeactivatedEE")]
	public int[] DeactivateEE;

	[XmlArray("DuctElements")]
	[XmlArrayItem("DuctElement")]
	public DuctElement[] DuctElements;
	
	public void Save(string path)
	{
		var serializer = new XmlSerializer(typeof(LevelData));
		// FileMode.Create overwrites any existing file at path.
		using(var stream = new FileStream(path, FileMode.Create))
		{
			serializer.Serialize(stream, this);  
		}
	}
	
	public static LevelData Load(string path)
	{
		Debug.Log("LoadLevel " + path);

		var serializer = new XmlSerializer(typeof(LevelData));
		// path is a Resources path without extension; a missing asset leaves targetFile null, so
		// reading .bytes throws.
		TextAsset targetFile = Resources.Load<TextAsset>(path);
		using (StreamReader stream = new StreamReader(new MemoryStream(targetFile.bytes)))
		{
			// The as cast yields null instead of throwing if the result is not a LevelData.
			return serializer.Deserialize(stream) as LevelData;
		}
	}
}
