// Plays the game as a player would: the host's scenes, clicks and frames. The tests share the engine's static state,
// so none run in parallel, and each launch but a later one starts from empty PlayerPrefs.
using System;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

static class Launch
{
    public static void First()
    {
        // Empty PlayerPrefs make the next start a first launch.
        PlayerPrefs.DeleteAll();
        Again();
    }

    public static void Again()
    {
        if (DeckSystem.Instance() != null)
        {
            // Drop the previous launch's deck so the new start builds and loads its own.
            UnityEngine.Object.DestroyImmediate(DeckSystem.Instance().gameObject);
        }
        Host.Start();
        Host.Show();
    }

    public static void ToMenu()
    {
        First();
        // A right click skips the intro only once a second has passed.
        Play("wait 1.1", "rclick");
    }

    public static void ToBattle()
    {
        ToMenu();
        Play("click Deck", "wait 0.1", "click Slot0", "click Slot1", "click Slot2", "click Slot3", "click Ready");
    }

    public static string Play(params string[] commands)
    {
        Array.ForEach(commands, Host.Command);
        return Host.Show();
    }

    public static void Started(SpeedSystem bar)
    {
        // Polls for at most 1.5 s (150 steps of 0.01 s), then returns quietly.
        for (int i = 0; i < 150 && !bar.iconStarted.activeSelf; i++)
        {
            Host.Command("wait 0.01");
        }
    }

    // One round: the first living card if none is picked, READY, then a click as soon as each timing bar starts.
    public static void Round()
    {
        var game = GameManager.Instance();
        if (game.currentState == GameManager.CurrentState.SELECT_CARD)
        {
            Play("click MyCard" + Array.FindIndex(game.myBottomCardsInteract, c => !c.isDead));
        }
        Play("click Ready");
        Started(game.attackSpeed);
        // 1.6 s lets the attack resolve before the defend check.
        Play("click", "wait 1.6");
        if (game.currentState == GameManager.CurrentState.DEFEND_START)
        {
            Started(game.defendSpeed);
            Play("click", "wait 1.6");
        }
    }
}
