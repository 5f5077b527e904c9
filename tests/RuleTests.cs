/*
 * Checks the battle rules by setting card health and defence directly and timing clicks against
 * the attack and defend bars: the damage formula, that no hit heals, that a card at exactly zero
 * health dies on either side, what winning and losing pay and save, and the deck menu's handling
 * of short collections and repeated picks. The intro's one-second right-click guard is checked
 * here as well. Most tests give cards 10000 health so that no card dies before the case being
 * tested.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class RuleTests
{
    [Fact]
    public void AnAttackLandsAttackTimesTimingLessBonusTimesDefendOrMisses()
    {
        Launch.ToBattle();
        var deck = DeckSystem.Instance();
        var game = GameManager.Instance();
        deck.activeCards.Concat(deck.activeAICards).ToList().ForEach(c => c.health = 10000);
        Launch.Play("click MyCard0");
        // Each case is (expected timing, whether to wait for the bar to start, the wait before the
        // click): clicking one second after READY without waiting misses, clicking right after the
        // start gives timing 2, clicking after 0.5 seconds gives timing 1, and not clicking at all
        // for 1.2 seconds misses.
        var cases = new[] { (0, false, "wait 1"), (2, true, "wait 0"), (1, true, "wait 0.5"), (0, true, "wait 1.2") };
        foreach (var (timing, afterStart, wait) in cases)
        {
            var mine = deck.activeCards[game.activeCard];
            var ai = deck.activeAICards[game.activeAICard];
            Launch.Play("click Ready");
            if (afterStart)
            {
                Launch.Started(game.attackSpeed);
            }
            // In the last case no click is made, so the attack runs out with timing 0.
            Launch.Play(wait, timing > 0 || !afterStart ? "click" : "wait 0");
            int lost = 10000 - ai.health;
            if (timing == 0)
            {
                Assert.Equal(0, lost);
                Assert.Equal("MISSED!", game.defendedText.text);
            }
            else
            {
                // Damage is attack × timing less 0, 1 or 2 times defend; for example, attack 5,
                // timing 2 and defend 3 allow 10, 7 or 4.
                Assert.Contains(lost, new[] { 0, 1, 2 }.Select(bonus => mine.attack * timing - bonus * ai.defend));
                Assert.Equal("ATTACKED " + lost, game.defendedText.text);
                Assert.Equal(ai.health.ToString(), game.aiCards[game.activeAICard].healthText.text);
            }
            // Health is reset so that the next case measures its own loss from 10000, and the
            // 6.5-second wait lets the exchange end before the next READY.
            ai.health = 10000;
            Launch.Play("wait 6.5");
        }
    }

    [Fact]
    public void NoHitHealsTheCardItStrikesHoweverStrongItsDefence()
    {
        Launch.ToBattle();
        var deck = DeckSystem.Instance();
        var game = GameManager.Instance();
        var cards = deck.activeCards.Concat(deck.activeAICards).ToList();
        // A defence of 10000 makes every raw hit negative, so the texts must show no minus sign
        // and health must stay within 0..10000.
        cards.ForEach(c => { c.health = 10000; c.defend = 10000; });
        for (int i = 0; i < 8; i++)
        {
            Launch.Round();
            Assert.DoesNotContain("-", game.defendedText.text + game.attackedText.text);
        }
        Assert.All(cards, c => Assert.InRange(c.health, 0, 10000));
    }

    [Fact]
    public void ACardLeftAtExactlyZeroHealthDiesOnEitherSide()
    {
        Launch.ToBattle();
        var deck = DeckSystem.Instance();
        var game = GameManager.Instance();
        deck.activeCards.Concat(deck.activeAICards).ToList().ForEach(c => c.health = 10000);
        Launch.Play("click MyCard0", "click Ready");
        Launch.Started(game.attackSpeed);
        Launch.Play("click");
        int ai = game.activeAICard;
        // Health is set to exactly zero after the click but before the 1.6-second wait, so the
        // card must die at zero and not only below it.
        deck.activeAICards[ai].health = 0;
        Launch.Play("wait 1.6");
        Assert.True(game.topCardsInteract[ai].isDead);
        // With the AI card dead, the game returns to CARD_READY and the same card can go READY
        // without being picked again.
        Assert.Equal(GameManager.CurrentState.CARD_READY, game.currentState);
        Launch.Play("click Ready");
        Launch.Started(game.attackSpeed);
        Launch.Play("click", "wait 1.6");
        Launch.Started(game.defendSpeed);
        Launch.Play("click");
        deck.activeCards[0].health = 0;
        Launch.Play("wait 1.6");
        Assert.True(game.myBottomCardsInteract[0].isDead);
        // The player's card that died at zero leaves the collection: 10 − 1 = 9.
        Assert.Equal(9, deck.cardsInDeck.Count);
    }

    [Fact]
    public void KillingTheLastAICardWinsFiveSavedCreditsThenLeadsBackToTheMenu()
    {
        Launch.ToBattle();
        var deck = DeckSystem.Instance();
        var game = GameManager.Instance();
        deck.activeAICards.ForEach(c => c.health = 0);
        // Only the third AI card is left alive, at 1 health, so one round should end the battle.
        deck.activeAICards[2].health = 1;
        Launch.Round();
        Assert.True(game.topCardsInteract[2].isDead);
        Assert.Equal("DeadBack", game.aiCards[2].backImage.sprite.name);
        Assert.Contains("Title=YOU WON! | Credits=5+ CREDITS", Host.Show());
        // The win is written to the PlayerPrefs file on disk as 10 + 5 = 15 credits.
        Assert.Contains("Currency\t15", File.ReadAllText("PlayerPrefs.txt"));
        Assert.Contains("click: Deck, Packs, Quit", Launch.Play("click MenuButton"));
        // Going back to the menu keeps the one DeckSystem and does not create a second.
        Assert.Same(deck, Object.FindObjectsOfType<DeckSystem>().Single());
    }

    [Fact]
    public void LosingTheLastCardPaysNothingAndTheDeadCardLeavesTheCollection()
    {
        Launch.ToBattle();
        var deck = DeckSystem.Instance();
        var game = GameManager.Instance();
        var first = deck.cardsInDeck[0];
        float y = game.myCards[0].transform.localPosition.y;
        deck.activeAICards.ForEach(c => c.health = 10000);
        // Only the first chosen card has health left, so the player loses as soon as it falls.
        deck.activeCards.ForEach(c => c.health = 0);
        first.health = 1;
        for (int i = 0; i < 20 && !game.gameOverUI.activeSelf; i++)
        {
            Launch.Round();
        }
        Assert.Contains("Title=YOU LOST", Launch.Play("wait 3"));
        Assert.True(game.myBottomCardsInteract[0].isDead);
        Assert.Equal("DeadBack", game.myCards[0].backImage.sprite.name);
        // A dead card is shown three units lower, within three decimal places.
        Assert.Equal(y - 3, game.myCards[0].transform.localPosition.y, 3);
        Assert.DoesNotContain(first, deck.cardsInDeck);
        // The remaining nine cards are renumbered 0..8 with no gap where the dead card was.
        Assert.Equal(Enumerable.Range(0, 9), deck.cardsInDeck.Select(c => c.allDeckCardIndex));
        Assert.Equal(9, PlayerPrefs.GetString("AllCards", "").Split('|').Length);
        Assert.Equal(10, PlayerPrefs.GetInt("Currency"));
    }

    [Fact]
    public void TheDeckMenuFillsFewerThanFourCardsPicksACardOnceAndStartsOnlyWithFour()
    {
        Launch.ToMenu();
        DeckSystem.Instance().cardsInDeck.RemoveRange(3, 7);
        Assert.Contains("COLLECTED 7", Launch.Play("click Deck", "wait 0.1"));
        // Clicking Slot0 twice chooses it only once, so two picks fill Chosen0 and Chosen1 but not
        // Chosen2.
        var picked = Launch.Play("click Slot0", "click Slot0", "click Slot1");
        Assert.Contains("Chosen1:", picked);
        Assert.DoesNotContain("Chosen2:", picked);
        Assert.Equal(2, DeckSystem.Instance().activeCards.Count);
        // With only two cards chosen, ChangeGameDeck leaves the deck menu in place.
        Object.FindObjectsOfType<MenuHelper>().Single().ChangeGameDeck();
        Assert.Single(Object.FindObjectsOfType<DeckMenu>());
    }

    [Fact]
    public void ARightClickSkipsTheIntroOnlyAfterOneSecond()
    {
        Launch.First();
        // A right-click after 0.5 seconds is ignored; after 1.1 seconds in all it skips to the
        // menu.
        Assert.DoesNotContain("Deck", Launch.Play("wait 0.5", "rclick"));
        Assert.Contains("click: Deck, Packs, Quit", Launch.Play("wait 0.6", "rclick"));
    }
}
