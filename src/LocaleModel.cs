/*
 * Loads the localized texts for one language from an XML resource into a key-to-text dictionary
 * and serves lookups from it. On first access the constructor picks the language from the stored
 * settings; with none stored it uses German when the system language is German and English
 * otherwise, and writes that choice back. Assigning Language maps a SystemLanguage name to its
 * code and stores the name in the settings. It then reloads the dictionary and raises
 * LanguageChanged so listeners can refresh their texts.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class LocaleModel
{
    #region Singleton
    static LocaleModel instance;

    private LocaleModel()
    {
        dataFile = "Data/Localization";
        defaultLanguage = "EN";

        languages = new Dictionary<string, string>();
        languages.Add(SystemLanguage.German.ToString(), "DE");
        languages.Add(SystemLanguage.English.ToString(), "EN");

        // The setting holds a SystemLanguage name such as German, which Enum.Parse below requires;
        // an empty value means no language has been chosen yet.
        string sysLang = SettingsModel.i.GetField("Language").ToString();
        if (string.IsNullOrEmpty(sysLang))
        {
            if (Application.systemLanguage == SystemLanguage.German)
            {
                sysLang = Application.systemLanguage.ToString();
            }
            else
            {
                sysLang = SystemLanguage.English.ToString();
            }
            SettingsModel.i.SetField("Language", sysLang);
        }
        SystemLanguage lang = (SystemLanguage)System.Enum.Parse(typeof(SystemLanguage), sysLang);
        Language = lang.ToString();
        // Setting Language already loaded the texts and raised LanguageChanged; this second load
        // passes init, so it raises no further event.
        LoadLangFile(true);
    }

    public static LocaleModel i
    {
        get
        {
            if (instance == null)
            {
                instance = new LocaleModel();
            }
            return instance;
        }
    }

    #endregion

    #region Fields

    string dataFile;
    string defaultLanguage;

    IDictionary<string, string> content;
    public IDictionary<string, string> Content
    {
        get
        {
            return content;
        }
        set
        {
            if (content != value)
            {
                content = value;
            }
        }
    }

    /// <summary>
    /// Maps SystemLanguage names to the codes used as element names in the XML; the constructor
    /// fills it with German and English.
    /// </summary>
    Dictionary<string, string> languages;
    string language;

    public string Language
    {
        get
        {
            return language;
        }
        // Stores the two-letter code, which must match the child element names in the XML. An
        // unsupported value leaves the setting unchanged and loads the default language's texts.
        set
        {
            if (languages.ContainsKey(value))
            {
                language = languages[value];
                SettingsModel.i.SetField("Language", value);
            }
            else
            {
                if (AppControl.i.env == AppControl.Environment.dev)
                {
                    Debug.Log("Language (" + value + ") not supported. Setting default (" + defaultLanguage + ")");
                }
                language = defaultLanguage;
            }
            LoadLangFile();
        }
    }

    #endregion

    #region Methods

    void LoadLangFile(bool init = false)
    {

        content = new Dictionary<string, string>();

        XmlDocument xml = new XmlDocument();
        xml.LoadXml(Resources.Load(dataFile).ToString());
        if (xml == null)
        {
            System.Console.WriteLine("Couldnt Load Xml");
            return;
        }

        if (content != null)
        {
            content.Clear();
        }

        // The document's second child is taken as the sheet, so exactly one node, such as the XML
        // declaration, must come before the element that holds the TextKey entries.
        XmlNode sheetNode = xml.ChildNodes.Item(1);

        foreach (XmlNode node in sheetNode.ChildNodes)
        {
            if (node.LocalName == "TextKey")
            {
                string key = node.Attributes.GetNamedItem("name").Value;
                string content = string.Empty;

                // Only the first child named after the current code is used. With language DE, a
                // TextKey named start with children EN Play and DE Spielen gives start = Spielen,
                // and a key with no DE child gets no entry.
                foreach (XmlNode childNode in node)
                {
                    if (childNode.LocalName == language)
                    {
                        content = childNode.InnerText;

                        // A repeated key keeps an error message as its text instead of either
                        // value, so duplicates show up on screen.
                        if (this.content.ContainsKey(key))
                        {
                            this.content.Remove(key);
                            this.content.Add(key, key + " has been found multiple times in the XML allowed only once!");
                        }
                        else
                        {
                            this.content.Add(key, !string.IsNullOrEmpty(content) ? content : "No Text for " + key + " found");
                        }
                        break;
                    }
                }
            }
        }
        if (!init)
        {
            EventControl.i.TriggerEvent("LanguageChanged");
        }
    }

    /// <summary>
    /// A missing key or an empty text returns the key with the language code in brackets and a
    /// notice, such as start[DE] No Text defined.
    /// </summary>
    public string GetText(string key)
    {
        string globalText = string.Empty;
        content.TryGetValue(key, out globalText);

        if (string.IsNullOrEmpty(globalText))
        {
            return key + "[" + Language + "] No Text defined";
        }
        else
        {
            return globalText;
        }
    }

    #endregion
}
