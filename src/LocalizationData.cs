/*
 * Maps the Localization XML root to an array of key/value items: Load reads a Resources text
 * asset, and Save writes the same shape to a file on disk.
 */
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

[XmlRoot("Localization")]
public class LocalizationData {
	public LocalizationItem[] items;
	
	public LocalizationData()
	{
		
	}

	public static LocalizationData Load(string fileName)
	{
		XmlSerializer serializer = new XmlSerializer(typeof(LocalizationData));
		TextAsset data = Resources.Load<TextAsset>(fileName);
		using(StreamReader reader = new StreamReader(new MemoryStream(data.bytes))) {
			return serializer.Deserialize(reader) as LocalizationData;
		}
	}

	public void Save(string filePath)
	{
		XmlSerializer serializer = new XmlSerializer(typeof(LocalizationData));
		// FileMode.Create replaces any existing file at this path.
		using(FileStream stream = new FileStream(filePath, FileMode.Create)) {
			serializer.Serialize(stream, this);
		}
	}
}
