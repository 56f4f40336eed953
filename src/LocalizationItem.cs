/*
 * One key and its translated text, serialized as an XML element.
 */
using UnityEngine;

public class LocalizationItem {
	public string key;
	public string value;
}
