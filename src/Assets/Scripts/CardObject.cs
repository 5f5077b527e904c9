/*
 * Fills a card's UI from a CardProperties record, looking up colour and face art in DeckSystem's
 * arrays by index, and swaps the back sprite to GameManager's dead back when killed.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardObject : MonoBehaviour
{
    public int cardID;
    public Image [] colourImages;
    public Text [] colourTexts;
    public Text healthText;
    public Text attackText;
    public Text defendText;
    public Text heightText;
    public Image faceImage;
    public Image backImage;
    public Text nameText;

    public void KillCard()
    {
        backImage.sprite = GameManager.Instance().deadBack;
    }

    public void SetupCard(DeckSystem.CardProperties cardCurrent)
    {
        // Stores the card's index within DeckSystem's full deck list.
        cardID = cardCurrent.allDeckCardIndex;

        for(int i = 0; i < colourImages.Length; i++)
        {
            // cardColour must be a valid index into cardColours; every tinted image and text gets
            // the same colour.
            colourImages[i].color = DeckSystem.Instance().cardColours[cardCurrent.cardColour];
        }

        for(int i = 0; i < colourTexts.Length; i++)
        {
            colourTexts[i].color = DeckSystem.Instance().cardColours[cardCurrent.cardColour];
        }

        // Negative health is shown as 0 rather than as a minus value.
        if(cardCurrent.health < 0)
        {
            healthText.text = "0";
        }
        else 
        {
            healthText.text = cardCurrent.health.ToString();
        }

        attackText.text = cardCurrent.attack.ToString();
        defendText.text = cardCurrent.defend.ToString();
        heightText.text = "HEIGHT " + cardCurrent.cardHeight.ToString() + "M";
        faceImage.sprite = DeckSystem.Instance().cardFaces[cardCurrent.cardFace];
        nameText.text = cardCurrent.cardName;
    }
}
