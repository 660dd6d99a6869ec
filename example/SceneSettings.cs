/*
 * Sets where promo codes are read from: the PROMOCODES_FILE environment variable, or
 * promocodes.json next to the program if it is unset. It then adds two managers and fills the
 * existing Popups/Settings object. The popup gets a code field, a redeem button wired to
 * OnRedeemBtn, audio and login children, and a language dropdown with one item per language.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public partial class Scene {

	partial void BuildSettings() {
		PromoCodes.CodesFile = Environment.GetEnvironmentVariable("PROMOCODES_FILE") ?? Path.Combine(AppContext.BaseDirectory, "promocodes.json");
		AddManager<FacebookManager>();
		AddManager<MainSceneLoader>();

		GameObject settings = Engine.Find("Popups/Settings");
		SettingsPopUp popup = settings.AddComponent<SettingsPopUp>();
		popup.promoCodeTxt = AddChild(settings, "PromoCode", typeof(InputField)).GetComponent<InputField>();
		AddChild(settings, "RedeemBtn", typeof(Button)).GetComponent<Button>().onClick.AddListener(popup.OnRedeemBtn);
		AddChild(settings, "Audio", typeof(AudioSettings));
		AddChild(settings, "Facebook", typeof(Button), typeof(FacebookLogInBtn));

		// Each language becomes a button under menuItems, named after the language, with its
		// language stored on the item.
		DropDown dropDown = AddChild(settings, "Language", typeof(DropDown)).GetComponent<DropDown>();
		dropDown.menuItems = AddChild(dropDown.gameObject, "menuItems");
		SystemLanguage[] languages = { SystemLanguage.English, SystemLanguage.Spanish };
		dropDown.items = new LanguageDropDownItem[languages.Length];
		for(int i = 0; i < languages.Length; i++) {
			dropDown.items[i] = AddChild(dropDown.menuItems, languages[i].ToString(), typeof(Button), typeof(LanguageDropDownItem)).GetComponent<LanguageDropDownItem>();
			dropDown.items[i].language = languages[i];
		}
	}
}
