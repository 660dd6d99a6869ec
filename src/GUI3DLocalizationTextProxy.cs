using UnityEngine;

/// <summary>
/// Text proxy object used by the localization system
/// </summary>
public class GUI3DLocalizationTextProxy
{
    #region Variables
    private string xml;                // Localization XML
    private string textId;             // Translation identifier
    private string defaultText;        // Default translation
    #endregion


    #region Constructor
    /// <summary>
    /// Initializes a new instance of the <see cref="GUI3DLocalizationTextProxy"/> class.
    /// </summary>
    /// <param name="xml">XML file name.</param>
    /// <param name="textId">Text identifier.</param>
    public GUI3DLocalizationTextProxy(string xml, string textId)
    {
        this.xml = xml;
        this.textId = textId;
        // Fallback shown when no translation is found, e.g. xml "menu" and textId "play" give
        // "menu.play".
        this.defaultText = xml + "." + textId;
    }
    #endregion


    #region Methods
    /// <summary>
    /// Returns a translated string
    /// </summary>
    /// <returns>The string.</returns>
    public override string ToString()
    {
        // Looked up on every call rather than cached, so the text follows the current language;
        // this needs GUI3DLocalization.Instance to exist.
        return GUI3DLocalization.Instance.GetText(xml, textId, defaultText);
    }
    #endregion
}
