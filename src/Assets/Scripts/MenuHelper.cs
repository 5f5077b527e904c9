/*
 * Provides UI callbacks for loading scenes, quitting and toggling menu objects; ChangeGameDeck
 * loads the Game scene only once four or more active cards are chosen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuHelper : MonoBehaviour
{
    public void ChangeScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }

    public void ExitGame()
    {
        Application.Quit();
    }

    public void ChangeGameDeck()
    {
        if(DeckSystem.Instance().activeCards.Count >= 4)
        {
            ChangeScene("Game");
        }
    }

    public void OpenMenu(GameObject newMenu)
    {
        newMenu.SetActive(true);
    }

    public void CloseMenu(GameObject oldMenu)
    {
        oldMenu.SetActive(false);
    }
}
