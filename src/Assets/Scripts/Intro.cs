/*
 * Plays a typewriter intro once per install, revealing the text the three Text fields start with.
 * Awake captures those strings. If ViewedIntro is already set, Awake hides the intro and shows the
 * menu; otherwise it sets the flag. Update reveals one character per tick, title first, then
 * story, then fight line, each with a key-press sound. It hands over to the menu after ten
 * seconds, or on a right click once a second has passed.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Intro : MonoBehaviour
{
    public Text titleText;
    public Text storyText;
    public Text fightText;

    private string titleStr;
    private string storyStr;
    private string fightStr;

    private int currentTitleID = 0;
    private int currentStoryID = 0;
    private int currentFightID = 0;

    public GameObject menuObject;
    private float storyTime = 0.0f;

    private float charTime = 0.0f;

    private void Awake()
    {
        titleStr = titleText.text;
        storyStr = storyText.text;
        fightStr = fightText.text;

        if (PlayerPrefs.GetInt("ViewedIntro") > 0)
        {
            menuObject.SetActive(true);
            this.gameObject.SetActive(false);
        }
        else 
        {
            PlayerPrefs.SetInt("ViewedIntro", 1);
            PlayerPrefs.Save();
        }
    }

    // Update is called once per frame
    void Update()
    {
        storyTime += Time.deltaTime;
        charTime += Time.deltaTime;
        // Only one character advances per tick even after a long frame, and charTime resets to
        // zero rather than carrying the excess.
        if(charTime > 0.05f)
        {
            if(currentTitleID < titleStr.Length)
            {
                currentTitleID++;
                AudioController.Instance().PlaySound(AudioController.SoundNames.KEY_PRESS);
            }
            else if(currentStoryID < storyStr.Length)
            {
                currentStoryID++;
                AudioController.Instance().PlaySound(AudioController.SoundNames.KEY_PRESS);
            }
            else if(currentFightID < fightStr.Length)
            {
                currentFightID++;
                AudioController.Instance().PlaySound(AudioController.SoundNames.KEY_PRESS);
            }

            charTime = 0.0f;
        }
        if(storyTime < 10.0f)
        {
            // Each text is rebuilt from scratch every frame out of the first currentID characters
            // of its captured string.
            string titleString = string.Empty;

            for(int i = 0; i < currentTitleID; i++)
            {
                titleString += titleStr[i];
            }

            titleText.text = titleString;

            string storytString = string.Empty;

            for(int i = 0; i < currentStoryID; i++)
            {
                storytString += storyStr[i];
            }

            storyText.text = storytString;

            string fightString = string.Empty;

            for(int i = 0; i < currentFightID; i++)
            {
                fightString += fightStr[i];
            }

            fightText.text = fightString;
        }
        else 
        {
            menuObject.SetActive(true);
            this.gameObject.SetActive(false);
        }
        if (storyTime > 1.0f && Input.GetMouseButtonDown(1))
        {
            menuObject.SetActive(true);
            this.gameObject.SetActive(false);
        }
    }
}
