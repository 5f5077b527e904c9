/*
 * Pages through the player's deck six cards at a time and lets the player pick four into
 * DeckSystem's activeCards. Start tops up a deck holding fewer than four cards, draws the first
 * page and clears any earlier picks. The page buttons change currentGroupID and redraw. SelectCard
 * maps a slot on the page to a deck index, skips a card that is already chosen, fills the next
 * pick slot and shows the ready button once four are picked.
 */
using UnityEngine;
using UnityEngine.UI;

public class DeckMenu : MonoBehaviour
{
    #region Variables
    public CardObject [] cardSelects;

    public GameObject readyButton;

    public GameObject [] selectCardsEmpty;
    public CardObject [] selectCards;

    public Text pageText;
    public Text cardsAmountText;

    int currentGroupID = 0;
    int currentSelect = 0;
    #endregion

    #region Methods
    public void UpdateUICards()
    {
        for(int i = 0; i < 6; i++)
        {
            // Example: slot 2 on page 1 maps to deck index 8; slots past the end of the deck are
            // hidden.
            int currentCardID = i + currentGroupID * 6;
            if(currentCardID < DeckSystem.Instance().cardsInDeck.Count)
            {
                cardSelects[i].gameObject.SetActive(true);
                cardSelects[i].SetupCard(new DeckSystem.CardProperties(DeckSystem.Instance().cardsInDeck[currentCardID]));
            }
            else 
            {
                cardSelects[i].gameObject.SetActive(false);
            }
        }

        cardsAmountText.text = "COLLECTED " + (DeckSystem.Instance().cardsInDeck.Count);
        pageText.text = "PAGE " + (currentGroupID) + "/" + (DeckSystem.Instance().cardsInDeck.Count / 6);
    }
    #endregion

    #region Unity
    // Start is called before the first frame update
    void Start()
    {
        if (DeckSystem.Instance().cardsInDeck.Count < 4)
        {
            DeckSystem.Instance().GivePlayerCards(4);
        }
        UpdateUICards();
        DeckSystem.Instance().activeCards.Clear();
    }
    #endregion

    #region User Interface
    //Method for next cards
    public void NextCards()
    {
        // Integer division caps the page: with 13 cards, pages 0 to 2 are reachable and page 2
        // shows only index 12.
        if(currentGroupID + 1 <= DeckSystem.Instance().cardsInDeck.Count / 6)
        {
            currentGroupID += 1;
        }
        UpdateUICards();
    }

    //Method for previous cards
    public void PrevCards()
    {
        if (currentGroupID - 1 >= 0)
        {
            currentGroupID -= 1;
        }
        UpdateUICards();
    }

    //Method to select cards to add to active cards
    public void SelectCard(int cardID)
    {
        // Once four cards are picked, further clicks only re-show the ready button.
        if(currentSelect > 3)
        {
            readyButton.SetActive(true);
            return;
        }
        int currrentCardID = cardID + currentGroupID * 6;

        // A card already in activeCards is matched by deck index and ignored.
        for (int i = 0; i < DeckSystem.Instance().activeCards.Count; i++ )
        {
            if (DeckSystem.Instance().activeCards[i].allDeckCardIndex == currrentCardID)
                return;
        }
        selectCardsEmpty[currentSelect].SetActive(false);
        selectCards[currentSelect].gameObject.SetActive(true);
        selectCards[currentSelect].SetupCard(DeckSystem.Instance().cardsInDeck[currrentCardID]);
        // The deck entry itself is added, not a copy, so later renumbering of the deck also
        // updates it.
        DeckSystem.Instance().activeCards.Add(DeckSystem.Instance().cardsInDeck[currrentCardID]);
        currentSelect++;

        if(currentSelect >= 4)
        {
            readyButton.SetActive(true);
        }
    }
    #endregion
}
