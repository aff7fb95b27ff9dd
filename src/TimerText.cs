/*
 * Shows the running time from Timer beside a best time kept in PlayerPrefs, where a longer time
 * counts as better. The Best marker is lit while the current run matches or beats it, and the best
 * is saved every frame.
 */
using UnityEngine;
using UnityEngine.UI;
public class TimerText : MonoBehaviour
{
    public Text timer;

    public Text bestText;

    public GameObject Best;

    public float Minute;

    public float Second;

    float BestMinute;

    float BestSecond;

    void Start()
    {
        // Missing keys read as 0, so a first run counts as a new best from its first frame.
        BestMinute = PlayerPrefs.GetFloat("BestMinute");
        BestSecond = PlayerPrefs.GetFloat("BestSecond");
    }
    void Update()
    {
        Minute = FindObjectOfType<Timer>().minute;
        Second = FindObjectOfType<Timer>().timer;
        timer.text = " Timer : " + Minute.ToString("F0") + " : " + Second.ToString("00 . 00") + " ";

        if (Minute > BestMinute)
        {
            BestMinute = Minute;
            BestSecond = Second;
            Best.SetActive(true);
        }
        else if(Minute == BestMinute)
        {
            // Equal minutes fall back to seconds: with a best of 2:30, a current 2:45 takes over,
            // while 2:10 hides the marker.
            if(Second >= BestSecond)
            {
                BestMinute = Minute;
                BestSecond = Second;
                Best.SetActive(true);
            }
            else
            Best.SetActive(false);
        }
        else
        {
            Best.SetActive(false);
        }

        PlayerPrefs.SetFloat("BestMinute", BestMinute);
        PlayerPrefs.SetFloat("BestSecond", BestSecond);
        bestText.text = " Best : " + BestMinute.ToString("F0") + " : " + BestSecond.ToString("00 . 00") + " ";

    }
}
