/*
 * Sells a four-card pack for 10 credits stored in PlayerPrefs under Currency. PackButton first
 * poses the shown cards. If credits suffice, it deducts them, generates four cards into the deck,
 * shows those four and saves. After one second AnimationStart flips the cards toward flipTime 0
 * and reveals the next button.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardPackMenu : MonoBehaviour
{
    public Text creditsTitle;
    public GameObject nextButton;
    public CardObject[] cards;
    public CardInteract[] cardInteracts;
    public GameObject cardPackObject;
    public GameObject menuObject;

    // Start is called before the first frame update
    void Start()
    {
        UpdateCreditsUI();
    }

    void UpdateCreditsUI()
    {
        if (PlayerPrefs.GetInt("Currency") >= 10)
        {
            creditsTitle.text = "BUY NOW!";
        }
        else
        {
            // Example: with 3 credits this reads REQUIRES 7 CREDITS.
            creditsTitle.text = "REQUIRES " + (10 - PlayerPrefs.GetInt("Currency")) + " CREDITS";
        }
    }

    public void PackButton()
    {
        int credits = PlayerPrefs.GetInt("Currency");
        nextButton.SetActive(false);
        for(int i = 0; i < cardInteracts.Length; i++)
        {
            // flippingDir -1 with flipTime already at 1 makes each card settle at the flipTime 1
            // pose on its next Update.
            cardInteracts[i].flippingDir = -1;
            cardInteracts[i].flipTime = 1.0f;
        }

        if(credits >= 10)
        {
            PlayerPrefs.SetInt("Currency", credits - 10);
            PlayerPrefs.Save();

            AudioController.Instance().PlaySound(AudioController.SoundNames.SHUFFLE);

            UpdateCreditsUI();

            cardPackObject.SetActive(true);

            DeckSystem.Instance().GivePlayerCards(4);

            for(int i = 0; i < 4; i++)
            {
                // GivePlayerCards appends to the end, so the last four entries are the new cards,
                // shown newest first.
                cards[i].SetupCard(new DeckSystem.CardProperties(DeckSystem.Instance().cardsInDeck[DeckSystem.Instance().cardsInDeck.Count - 1 - i]));
            }

            DeckSystem.Instance().SaveDeck();

            Invoke("AnimationStart", 1.0f);
            menuObject.SetActive(false);
        }
    }

    private void AnimationStart()
    {
        nextButton.SetActive(true);

        for (int i = 0; i < cardInteracts.Length; i++)
        {
            cardInteracts[i].flippingDir = 1;
        }
    }
}
