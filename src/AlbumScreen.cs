/*
 * Fills the album with cards for the characters the player owns and steers two tutorial steps. For
 * each slot, the EmptySlot type selects the player's CharacterProgress, and slots without one stay
 * empty. When changeCharacter is false, the first card is disabled, later cards oscillate, and far
 * slots are scrolled into view. While a rank-up step is pending, only the chosen character's card
 * stays enabled. The screen writes the "Up" layout into AlbumScreenTutorialContext, which hands it
 * out once.
 */
using UnityEngine;

public class AlbumScreen : GUI3DScreenWithParameters<ScreenParameters>
{
    public GameObject[] emptySlots;
    public GameObject cardPrefab;
    public UIScrollToSelection uiScrollToSelection;

    void Start()
    {
        AnalyticsManager.LogScreen("Album");
    }

    protected override void OnGui3DInit(ScreenParameters parameters)
    {
        base.OnGui3DInit(parameters);

        PlayerAccount playerAccount = MonoBehaviorSingleton<PlayerAccount>.Instance;

        // Slots are walked by index because the tutorial rules below depend on a slot's position
        // as well as its type.
        for (int i = 0; i < emptySlots.Length; ++i)
        {
            EmptySlot emptySlot = emptySlots[i].GetComponent<EmptySlot>();

            CharacterProgress characterProgress = playerAccount.GetCharacterByType(emptySlot.jalbetiaType);

            // A slot whose type the player has no character for gets no card.
            if (characterProgress == null)
            {
                continue;
            }

            GameObject newCard = Instantiate(cardPrefab);

            // The card becomes a child of its slot. Its local position and scale are reset so it
            // sits centred at the slot's size.
            newCard.transform.SetParent(emptySlots[i].transform);

            newCard.transform.localPosition = Vector3.zero;
            newCard.transform.localScale = Vector3.one;

            newCard.GetComponent<Card>().SetData(characterProgress, parameters.mode, true);
            newCard.GetComponent<Card>().NormalLayout();

            // When changeCharacter is false, slot 0's card is disabled and each card from slot 3
            // on oscillates. From slot 6 on, the scroll view also moves to the card. Slots 12 to
            // 14 use offset 100 instead of 300, so for i = 13 the call gets 100.
            if (!playerAccount.playerGameState.changeCharacter)
            {
                if (i == 0)
                {
                    newCard.GetComponent<Card>().DisableCard();
                }
                else if (i >= 3)
                {
                    GetComponent<AlbumScreenTutorialContext>().layout = "Up";

                    newCard.GetComponent<Card>().GetComponent<OscillateRotation>().enabled = true;
                    newCard.GetComponent<Card>().GetComponent<OscillateScale>().enabled = true;

                    if (i >= 6)
                    {
                        int offset = 300;
                        if (i == 12 ||
                            i == 13 ||
                            i == 14)
                        {
                            offset = 100;
                        }
                        // The scroll target is the slot's grandparent: card, then slot, then two
                        // levels above the slot.
                        uiScrollToSelection.SelectGameObject(newCard.transform.parent.parent.parent.gameObject, offset, 2.0f);
                    }
                }
            }

            // While a rank-up is full and capped but not yet done, only the card of
            // jalbetiaToRankUp is scrolled to and oscillates, and every other card is disabled.
            // RankUpPopUp sets rankUpPowerDone, which ends this branch.
            if (playerAccount.playerGameState.rankUpPowerFullAndCap && !playerAccount.playerGameState.rankUpPowerDone)
            {
                if (playerAccount.playerGameState.jalbetiaToRankUp.jalbetiaType == emptySlot.jalbetiaType)
                {
                    int offset = 300;

                    if (i == 12 ||
                        i == 13 ||
                        i == 14)
                    {
                        offset = 100;
                        GetComponent<AlbumScreenTutorialContext>().layout = "Up";
                    }
                    uiScrollToSelection.SelectGameObject(newCard.transform.parent.parent.parent.gameObject, offset, 2.0f);

                    newCard.GetComponent<Card>().GetComponent<OscillateRotation>().enabled = true;
                    newCard.GetComponent<Card>().GetComponent<OscillateScale>().enabled = true;
                }
                else
                {
                    newCard.GetComponent<Card>().DisableCard();
                }
            }
        }
    }

    public void BackButtonPressed()
    {
        MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("back");
    }
}
