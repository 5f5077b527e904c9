/*
 * Drives the game through Launch's host commands and checks what Host.Show prints, what the engine
 * stubs record (played clips, the quitting event) and what PlayerPrefs holds, covering the intro,
 * the starting deal and its reload, deck paging and choosing, buying a pack, a whole battle, the
 * menus and the sounds. Every test begins through Launch.First or a helper built on it, so each
 * starts from empty PlayerPrefs and a newly built DeckSystem.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class PlayTests
{
    [Fact]
    public void TheIntroTypesItsTextsOnTheFirstLaunchOnlyThenShowsTheMenu()
    {
        Launch.First();
        Host.Command("wait 2");
        var intro = Object.FindObjectsOfType<Intro>().Single();
        Assert.Equal("CARD TOWERS", intro.titleText.text);
        // xUnit takes the expected prefix first, so this checks that the story typed so far is a
        // prefix of its opening sentence, which means that after two seconds it is still being
        // typed.
        Assert.StartsWith(intro.storyText.text, "THE GREAT BUILDINGS OF THE WORLD ARE AT WAR.");
        Assert.NotEmpty(intro.storyText.text);
        // One KEY_PRESS clip is expected for each character typed so far in both texts.
        Assert.Equal(intro.titleText.text.Length + intro.storyText.text.Length, AudioSource.played.Count(c => c.name == "KEY_PRESS"));
        Assert.DoesNotContain("Deck", Host.Show());
        // After 8.1 more seconds, 10.1 in all, the intro has ended and the menu lists its three
        // buttons.
        Assert.Contains("click: Deck, Packs, Quit", Launch.Play("wait 8.1"));
        // Again keeps PlayerPrefs, so this second launch goes straight to the menu with no intro.
        Launch.Again();
        Assert.Contains("click: Deck, Packs, Quit", Host.Show());
    }

    [Fact]
    public void TheFirstLaunchDealsTenCardsAndTenCreditsAndALaterLaunchLoadsThem()
    {
        Launch.First();
        var dealt = DeckSystem.Instance().cardsInDeck;
        Assert.Equal(10, dealt.Count);
        Assert.Equal(10, PlayerPrefs.GetInt("Currency"));
        Launch.Again();
        // NotSame proves the later launch built a new list, and strict Equivalent proves that it
        // loaded the same ten cards.
        Assert.NotSame(dealt, DeckSystem.Instance().cardsInDeck);
        Assert.Equivalent(dealt, DeckSystem.Instance().cardsInDeck, strict: true);
    }

    [Fact]
    public void TheDeckMenuPagesSixCardsAtATime()
    {
        Launch.ToMenu();
        var deckMenu = Object.FindObjectsOfType<DeckMenu>();
        // Ten cards at six a page make pages 0 and 1, shown as "PAGE 0/1".
        Assert.Contains("Page=PAGE 0/1 | Collected=COLLECTED 10", Launch.Play("click Deck", "wait 0.1"));
        var nextPage = Launch.Play("click NextPage");
        Assert.Contains("Page=PAGE 1/1", nextPage);
        // The second page holds the last four cards, so only four slots appear and the page has
        // PrevPage but no NextPage.
        Assert.Contains("click: Slot0, Slot1, Slot2, Slot3, PrevPage", nextPage);
        // The first slot on page 1 is card 1 × 6 = 6, and going back puts card 0 there again.
        Assert.Equal(6, Object.FindObjectsOfType<DeckMenu>().Single().cardSelects[0].cardID);
        Assert.Contains("click: Slot0, Slot1, Slot2, Slot3, Slot4, Slot5, PrevPage", Launch.Play("click PrevPage"));
        Assert.Equal(0, Object.FindObjectsOfType<DeckMenu>().Single().cardSelects[0].cardID);
    }

    [Fact]
    public void FourChosenCardsGoIntoBattleAgainstFourNewAICards()
    {
        Launch.ToMenu();
        var deck = DeckSystem.Instance();
        // Three picks are not enough for Ready to appear, and the fourth pick shows it.
        Assert.DoesNotContain("Ready", Launch.Play("click Deck", "wait 0.1", "click Slot4", "click Slot1", "click Slot2"));
        Assert.Contains("Ready", Launch.Play("click Slot5"));
        var battle = Launch.Play("click Ready", "wait 0.1");
        var game = GameManager.Instance();
        // The battle cards keep the order in which the slots were clicked, not the deck order.
        Assert.Equal(new[] { 4, 1, 2, 5 }, game.myCards.Select(c => c.cardID));
        Assert.Contains("MyCard0: [Face" + deck.cardsInDeck[4].cardFace + "] | Name=" + deck.cardsInDeck[4].cardName, battle);
        Assert.Equal(4, deck.activeAICards.Count);
        Assert.Equal(deck.activeAICards.Select(c => c.cardName), game.aiCards.Select(c => c.nameText.text));
    }

    [Fact]
    public void TenCreditsBuyOnePackOfFourCardsThatTurnOverAndAreSaved()
    {
        Launch.ToMenu();
        var deck = DeckSystem.Instance();
        Assert.Contains("CreditsTitle=BUY NOW!", Launch.Play("click Packs", "wait 0.1"));
        var bought = Launch.Play("click Buy");
        Assert.Contains("Pack0: [CardBack]", bought);
        // Buying spends all ten credits and adds four cards, 10 + 4 = 14, saved as fourteen
        // '|'-separated entries; the cards show their backs until the 1.6-second wait turns them
        // over.
        Assert.Contains("SHUFFLE", bought);
        Assert.Equal(14, deck.cardsInDeck.Count);
        Assert.Equal(0, PlayerPrefs.GetInt("Currency"));
        Assert.Equal(14, PlayerPrefs.GetString("AllCards", "").Split('|').Length);
        var turned = Launch.Play("wait 1.6");
        Assert.Contains("Pack0: [Face" + deck.cardsInDeck[13].cardFace + "] | Name=" + deck.cardsInDeck[13].cardName, turned);
        Assert.Contains("click: Next", turned);
        // With zero credits left, a second Buy only changes the title and adds no cards.
        Assert.Contains("CreditsTitle=REQUIRES 10 CREDITS", Launch.Play("click Next", "click Buy", "wait 1.6"));
        Assert.Equal(14, deck.cardsInDeck.Count);
    }

    [Fact]
    public void ABattleIsFoughtToItsEndAndItsOutcomeSaved()
    {
        Launch.ToBattle();
        var deck = DeckSystem.Instance();
        var chosen = deck.activeCards.ToList();
        // At most 40 rounds are played, and the loop stops once the game-over screen shows.
        for (int i = 0; i < 40 && !GameManager.Instance().gameOverUI.activeSelf; i++)
        {
            Launch.Round();
        }
        var over = Host.Show();
        bool won = over.Contains("Title=YOU WON! | Credits=5+ CREDITS");
        Assert.True(won || over.Contains("Title=YOU LOST"));
        Assert.True(won ? deck.activeAICards.All(c => c.health <= 0) : chosen.All(c => c.health <= 0));
        // A win adds five credits to the ten left from the first launch; a loss adds none.
        Assert.Equal(won ? 15 : 10, PlayerPrefs.GetInt("Currency"));
        // Each chosen card that died is removed from the collection, and the saved list is kept
        // the same length.
        Assert.Equal(10 - chosen.Count(c => c.health <= 0), deck.cardsInDeck.Count);
        Assert.Equal(deck.cardsInDeck.Count, PlayerPrefs.GetString("AllCards", "").Split('|').Length);
    }

    [Fact]
    public void MenusOpenAndCloseAndQuitEndsTheGame()
    {
        Launch.ToMenu();
        Assert.Contains("click: Slot0", Launch.Play("click Deck", "wait 0.1"));
        Assert.Contains("click: Deck, Packs, Quit", Launch.Play("click DeckBack"));
        Assert.Contains("click: Buy, PackBack", Launch.Play("click Packs"));
        Assert.Contains("click: Deck, Packs, Quit", Launch.Play("click PackBack"));
        bool quit = false;
        // The stub's Application.Quit only raises this event, so the flag records that Quit was
        // reached.
        Application.quitting += () => quit = true;
        Launch.Play("click Quit");
        Assert.True(quit);
    }

    [Fact]
    public void EachSoundPlaysItsNamedClip()
    {
        Launch.ToMenu();
        // Each SoundNames value is expected to play a clip whose name equals the value's name.
        foreach (var sound in Enum.GetValues<AudioController.SoundNames>())
        {
            AudioController.Instance().PlaySound(sound);
            Assert.Equal(sound.ToString(), AudioSource.played.Last().name);
        }
    }
}
