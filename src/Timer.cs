/*
 * Counts elapsed game time in seconds, rolls each full sixty into minute, and writes minutes and
 * seconds to a text label every frame.
 */
using UnityEngine;
using UnityEngine.UI;
public class Timer : MonoBehaviour
{
    public Text timer_text;
    public float timer;
    public float minute;
    string time;


    void Start()
    {
        timer = 0;
        timer_text.text = " timer : 00 : 00 : 00 ";
    }

    void Update()
    {
        timer += Time.deltaTime;
        if(timer >= 60f)
        {
            minute += 1;
            timer = 0;
        }
        time = minute.ToString("F0") + " : " + timer.ToString("00 . 00") + " ";
        timer_text.text = " Timer : " + time;
    }
}
