/*
 * Mission countdown driven by TaskController's current task. Start shows the timer and counts down
 * the task's time when isOnTimer is set, and StartTimer and StopTimer let other code start or halt
 * it later. CountDown subtracts one each second and rewrites the mm:ss text until the time reaches
 * zero, then raises TimeRunOut. The handler ends the game unless MissionCompleted has already
 * fired, in which case it hides the timer object. AddTime extends a running countdown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Timer : MonoBehaviour
{
    public event Action TimeRunOut;

    public Text timerText;
    public GameObject timerObj;
    public float residualTime;
    public bool timerActive;
    public int[] levels;
    public float[] time;
    private bool missionComplete;

    void Start()
    {
        timerText.gameObject.SetActive(false);
        timerObj.SetActive(false);
        timerActive = false;
        
        // Reads currentTask as it stands when Start runs, so the mission should already be set by
        // then.
        if (GameManager.instance.taskController.currentTask.isOnTimer)
        {
            timerText.gameObject.SetActive(true);
            timerObj.SetActive(true);
            timerActive = true;
            TimeRunOut += OnTimeRunOut;
            StartCountDown(GameManager.instance.taskController.currentTask.time);
        }

        GameManager.instance.taskController.MissionCompleted += PlayerCompletedMission;
    }

    /// <summary>
    /// Subscribes OnTimeRunOut once, however often the timer is started.
    /// </summary>
    public void StartTimer(int timeRunOut)
    {
        timerText.gameObject.SetActive(true);
        timerObj.SetActive(true);
        timerActive = true;
        TimeRunOut -= OnTimeRunOut;
        TimeRunOut += OnTimeRunOut;
        StartCountDown(timeRunOut);
    }

    /// <summary>
    /// Ends the running countdown at once, so it never fires TimeRunOut and a later start runs
    /// alone.
    /// </summary>
    public void StopTimer()
    {
        timerText.gameObject.SetActive(true);
        timerObj.SetActive(false);
        timerActive = false;
        StopAllCoroutines();
    }

    void PlayerCompletedMission()
    {
        missionComplete = true;
    }

    void OnTimeRunOut()
    {
        if (!missionComplete)
            GameManager.instance.GameOver();
        else
            gameObject.SetActive(false);
    }

    public void StartCountDown(float seconds)
    {
        residualTime = seconds;
        TimeSpan ts = TimeSpan.FromSeconds(residualTime);
        string formatTs = string.Format("{0:D2}:{1:D2}", ts.Minutes, ts.Seconds);
        timerText.text = formatTs;
        StartCoroutine(CountDown());
    }

    /// <summary>
    /// timerActive is checked only before each wait. If it is cleared during a wait, that second is
    /// still counted, and the loop stops at the next check without raising TimeRunOut unless that
    /// tick reached zero.
    /// </summary>
    IEnumerator CountDown()
    {
        while (residualTime > 0)
        {
            if (timerActive)
            {
                yield return new WaitForSeconds(1f);
                residualTime--;
                UpdateText();
            }
            else
            {
                yield break;
            }
        }

        if (residualTime <= 0)
            TimeRunOut();
    }

    void UpdateText()
    {
        // Fractional times end early: StartCountDown(2.5) shows 00:02, then 1.5 shows 00:01, then
        // 0.5 shows 00:00, then -0.5 is clamped to 0 and TimeRunOut fires after three ticks.
        if (residualTime < 0)
            residualTime = 0;

        TimeSpan ts = TimeSpan.FromSeconds(residualTime);
        string formatTs = string.Format("{0:D2}:{1:D2}", ts.Minutes, ts.Seconds);
        timerText.text = formatTs;
    }

    public void AddTime(float amountOfTime)
    {
        residualTime += amountOfTime;
    }
}
