// The host's part, which the Unity engine plays in the real game: builds the Menu and Game scenes from the project's
// classes, wired as their Inspector values would be (blank placeholder art), and runs frames from typed commands.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Host
{
    /// <summary>
    /// One frame is a sixtieth of a second, so wait 1 runs Math.Round(1 / FrameTime) = 60 frames
    /// and wait 0.5 runs 30.
    /// </summary>
    const float FrameTime = 1 / 60.0f;
    /// <summary>
    /// Set by Application.quitting and checked both by the input loop and between wait frames, so a
    /// quit stops either one.
    /// </summary>
    static bool quit;
    /// <summary>
    /// A straight rise from (0, 0) to (1, 1), shared by every card's animCurve and deadAnimCurve in
    /// both scenes.
    /// </summary>
    static readonly AnimationCurve curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));

    public static void Main()
    {
        // Subscribed before the first scene loads, so a quit raised during start-up or the first
        // frame still ends the loop.
        Application.quitting += () => quit = true;
        Start();
        // LoadScene has already run Awake on the active objects; this frame gives them Start and
        // one Update before the first Show.
        Engine.Frame(FrameTime);
        Console.WriteLine(Show());
        string line;
        // The quit flag is tested before ReadLine, so no further line is read once the game has
        // quit; end of input or the word quit also ends the run.
        while (!quit && (line = Console.ReadLine()) != null && line != "quit")
        {
            Command(line);
            Console.WriteLine(Show());
        }
    }

    public static void Start()
    {
        SceneManager.builders["Menu"] = BuildMenu;
        SceneManager.builders["Game"] = BuildGame;
        SceneManager.LoadScene("Menu");
    }

    public static void Command(string line)
    {
        // At most two parts, so "click Deck Back" keeps "Deck Back" as one name; a blank line
        // gives no words and falls to the help text.
        var words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            // Only active objects with a BoxCollider can be found, and when names repeat the one
            // made first wins.
            case "click" when words.Length > 1:
                var target = Object.FindObjectsOfType<BoxCollider>().FirstOrDefault(c => c.gameObject.name == words[1]);
                if (target == null)
                {
                    Console.WriteLine("nothing to click is named " + words[1]);
                    return;
                }
                // The mouse goes to the summed local positions, e.g. Slot2 under DeckMenu sits at
                // (-1, 2, 0); a bare click later presses there again.
                Input.mousePosition = target.transform.position;
                goto case "click";
            case "click":
            case "rclick":
                // Button 0 for click, 1 for rclick; Engine.Frame clears the pressed buttons at its
                // end, so only this one frame sees the press.
                Input.PressMouseButton(words[0] == "click" ? 0 : 1);
                Engine.Frame(FrameTime);
                break;
            // The invariant culture reads "0.5" the same on every locale; a missing or unreadable
            // number falls to the help text.
            case "wait" when words.Length > 1 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds):
                // Rounded to whole frames: 0.01 s gives 0.6, so one frame; zero or negative
                // seconds give none, and the quit test can end the wait early.
                for (int i = 0; i < Math.Round(seconds / FrameTime) && !quit; i++)
                {
                    Engine.Frame(FrameTime);
                }
                break;
            default:
                Console.WriteLine("commands: click NAME, click, rclick, wait SECONDS, quit");
                break;
        }
    }

    // What a player would see: the texts and images facing the camera, grouped by their parent,
    // what can be clicked, and the sounds played since the last look.
    public static string Show()
    {
        // FindObjectsOfType already skips inactive objects; Facing then drops the side of a card
        // that is turned away.
        var seen = Object.FindObjectsOfType<Component>().Where(c => (c is Text || c is Image) && Facing(c.transform))
            .GroupBy(c => c.transform.parent?.gameObject.name)
            .Select(g => g.Key + ": " + string.Join(" | ", g.Select(c => c is Text t ? c.gameObject.name + "=" + t.text : "[" + ((Image)c).sprite?.name + "]")));
        var sounds = AudioSource.played.GroupBy(c => c.name).Select(g => g.Count() > 1 ? g.Key + " x" + g.Count() : g.Key);
        // The click list names every active object with a BoxCollider, the same set that Command
        // searches.
        var shown = string.Join("\n", seen.Append("click: " + string.Join(", ", Object.FindObjectsOfType<BoxCollider>().Select(c => c.gameObject.name)))
            .Append("sounds: " + string.Join(", ", sounds))) + "\n";
        // sounds is a lazy query that is read by the Join above, so clearing must stay after it;
        // each Show then reports only the sounds since the previous one.
        AudioSource.played.Clear();
        return shown;
    }

    // A card turned half round or more shows its back.
    static bool Facing(Transform transform)
    {
        // Sums the y turns of the transform and every ancestor: under a face-down card (180) its
        // Back (180) totals 360, cos 1, shown, and its Face totals 180, cos -1, hidden.
        float turned = 0;
        for (var t = transform; t != null; t = t.parent)
        {
            turned += t.localEulerAngles.y;
        }
        return MathF.Cos(turned * MathF.PI / 180.0f) > 0;
    }

    /// <summary>
    /// Runs inside LoadScene while Engine.building is set; objects left inactive here, like the
    /// three menus, get no Awake until SetActive(true) wakes them.
    /// </summary>
    static void BuildMenu()
    {
        Make("Camera").AddComponent<Camera>();
        BuildAudio();
        var helper = Make("MenuHelper").AddComponent<MenuHelper>();
        var deck = Make("DeckSystem").AddComponent<DeckSystem>();
        deck.cardFaces = Enumerable.Range(0, 4).Select(i => new Sprite { name = "Face" + i }).ToArray();
        deck.cardColours = new[] { new Color(1, 0, 0), new Color(0, 0, 1), new Color(0, 1, 0), new Color(1, 1, 0) };
        deck.cardNames = new[] { "TOWER", "CASTLE", "BRIDGE", "TEMPLE", "PALACE", "LIGHTHOUSE" };

        var menu = Make("MainMenu");
        var intro = Make("Intro").AddComponent<Intro>();
        intro.titleText = MakeText(intro.transform, "Title", "CARD TOWERS");
        intro.storyText = MakeText(intro.transform, "Story", "THE GREAT BUILDINGS OF THE WORLD ARE AT WAR.");
        intro.fightText = MakeText(intro.transform, "Fight", "COLLECT THEM. FIGHT!");
        intro.menuObject = menu;

        var deckMenu = Make("DeckMenu").AddComponent<DeckMenu>();
        var packMenu = Make("PackMenu").AddComponent<CardPackMenu>();
        // Each menu button opens its target before closing the main menu.
        MakeButton(menu.transform, "Deck", 0, 2, () => { helper.OpenMenu(deckMenu.gameObject); helper.CloseMenu(menu); });
        MakeButton(menu.transform, "Packs", 0, 0, () => { helper.OpenMenu(packMenu.gameObject); helper.CloseMenu(menu); });
        MakeButton(menu.transform, "Quit", 0, -2, helper.ExitGame);
        menu.SetActive(false);

        // Six slots at x = -5, -3, ..., 5; Select's lambda parameter i is a fresh variable per
        // slot, so clicking Slot3 calls SelectCard(3).
        deckMenu.cardSelects = Enumerable.Range(0, 6).Select(i => MakeCard(deckMenu.transform, "Slot" + i, -5 + 2 * i, 2, false, () => deckMenu.SelectCard(i))).ToArray();
        // Four empty-slot images at x = -3, -1, 1, 3, with the four chosen cards built at the same
        // spots and hidden just below.
        deckMenu.selectCardsEmpty = Enumerable.Range(0, 4).Select(i => MakeImage(deckMenu.transform, "Empty" + i, "EmptySlot", -3 + 2 * i, -1).gameObject).ToArray();
        deckMenu.selectCards = Enumerable.Range(0, 4).Select(i => MakeCard(deckMenu.transform, "Chosen" + i, -3 + 2 * i, -1, false)).ToArray();
        Array.ForEach(deckMenu.selectCards, c => c.gameObject.SetActive(false));
        deckMenu.pageText = MakeText(deckMenu.transform, "Page", "");
        deckMenu.cardsAmountText = MakeText(deckMenu.transform, "Collected", "");
        MakeButton(deckMenu.transform, "PrevPage", -4, -4, deckMenu.PrevCards);
        MakeButton(deckMenu.transform, "NextPage", -2, -4, deckMenu.NextCards);
        deckMenu.readyButton = MakeButton(deckMenu.transform, "Ready", 2, -4, helper.ChangeGameDeck);
        deckMenu.readyButton.SetActive(false);
        MakeButton(deckMenu.transform, "DeckBack", 4, -4, () => { helper.CloseMenu(deckMenu.gameObject); helper.OpenMenu(menu); });
        deckMenu.gameObject.SetActive(false);

        // BuyPanel and PackView both sit under PackMenu; PackView starts hidden and Next swaps
        // back to BuyPanel.
        var buyPanel = Make("BuyPanel", packMenu.transform);
        var packView = Make("PackView", packMenu.transform);
        packMenu.menuObject = buyPanel;
        packMenu.cardPackObject = packView;
        packMenu.creditsTitle = MakeText(buyPanel.transform, "CreditsTitle", "");
        MakeButton(buyPanel.transform, "Buy", 0, 0, packMenu.PackButton);
        MakeButton(buyPanel.transform, "PackBack", 0, -2, () => { helper.CloseMenu(packMenu.gameObject); helper.OpenMenu(menu); });
        // Face-down pack cards get a CardInteract but no click handler, and so no BoxCollider:
        // they can't be clicked by name.
        packMenu.cards = Enumerable.Range(0, 4).Select(i => MakeCard(packView.transform, "Pack" + i, -3 + 2 * i, 2, true)).ToArray();
        // Built in the same order as cards, so cardInteracts[i] belongs to cards[i].
        packMenu.cardInteracts = packMenu.cards.Select(c => c.gameObject.GetComponent<CardInteract>()).ToArray();
        packMenu.nextButton = MakeButton(packView.transform, "Next", 0, -4, () => { helper.CloseMenu(packView); helper.OpenMenu(buyPanel); });
        packView.SetActive(false);
        packMenu.gameObject.SetActive(false);
    }

    /// <summary>
    /// Like BuildMenu, runs while building is set; the cards here have no parent, so Show lists
    /// them under an empty label.
    /// </summary>
    static void BuildGame()
    {
        Make("Camera").AddComponent<Camera>();
        BuildAudio();
        var helper = Make("MenuHelper").AddComponent<MenuHelper>();
        var game = Make("GameManager").AddComponent<GameManager>();
        game.deadBack = new Sprite { name = "DeadBack" };
        game.cardAnim = game.gameObject.AddComponent<Animation>();
        // Own cards are face up at y = -4, x = -3 to 3, each with a collider whose click passes
        // its index to SelectCard.
        game.myCards = Enumerable.Range(0, 4).Select(i => MakeCard(null, "MyCard" + i, -3 + 2 * i, -4, false, () => game.SelectCard(i))).ToArray();
        // AI cards are face down at y = 4 with no collider; the two big cards below are face down
        // as well.
        game.aiCards = Enumerable.Range(0, 4).Select(i => MakeCard(null, "AICard" + i, -3 + 2 * i, 4, true)).ToArray();
        game.myBottomCardsInteract = game.myCards.Select(c => c.gameObject.GetComponent<CardInteract>()).ToArray();
        game.topCardsInteract = game.aiCards.Select(c => c.gameObject.GetComponent<CardInteract>()).ToArray();
        game.myCard = MakeCard(null, "MyBigCard", -2, 0, true);
        game.aiCard = MakeCard(null, "AIBigCard", 2, 0, true);
        game.myCardInteract = game.myCard.gameObject.GetComponent<CardInteract>();
        game.aiCardInteract = game.aiCard.gameObject.GetComponent<CardInteract>();
        game.mainCardBacks = new[] { game.myCard.backImage, game.aiCard.backImage };

        game.gameUI = Make("GameUI");
        game.selectCard = MakeText(game.gameUI.transform, "Select", "SELECT A CARD");
        game.attackedText = MakeText(game.gameUI.transform, "Attacked", "");
        game.defendedText = MakeText(game.gameUI.transform, "Defended", "");
        game.attackedText.gameObject.SetActive(false);
        game.defendedText.gameObject.SetActive(false);
        game.readyButton = MakeButton(game.gameUI.transform, "Ready", 5, -4, game.ReadyUp);
        game.readyButton.SetActive(false);
        game.attackSpeed = MakeSpeedBar(game.gameUI.transform, "AttackBar", true);
        game.defendSpeed = MakeSpeedBar(game.gameUI.transform, "DefendBar", false);

        game.gameOverUI = Make("GameOver");
        game.gameOverTitle = MakeText(game.gameOverUI.transform, "Title", "");
        game.gameOverCredits = MakeText(game.gameOverUI.transform, "Credits", "");
        MakeButton(game.gameOverUI.transform, "MenuButton", 0, -2, () => helper.ChangeScene("Menu"));
        game.gameOverUI.SetActive(false);
    }

    static void BuildAudio()
    {
        var audio = Make("Audio").AddComponent<AudioController>();
        audio.audioSource = audio.gameObject.AddComponent<AudioSource>();
        // One clip per SoundNames name, named after it; Enum.GetNames lists the names in the order
        // of their values.
        audio.audioSounds = Enum.GetNames<AudioController.SoundNames>().Select(n => new AudioClip { name = n }).ToArray();
    }

    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0)
    {
        var made = new GameObject(name);
        // The parent is set before localPosition, which is always relative to it; a null parent
        // leaves the object at the scene root.
        made.transform.parent = parent;
        made.transform.localPosition = new Vector3(x, y, 0);
        return made;
    }

    static Text MakeText(Transform parent, string name, string text)
    {
        var made = Make(name, parent).AddComponent<Text>();
        made.text = text;
        return made;
    }

    static Image MakeImage(Transform parent, string name, string sprite, float x = 0, float y = 0)
    {
        var made = Make(name, parent, x, y).AddComponent<Image>();
        // A new sprite is made even for a null name, so every image made here has a sprite and
        // shows by that sprite's name.
        made.sprite = new Sprite { name = sprite };
        return made;
    }

    static GameObject MakeButton(Transform parent, string name, float x, float y, UnityAction click)
    {
        var button = Make(name, parent, x, y).AddComponent<GenericButton>();
        // The collider is what makes the button findable by click NAME and listed by Show.
        button.gameObject.AddComponent<BoxCollider>();
        button.clickedCard = new UnityEvent();
        button.clickedCard.AddListener(click);
        return button.gameObject;
    }

    static SpeedSystem MakeSpeedBar(Transform parent, string name, bool isAttack)
    {
        var bar = Make(name, parent).AddComponent<SpeedSystem>();
        bar.isAttack = isAttack;
        bar.iconStarted = MakeImage(bar.transform, "Started", "BarStarted").gameObject;
        bar.iconFinish = MakeImage(bar.transform, "Marker", "BarMarker").gameObject;
        bar.gameObject.SetActive(false);
        return bar;
    }

    // A card, as its prefab would be: a face-down card turns, a clicked one has a collider; its back faces away from its face.
    static CardObject MakeCard(Transform parent, string name, float x, float y, bool faceDown, UnityAction click = null)
    {
        var card = Make(name, parent, x, y).AddComponent<CardObject>();
        card.backImage = MakeImage(card.transform, "Back", "CardBack");
        // The Back is turned 180, so Facing shows it only while the card itself is turned away,
        // and shows the face otherwise.
        card.backImage.transform.localEulerAngles = new Vector3(0, 180, 0);
        card.faceImage = MakeImage(card.transform, "Face", null);
        card.nameText = MakeText(card.transform, "Name", "");
        card.heightText = MakeText(card.transform, "Height", "");
        card.attackText = MakeText(card.transform, "Attack", "");
        card.defendText = MakeText(card.transform, "Defend", "");
        card.healthText = MakeText(card.transform, "Health", "");
        card.colourImages = new Image[0];
        card.colourTexts = new[] { card.nameText };
        // Face-down and clickable cards get a CardInteract; a card that is neither gets none.
        if (faceDown || click != null)
        {
            var interact = card.gameObject.AddComponent<CardInteract>();
            interact.animCurve = curve;
            interact.deadAnimCurve = curve;
            interact.flipTime = faceDown ? 1 : 0;
            interact.clickedCard = new UnityEvent();
            // Face-down cards start at 180, so Show sees their Back and not their Face.
            card.transform.localEulerAngles = new Vector3(0, faceDown ? 180 : 0, 0);
        }
        if (click != null)
        {
            card.gameObject.AddComponent<BoxCollider>();
            card.gameObject.GetComponent<CardInteract>().clickedCard.AddListener(click);
        }
        return card;
    }
}
