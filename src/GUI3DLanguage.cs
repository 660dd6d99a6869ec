using System;
using System.Xml.Serialization;

/// <summary>
/// Represents a single language translation
/// </summary>
[Serializable]
public class GUI3DTranslation
{
    #region Properties
    /// <summary>
    /// Maps to the "id" attribute of each locale element; proxies look entries up by this value
    /// within one XML file.
    /// </summary>
    [XmlAttribute("id")]
    public string Id;				// translation identifier
    [XmlAttribute("text")]
    public string Text;				// translation string
    /// <summary>
    /// When the attribute is absent from the XML, the deserializer leaves this initializer's 1 in
    /// place, so only entries needing a different size must set it.
    /// </summary>
    [XmlAttribute("scale")]
    public float Scale = 1f;		// translation font scale (in case this language need bigger/smaller font)
    #endregion
}

/// <summary>
/// Represents a single localization - XML file with all its translations
/// </summary>
[Serializable]
[XmlRoot("localization")]
public class GUI3DTranslations
{
    #region Properties
    /// <summary>
    /// Serialized as a "locales" element wrapping one "locale" element per translation.
    /// </summary>
    [XmlArray("locales")]
    [XmlArrayItem("locale")]
    public GUI3DTranslation[] Translations { get; set; }
    [XmlAttribute("xml")]
    public string Xml;				// XML file name
    #endregion
}

/// <summary>
/// Represents a single language - array of XML localization files with translations
/// </summary>
[Serializable]
[XmlRoot("xmls")]
public class GUI3DLanguage
{
    #region Properties
    /// <summary>
    /// Each entry pairs one XML file name with its translations, so the same id may appear in
    /// different files.
    /// </summary>
    [XmlArray("localizations")]
    [XmlArrayItem("localization")]
    public GUI3DTranslations[] Xmls { get; set; }				// array of localization XML files (and their translations)
    [XmlAttribute("language")]
    public string Language;				// language name
    #endregion
}
