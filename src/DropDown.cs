/*
 * Runs a language menu that either of two buttons opens and closes, starting closed because open
 * defaults to false. On opening, it hides the entry for the current language and shows the others.
 * Selecting an entry closes the menu and rewrites the placeholder with the new current language
 * name.
 */
using UnityEngine;
using UnityEngine.UI;

public class DropDown : MonoBehaviour
{
    public Button dropButton1;
	public Button dropButton2;
	public GUI3DText textPlaceholder;
	public GameObject menuItems;
	public LanguageDropDownItem[] items;

	bool open;

	void Start () 
	{
		menuItems.SetActive(open);

		dropButton1.onClick.AddListener (ToogleMenu);
        dropButton2.onClick.AddListener(ToogleMenu);

		for(int i=0; i<items.Length; i++)
		{
			items[i].OnItemSelected+= OnItemSelected;
		}

		textPlaceholder.SetText ("Languages", MonoBehaviorSingleton<GameLocalization>.Instance.GetCurrentLanguage().ToString());
	}

	void ToogleMenu()
	{
		open = !open;
		menuItems.SetActive(open);
        if (!open) return;
		for(int i=0; i<items.Length; i++)
		{
			if(items[i].language == MonoBehaviorSingleton<GameLocalization>.Instance.GetCurrentLanguage())
			{
				items[i].gameObject.SetActive(false);
			}
			else
			{
				items[i].gameObject.SetActive(true);
			}
		}
	}
		
	void OnItemSelected()
	{
		ToogleMenu();
		textPlaceholder.SetText ("Languages", MonoBehaviorSingleton<GameLocalization>.Instance.GetCurrentLanguage().ToString());
	}
}
