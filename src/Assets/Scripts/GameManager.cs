/*
 * Runs a turn-based card battle between the player and an AI as a state machine driven by UI calls
 * and a timer in Update. Picking a bottom card also picks a living AI card. ReadyUp starts the
 * attack meter, and FinishedAttack damages the AI card; 1.5 seconds later Update calls
 * ReadyDefend. FinishDefend then damages the player's card, and after another 1.5 seconds Update
 * returns to card selection. Damage is subtracted from entries read from DeckSystem's active lists
 * and shown through new CardProperties copies. FinishIfDone ends the game once either side's four
 * cards are all dead.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    #region Variables
    /// <summary>
    /// Round phases in order; each *_START state waits for a meter to finish, and each sequence
    /// state waits on the shared timer.
    /// </summary>
    public enum CurrentState
    {
        SELECT_CARD, CARD_READY, ATTACK_START, ATTACK_SEQUENCE, DEFEND_START, DEFEND_SEQENCE
    }

    /// <summary>
    /// Set in Awake, so Instance() returns null to any caller that runs before this object wakes.
    /// </summary>
    private static GameManager inst;
    public CurrentState currentState = CurrentState.SELECT_CARD;

    public CardObject aiCard;
    public CardObject myCard;

    public CardInteract myCardInteract;
    public CardInteract aiCardInteract;

    public GameObject gameUI;
    public GameObject gameOverUI;
    public Text gameOverTitle;
    public Text gameOverCredits;

    public Sprite deadBack;
    public Animation cardAnim;

    public Text attackedText;
    public Text defendedText;

    public Image[] mainCardBacks;

    public SpeedSystem attackSpeed;
    public SpeedSystem defendSpeed;

    public Text selectCard;

    /// <summary>
    /// activeCard indexes activeCards, myCards and myBottomCardsInteract, while activeAICard
    /// indexes activeAICards, aiCards and topCardsInteract.
    /// </summary>
    public int activeCard;
    public int activeAICard;

    public GameObject readyButton;

    public CardInteract[] topCardsInteract;
    public CardInteract[] myBottomCardsInteract;
    public CardObject[] myCards;
    public CardObject[] aiCards;

    /// <summary>
    /// Shared by both timed sequences and set back to zero when each one starts.
    /// </summary>
    private float timePassed = 0.0f;
    #endregion

    #region Methods
    public static GameManager Instance()
    {
        return inst;
    }
    #endregion

    #region Unity
    // Awake is called when this is created
    void Awake()
    {
        inst = this;
    }

    private void Start()
    {
        AudioController.Instance().PlaySound(AudioController.SoundNames.SHUFFLE);
    }

    // Update is called once per frame
    void Update()
    {
        // ReadyDefend switches the state to DEFEND_START, so this branch fires once per attack.
        if(currentState == CurrentState.ATTACK_SEQUENCE)
        {
            //Attacking sequence on a timer
            timePassed += Time.deltaTime;
            if(timePassed > 1.5f)
            {
                ReadyDefend();
            }
        }

        // ResetBackToSelect must run first: it sets SELECT_CARD, which stops this branch repeating
        // and lets the SelectCard call below pass its state check.
        if(currentState == CurrentState.DEFEND_SEQENCE)
        {
            //Defending sequence on a timer
            timePassed += Time.deltaTime;
            if(timePassed > 1.5f)
            {
                ResetBackToSelect();

                // A surviving player card is reselected automatically, which also draws a new AI
                // opponent; a dead one is killed on both views and removed from the deck.
                if(DeckSystem.Instance().activeCards[activeCard].health <= 0)
                {
                    myBottomCardsInteract[activeCard].KillCard();
                    myCards[activeCard].KillCard();
                    DeckSystem.Instance().RemoveFromDeck(activeCard);
                }
                else 
                {
                    SelectCard(activeCard);
                }
                FinishIfDone();
            }
        }
    }

    /// <summary>
    /// A win adds 5 to the stored "Currency" value, which PlayerPrefs reads as 0 when unset. Either
    /// outcome swaps to the game-over UI and saves the deck.
    /// </summary>
    public void FinishGame(bool didWin)
    {
        if(didWin)
        {
            gameOverTitle.text = "YOU WON!";
            gameOverCredits.text = "5+ CREDITS";
            int credits = PlayerPrefs.GetInt("Currency");
            PlayerPrefs.SetInt("Currency", credits + 5);
            PlayerPrefs.Save();
        }
        else 
        {
            gameOverTitle.text = "YOU LOST";
            gameOverCredits.text = string.Empty;
        }
        gameOverUI.SetActive(true);
        gameUI.SetActive(false);
        DeckSystem.Instance().SaveDeck();
    }

    private void FinishIfDone()
    {
        // The AI deck is checked first, so if both decks die in the same exchange the player wins.
        if(HasLostDeck(DeckSystem.Instance().activeAICards))
        {
            FinishGame(true);
            return;
        }
        if(HasLostDeck(DeckSystem.Instance().activeCards))
        {
            FinishGame(false);
            return;
        }
    }

    /// <summary>
    /// Only the first four entries are checked, and the result is true only when all four have
    /// health of 0 or less.
    /// </summary>
    private bool HasLostDeck(List<DeckSystem.CardProperties> deckToCheck)
    {
        for(int i = 0; i < 4; i++)
        {
            if(deckToCheck[i].health > 0)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Hides the combat texts and meters, closes both main cards and reopens the player's bottom
    /// row.
    /// </summary>
    public void ResetBackToSelect()
    {
        currentState = CurrentState.SELECT_CARD;
        AudioController.Instance().PlaySound(AudioController.SoundNames.SHUFFLE);

        selectCard.gameObject.SetActive(true);
        attackedText.gameObject.SetActive(false);
        defendedText.gameObject.SetActive(false);

        defendSpeed.gameObject.SetActive(false);
        attackSpeed.gameObject.SetActive(false);

        //Close both cards
        aiCardInteract.flippingDir = -1;
        myCardInteract.flippingDir = -1;

        for(int i = 0; i < myBottomCardsInteract.Length; i++)
        {
            myBottomCardsInteract[i].flippingDir = 1;
        }

        for(int i = 0; i < mainCardBacks.Length; i++)
        {
            mainCardBacks[i].color = Color.black;
        }
    }
    #endregion

    #region User Interface
    /// <summary>
    /// Accepted only while selecting or already card-ready. The chosen bottom card flips closed and
    /// the others open, so the player can switch cards before ReadyUp.
    /// </summary>
    public void SelectCard(int cardGroupID)
    {
        if (currentState == CurrentState.SELECT_CARD || currentState == CurrentState.CARD_READY)
        {
            selectCard.gameObject.SetActive(false);

            for(int i = 0; i < myBottomCardsInteract.Length; i++)
            {
                myBottomCardsInteract[i].flippingDir = 1;
            }

            myBottomCardsInteract[cardGroupID].flippingDir = -1;
            readyButton.SetActive(true);

            // The AI card is drawn only on the first pick of a round; switching in CARD_READY
            // keeps the same opponent.
            if (currentState == CurrentState.SELECT_CARD)
            {
                activeAICard = Random.Range(0, 4);

                // Scans forward from the random start with wrap-around: a start of 2 tries 2, 3,
                // 0, 1. If none is alive, the random start stays selected.
                for(int i = 0; i < 4; i++)
                {
                    int id = (int)Mathf.Repeat(activeAICard + i, 4);
                    if(DeckSystem.Instance().activeAICards[id].health > 0)
                    {
                        activeAICard = id;
                        break;
                    }
                }

                aiCard.SetupCard(DeckSystem.Instance().activeAICards[activeAICard]);
                aiCardInteract.flippingDir = 1;
            }

            currentState = CurrentState.CARD_READY;
            activeCard = cardGroupID;

            myCardInteract.flippingDir = 1;
            myCard.SetupCard(DeckSystem.Instance().activeCards[cardGroupID]);
        }
    }

    /// <summary>
    /// Hides the bottom row and starts the attack meter; FinishedAttack is expected when the meter
    /// stops.
    /// </summary>
    public void ReadyUp()
    {
        readyButton.SetActive(false);
        currentState = CurrentState.ATTACK_START;
        AudioController.Instance().PlaySound(AudioController.SoundNames.SHUFFLE);

        for (int i = 0; i < myBottomCardsInteract.Length; i++)
        {
            myBottomCardsInteract[i].flippingDir = -1;
        }

        attackSpeed.gameObject.SetActive(true);
        attackSpeed.Reset();
    }

    public void FinishedAttack()
    {
        // The guard makes repeated calls ignored once the attack sequence has begun.
        if(currentState == CurrentState.ATTACK_START)
        {
            currentState = CurrentState.ATTACK_SEQUENCE;
            timePassed = 0.0f;
            int percentSuccess = attackSpeed.GetFinalPercentage();
            defendedText.gameObject.SetActive(true);
            if (percentSuccess <= 0)
            {
                defendedText.text = "MISSED!";
                AudioController.Instance().PlaySound(AudioController.SoundNames.HIT_CARD);
                cardAnim.Play("MissRight");
            }
            else
            {
                AudioController.Instance().PlaySound(AudioController.SoundNames.HIT_CARD);
                cardAnim.Play("HitRight");
                var aiCurrentCard = DeckSystem.Instance().activeAICards[activeAICard];
                var myCurrentCard = DeckSystem.Instance().activeCards[activeCard];
                // Random.Range gives 0–99. Rolls 0–30 set a defence multiplier of 2, rolls 31–70
                // set 1, and rolls 71–99 set 0, which ignores defence. Example: attack 3, meter 2,
                // defend 2, multiplier 1 gives max(0, 6 − 2) = 4 damage.
                int ruleOfThree = Random.Range(0, 100);
                int bonusPower = 0;

                if (ruleOfThree <= 30)
                {
                    bonusPower = 2;
                }
                else if (ruleOfThree <= 70)
                {
                    bonusPower = 1;
                }
                defendedText.text = "ATTACKED " + Mathf.Max(0, (myCurrentCard.attack * percentSuccess) - (bonusPower * aiCurrentCard.defend)).ToString();
                aiCurrentCard.health -= Mathf.Max(0, (myCurrentCard.attack * percentSuccess) - (bonusPower * aiCurrentCard.defend));
                aiCard.SetupCard(new DeckSystem.CardProperties(aiCurrentCard));
                aiCards[activeAICard].SetupCard(new DeckSystem.CardProperties(aiCurrentCard));
            }
        }
    }

    /// <summary>
    /// If the AI card died in the attack, the defend phase is skipped: the state returns to
    /// selection and a living player card is reselected.
    /// </summary>
    public void ReadyDefend()
    {
        currentState = CurrentState.DEFEND_START;
        defendedText.gameObject.SetActive(false);
        attackSpeed.gameObject.SetActive(false);
        defendSpeed.gameObject.SetActive(true);
        defendSpeed.Reset();

        if(DeckSystem.Instance().activeAICards[activeAICard].health <= 0)
        {
            topCardsInteract[activeAICard].KillCard();
            aiCards[activeAICard].KillCard();
            ResetBackToSelect();
            if(DeckSystem.Instance().activeCards[activeCard].health > 0)
            {
                SelectCard(activeCard);
            }
        }
        FinishIfDone();
    }

    public void FinishDefend()
    {
        if(currentState == CurrentState.DEFEND_START)
        {
            currentState = CurrentState.DEFEND_SEQENCE;
            timePassed = 0.0f;
            // Same 0–99 roll as the attack. Here a multiplier of 0 (rolls 71–99) means the AI
            // misses regardless of the defend meter.
            int ruleOfThree = Random.Range(0, 100);
            int bonusAttack = 0;
            attackedText.gameObject.SetActive(true);
            if (ruleOfThree <= 30)
            {
                bonusAttack = 2;
            }
            else if (ruleOfThree <= 70)
            {
                bonusAttack = 1;
            }
            // Damage is max(0, AI attack × multiplier − meter × player defend). Example: attack 4,
            // multiplier 2, meter 1, defend 3 gives 8 − 3 = 5.
            var defendPercent = defendSpeed.GetFinalPercentage();
            if (bonusAttack <= 0)
            {
                attackedText.text = "MISSED!";
                AudioController.Instance().PlaySound(AudioController.SoundNames.HIT_CARD);
                cardAnim.Play("MissLeft");
            }
            else
            {
                AudioController.Instance().PlaySound(AudioController.SoundNames.HIT_CARD);
                cardAnim.Play("HitLeft");
                var aiCurrentCard = DeckSystem.Instance().activeAICards[activeAICard];
                var myCurrentCard = DeckSystem.Instance().activeCards[activeCard];
                attackedText.text = "ATTACKED " + Mathf.Max(0, (aiCurrentCard.attack * bonusAttack) - (defendPercent * myCurrentCard.defend)).ToString();
                myCurrentCard.health -= Mathf.Max(0, (aiCurrentCard.attack * bonusAttack) - (defendPercent * myCurrentCard.defend));
                myCard.SetupCard(new DeckSystem.CardProperties(myCurrentCard));
                myCards[activeCard].SetupCard(new DeckSystem.CardProperties(myCurrentCard));
            }
        }
    }

    /// <summary>
    /// Unlike ResetBackToSelect, this closes only the player's main card and leaves the AI card,
    /// texts and meters as they are.
    /// </summary>
    public void NextTurn()
    {
        currentState = CurrentState.SELECT_CARD;
        
        //Close card
        myCardInteract.flippingDir = -1;
        AudioController.Instance().PlaySound(AudioController.SoundNames.SHUFFLE);
        for (int i = 0; i < myBottomCardsInteract.Length; i++)
        {
            myBottomCardsInteract[i].flippingDir = 1;
        }
    }
    #endregion
}
