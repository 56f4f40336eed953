/*
 * Keeps one language's translations in a dictionary and answers lookups by key. LoadLocalizedText
 * picks a language-suffixed Resources asset from the system language, fills the dictionary and
 * marks the manager ready. GetLocalizedValue and SaveLocalizedText both read that dictionary, so a
 * load must come first.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class LocalizationManager : MonoBehaviour
{
    public static LocalizationManager instance;
    private Dictionary<string, string> m_localizedText;
    private bool m_isReady = false;

    public void SaveLocalizedText(string filename)
    {
        // Targets Resources/filename.xml under Application.dataPath, the folder that
        // Resources.Load reads from in the editor.
        string filePath = Path.Combine(Application.dataPath, "Resources", filename + ".xml");


        LocalizationData data = new LocalizationData();
        data.items = new LocalizationItem[m_localizedText.Count];

        int i = 0;
        foreach (KeyValuePair<string, string> pair in m_localizedText) {
            data.items[i] = new LocalizationItem();
            data.items[i].key = pair.Key;
            data.items[i].value = pair.Value;
            i++;
        }

        data.Save(filePath);
    }

    public void LoadLocalizedText(string fileName)
    {
        // Appends a suffix for the device language: "strings" on a German system becomes
        // "strings_deu". Languages not listed, English included, keep the bare name.
        switch (Application.systemLanguage)
        {
            case SystemLanguage.German:
                fileName += "_deu"; break;
            case SystemLanguage.French:
                fileName += "_fr"; break;
            case SystemLanguage.Italian:
                fileName += "_it"; break;
            case SystemLanguage.Spanish:
                fileName += "_sp"; break;
            case SystemLanguage.Danish:
                fileName += "_dn"; break;
            case SystemLanguage.Finnish :
                fileName += "_fn"; break;
            case SystemLanguage.Portuguese:
                fileName += "_pt"; break;
            case SystemLanguage.Japanese:
                fileName += "_jp"; break;
            case SystemLanguage.Korean:
                fileName += "_ko"; break;
            case SystemLanguage.ChineseSimplified:
            case SystemLanguage.ChineseTraditional:
            case SystemLanguage.Chinese:
                fileName += "_ch"; break;
            case SystemLanguage.Russian:
                fileName += "_ru"; break;
        }

        Debug.Log("LANGUAGE " + Application.systemLanguage);

        // A new dictionary on each call drops earlier entries, so a reload replaces the old
        // entries instead of merging with them.
        m_localizedText = new Dictionary<string, string>();

        LocalizationData data = LocalizationData.Load(fileName);

        for (int i = 0; i < data.items.Length; i++) {
            // Add throws on a repeated key, so the file must not list any key twice.
            m_localizedText.Add(data.items[i].key, data.items[i].value);
        }

        Debug.Log("Data loaded, dictionary contains: " + m_localizedText.Count + " entries");
        m_isReady = true;
    }

    public string GetLocalizedValue(string key)
    {
        // A missing key returns the key itself, so untranslated text still shows up as its key.
        string result = key;
        if (m_localizedText.ContainsKey(key)) {
            result = m_localizedText[key];
        }

        return result;
    }

    public bool GetIsReady()
    {
        return m_isReady;
    }
}
