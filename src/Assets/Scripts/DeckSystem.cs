/*
 * Keeps the player's card collection in a singleton that persists across scenes. The first
 * instance seeds a random generator. On first run it grants ten cards and 10 credits; otherwise it
 * rebuilds the deck from a PlayerPrefs string. activeCards holds the player's picks and
 * activeAICards holds four generated opponents. After every scene load it regenerates the AI cards
 * and, when a GameManager exists, copies both hands into its card objects.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DeckSystem : MonoBehaviour
{
    /// <summary>
    /// The copy constructor duplicates every field, so display code can hold a copy without sharing
    /// the deck entry.
    /// </summary>
    public class CardProperties
    {
        /// <summary>
        /// Position of the card in cardsInDeck; generation and RemoveFromDeck keep it equal to the
        /// list index.
        /// </summary>
        public int allDeckCardIndex;
        public int cardFace;
        public int cardColour;
        public int cardHeight;
        public string cardName;

        public int attack;
        public int defend;
        public int health;

        public CardProperties()
        {
            allDeckCardIndex = 0;
            cardFace = 0;
            cardColour = 0;
            cardHeight = 0;
            attack = 0;
            defend = 0;
            health = 0;
            cardName = string.Empty;
        }

        public CardProperties (CardProperties copyCardProperties)
        {
            allDeckCardIndex = copyCardProperties.allDeckCardIndex;
            cardFace = copyCardProperties.cardFace;
            cardColour = copyCardProperties.cardColour;
            cardHeight = copyCardProperties.cardHeight;
            cardName = copyCardProperties.cardName;
            attack = copyCardProperties.attack;
            defend = copyCardProperties.defend;
            health = copyCardProperties.health;
        }
    }

    private static DeckSystem inst;

    public Sprite [] cardFaces;
    public Color [] cardColours;
    public Sprite [] cardBuildings;
    public string [] cardNames;

    private System.Random random;

    public List<CardProperties> cardsInDeck = new List<CardProperties>();
    public List<CardProperties> activeCards = new List<CardProperties>();
    public List<CardProperties> activeAICards = new List<CardProperties>();

    public static DeckSystem Instance()
    {
        return inst;
    }

    // Awake is called when this is created
    void Awake()
    {
        // Only the first instance registers; a duplicate arriving with a later scene fails the
        // check below and is destroyed at once.
        if(inst == null)
        {
            inst = this;
            DontDestroyOnLoad(this.gameObject);
            random = new System.Random(UnityEngine.Random.Range(0, 100000));
            // PlayerPrefs returns 0 for a missing key, so a missing or zero GivenBooster counts as
            // first run.
            if(PlayerPrefs.GetInt("GivenBooster") <= 0)
            {
                GivePlayerCards(10);
                Instance().SaveDeck();
                PlayerPrefs.SetInt("Currency", 10);
                PlayerPrefs.SetInt("GivenBooster", 1);
                PlayerPrefs.Save();
            }
            else 
            {
                LoadDeck();
            }
            SceneManager.sceneLoaded += OnSceneLoaded;
        }

        if(inst.gameObject != this.gameObject)
        {
            DestroyImmediate(this.gameObject);
        }
    }

    public void LoadDeck()
    {
        string cardData = PlayerPrefs.GetString("AllCards", string.Empty);
        Debug.Log(cardData);
        if (cardData != string.Empty)
        {
            // Cards are separated by '|' and fields by ','; the field order here must match
            // SaveDeck's.
            string[] allCards = cardData.Split("|"[0]);
            
            for(int i = 0; i < allCards.Length; i++)
            {
                string [] cardProps = allCards[i].Split(","[0]);

                CardProperties cardProperties = new CardProperties();
                // A record with fewer than eight fields or a non-numeric number throws, leaving
                // the cards parsed before it in the deck.
                cardProperties.allDeckCardIndex = int.Parse(cardProps[0]);
                cardProperties.cardFace = int.Parse(cardProps[1]);
                cardProperties.cardColour = int.Parse(cardProps[2]);
                cardProperties.cardHeight = int.Parse(cardProps[3]);
                cardProperties.cardName = cardProps[4];
                cardProperties.attack = int.Parse(cardProps[5]);
                cardProperties.defend = int.Parse(cardProps[6]);
                cardProperties.health = int.Parse(cardProps[7]);

                cardsInDeck.Add(cardProperties);
            }
        }
    }

    public void SaveDeck()
    {
        string savingString = string.Empty;
        for(int i = 0; i < cardsInDeck.Count; i++)
        {
            string propertyString = string.Empty;
            propertyString += cardsInDeck[i].allDeckCardIndex + ",";
            propertyString += cardsInDeck[i].cardFace + ",";
            propertyString += cardsInDeck[i].cardColour + ",";
            propertyString += cardsInDeck[i].cardHeight + ",";
            propertyString += cardsInDeck[i].cardName + ",";
            propertyString += cardsInDeck[i].attack + ",";
            propertyString += cardsInDeck[i].defend + ",";
            propertyString += cardsInDeck[i].health + ",";
            // Drops the trailing comma; the count check below drops the trailing '|', and an empty
            // deck is saved as an empty string.
            propertyString = propertyString.Remove(propertyString.Length - 1);

            savingString += propertyString + "|";
        }

        if(cardsInDeck.Count > 0)
        {
            savingString = savingString.Remove(savingString.Length - 1);
        }

        PlayerPrefs.SetString("AllCards", savingString);
        PlayerPrefs.Save();
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
    {
        // Runs after every scene load: four AI cards are regenerated with indices 0 to 3, then
        // copied into the GameManager's card objects if that scene has one.
        if(inst.gameObject == this.gameObject)
        {
            activeAICards.Clear();
            for (int i = 0; i < 4; i++)
            {
                activeAICards.Add(GenerateCard(i));
            }

            if(GameManager.Instance() != null)
            {
                // Each myCards slot reads the same index in activeCards, so activeCards needs at
                // least that many entries; ChangeGameDeck loads Game only once four or more are
                // chosen.
                for (int i = 0; i < GameManager.Instance().myCards.Length; i++)
                {
                    GameManager.Instance().myCards[i].SetupCard(new CardProperties(activeCards[i]));
                }

                for (int i = 0; i < GameManager.Instance().aiCards.Length; i++)
                {
                    GameManager.Instance().aiCards[i].SetupCard(new CardProperties(activeAICards[i]));
                }
            }
        }
    }

    public void GivePlayerCards(int amountOfCards)
    {
        for (int i = 0; i < amountOfCards; i++)
        {
            // Using the current count as the index keeps allDeckCardIndex equal to list position.
            cardsInDeck.Add(GenerateCard(cardsInDeck.Count));
        }
    }

    public void RemoveFromDeck(int activeCard)
    {
        // activeCard indexes activeCards, and the deck entry is removed by its stored deck index.
        // Every remaining card is then renumbered to its new position, which also updates the
        // shared entries held in activeCards.
        DeckSystem.Instance().cardsInDeck.RemoveAt(DeckSystem.Instance().activeCards[activeCard].allDeckCardIndex);

        for(int i = 0; i < DeckSystem.Instance().cardsInDeck.Count; i++)
        {
            DeckSystem.Instance().cardsInDeck[i].allDeckCardIndex = i;
        }
    }

    private CardProperties GenerateCard(int i)
    {
        CardProperties newCardProperties = new CardProperties();
        newCardProperties.allDeckCardIndex = i;
        newCardProperties.cardFace = random.Next(0, cardFaces.Length);
        newCardProperties.cardColour = random.Next(0, cardColours.Length);
        // Next's upper bound is exclusive: height runs 50 to 599, attack 40 to 89, defend 5 to 9
        // and health 80 to 149.
        newCardProperties.cardHeight = random.Next(50, 600);
        newCardProperties.cardName = cardNames[random.Next(0, cardNames.Length)];
        newCardProperties.attack = random.Next(40, 90);
        newCardProperties.defend = random.Next(5, 10);
        newCardProperties.health = random.Next(80, 150);
        return newCardProperties;
    }
}
