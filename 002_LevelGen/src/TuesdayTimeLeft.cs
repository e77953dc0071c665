/*
 * Shows a countdown to a moment given by a server. Start loads localized unit suffixes, requests
 * the remaining seconds from a web address and ticks updateTime every second. Each tick formats
 * the remaining time as days, hours, minutes and seconds and decrements it by one.
 */
using UnityEngine;
using System.Collections;

public class TuesdayTimeLeft : MonoBehaviour
{
    private int timeLeft;
    private exSpriteFont timeLeftTxt;
    private float timeFromStart;
    private bool error;

    private string dayLabel = "d";
    private string hourLabel = "h";
    private string minuteLabel = "m";
    private string secondLabel = "s";

    // Use this for initialization
    void Start() 
    {
        timeLeftTxt = GetComponent<exSpriteFont>();
        dayLabel = LanguageManager.Instance.getString("day_label");
        hourLabel = LanguageManager.Instance.getString("hour_label");
        minuteLabel = LanguageManager.Instance.getString("minute_label");
        secondLabel = LanguageManager.Instance.getString("second_label");
        StartCoroutine(getTimeLeft());
        // Ticks that come before the reply arrives do nothing, because timeLeft is still 0.
        InvokeRepeating("updateTime", 0.0f, 1f);
    }

    public IEnumerator getTimeLeft()
    {
        WWW www = new WWW(Constants.URL_NEXT_TUESDAY);
        yield return www;
        if (www.error != null)
        {
            error = true;
            timeLeftTxt.text = "network error";
        }
        else
        {
            int seconds;
            // A reply that is not an integer leaves timeLeft unchanged.
            if (int.TryParse(www.text, out seconds))
            {
                timeLeft = seconds;
                updateTime();
            }
        }
    }

    public int getDayLeft()
    {
        if (timeLeft == 0)
        {
            return -1;
        } 
        return System.TimeSpan.FromSeconds(timeLeft).Days;
    }

    public void updateTime()
    {
        if (timeLeft > 0)
        {
            System.TimeSpan t = System.TimeSpan.FromSeconds(timeLeft);
            // 90061 seconds shows as 1d 1h 1m 1s with the default suffixes.
            timeLeftTxt.text = t.Days.ToString() + dayLabel + " " + t.Hours.ToString() + hourLabel + " " + t.Minutes.ToString() + minuteLabel + " " + t.Seconds.ToString() + secondLabel;
            timeLeft--;
        }
    }

    public bool mustRecallTimer()
    {
        // The countdown stops at 0, so only a negative value from the server makes this true.
        return timeLeft < 0 && !error;
    }
}
