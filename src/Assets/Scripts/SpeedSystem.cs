/*
 * Runs a timed reaction check from Unity's per-frame Update. After a random delay, both icons
 * appear and the finish icon slides down for one second. A left click ends the round early;
 * otherwise the timeout ends it. Either way, GameManager is told of an attack or defend finish,
 * and stage 2 stays idle until Reset. GetFinalPercentage then scores how soon the click came.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SpeedSystem : MonoBehaviour
{
	public GameObject iconStarted;
	public GameObject iconFinish;

    /// <summary>
    /// Stage 0 waits for the start, 1 slides the icon, 2 is finished.
    /// </summary>
    int stage = 0;
    /// <summary>
    /// Seconds spent in the current stage; set back to 0 on entering stage 1.
    /// </summary>
    float currentTime = 0;

    float startTimeRand = 0;

    public bool isAttack = true;

    public void Reset()
    {
        stage = 0;
        currentTime = 0;

        iconStarted.SetActive(false);
        iconFinish.SetActive(false);        

        var startPos = 0.44f;
        iconFinish.transform.localPosition = new Vector3(0.0169f, startPos, 0);

        // Delay before stage 1, between 1.5 and 2 seconds.
        startTimeRand = UnityEngine.Random.Range(1.5f, 2.0f);
    }

    public int GetFinalPercentage()
    {
        if(stage == 0)
        {
            return 0;
        }
        else if(stage == 1)
        {
            // A click within 0.2 s of the icons appearing scores 2, one by 0.859 s scores 1. A
            // click at 0.5 s gives 1.
            if(currentTime <= 0.2f)
            {
                return 2;
            }
            else if(currentTime <= 0.859f)
            {
                return 1;
            }
        }

        // Stage 2, which covers early clicks and timeouts, always scores 0.
        return 0;
    }

    void Update()
    {
        if(stage == 0)
        {
            currentTime += Time.deltaTime;
            if(currentTime > startTimeRand)
            {
                stage = 1;
                currentTime = 0;
                
                iconStarted.SetActive(true);
                iconFinish.SetActive(true);
            }
        }
        else if(stage == 1)
        {
            currentTime += Time.deltaTime;

            float startPos = 0.44f;
            float endPos = -0.94f;

            // At 0.5 s, y = 0.44 + 0.5 × (−1.38) = −0.25. The clamp holds y at −0.94 past one
            // second.
            var curPos = Mathf.Lerp(startPos, endPos, Mathf.Clamp(currentTime, 0, 1.0f));
            if(currentTime <= 0.0f)
            {
                iconFinish.transform.localPosition = new Vector3(0.0169f, startPos, 0);
            }
            else
            {
                iconFinish.transform.localPosition = new Vector3(0.0169f, curPos, 0);
            }

            // Reports the finish without a click and enters stage 2.
            if(currentTime >= 1.0f)
            {
                if(isAttack)
                {
                    GameManager.Instance().FinishedAttack();
                }else{
                    GameManager.Instance().FinishDefend();
                }
                stage = 2;
            }
        }

        // Runs after the stage update, so a click in the same frame as the timeout finds stage 2
        // and does nothing.
        if(Input.GetMouseButtonDown(0))
        {
            // A click before the start snaps the icon to its end position and finishes at once.
            if(stage == 0)
            {
                iconFinish.SetActive(true);

                float endPos = -0.94f;
                iconFinish.transform.localPosition = new Vector3(0.0169f, endPos, 0);
                
                if(isAttack)
                {
                    GameManager.Instance().FinishedAttack();
                }else{
                    GameManager.Instance().FinishDefend();
                }
                stage = 2;
            }else if(stage == 1)
            {
                if(isAttack)
                {
                    GameManager.Instance().FinishedAttack();
                }else{
                    GameManager.Instance().FinishDefend();
                }
                stage = 2;
            }
        }
    }
}
