/*
 * Countdown shown only on mission levels listed in levels, using the entry of time at the same
 * index as its length in seconds. Start hides the UI and shows it again on a match, then a
 * coroutine subtracts one each second and rewrites the mm:ss text. At zero, TimeRunOut ends the
 * game unless TaskController has already reported the mission complete, in which case the timer
 * object is hidden.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

using System.Collections.Generic;

public class StoryTimer : MonoBehaviour
{
    public event Action TimeRunOut;

    public Text timerText;
    public GameObject timerObj;
    public float residualTime;
    public bool timerActive;
    public List<int> levels;
    public List<float> time;

    private bool missionComplete;

    void Start()
    {
        timerText.gameObject.SetActive(false);
        timerObj.SetActive(false);
        timerActive = false;
        int index = -1;

        // levels and time are parallel lists. If a level appears twice, the last match picks the
        // time, but OnTimeRunOut is subscribed once per match.
        for (int i = 0; i < levels.Count; i++)
        {
            if (PlayerData.missionLevel == levels[i])
            {
                index = i;
                timerText.gameObject.SetActive(true);
                timerObj.SetActive(true);
                timerActive = true;
                TimeRunOut += OnTimeRunOut;
            }
        }
        if (index != -1)
            StartCountDown(time[index]);

        GameManager.instance.taskController.MissionCompleted += PlayerCompletedMission;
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
        // Only Minutes and Seconds are shown, so 3725 seconds reads 02:05 and the hour is dropped.
        string formatTs = string.Format("{0:D2}:{1:D2}", ts.Minutes, ts.Seconds);
        timerText.text = formatTs;
        StartCoroutine(CountDown());
    }

    IEnumerator CountDown()
    {
        while (residualTime > 0)
        {
            yield return new WaitForSeconds(1f);
            residualTime--;
            UpdateText();
        }

        TimeRunOut();
    }

    void UpdateText()
    {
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
