using UnityEngine;

/// <summary>
/// Measures game (scaled) time between Start and Stop.
/// </summary>
public class StopWatch
{
    float startTime;
    float stopTime;
    bool running;

    public void Start()
    {
        startTime = Time.time;
        running = true;
    }

    public void Stop()
    {
        stopTime = Time.time;
        running = false;
    }

    public float Seconds
    {
        get { return (running ? Time.time : stopTime) - startTime; }
    }

    /// <summary>
    /// Milliseconds of the current second, 0-999.
    /// </summary>
    public int Millis
    {
        get { return (int)((Seconds - Mathf.Floor(Seconds)) * 1000); }
    }

    public string TimeFormatted
    {
        get { return FormatTime(Seconds); }
    }

    /// <summary>
    /// "mm:ss", or "mm:ss:hh" with hundredths.
    /// </summary>
    public static string FormatTime(float seconds, bool fraction = false)
    {
        int whole = (int)seconds;
        string text = AddZero(whole / 60) + ":" + AddZero(whole % 60);
        if (fraction)
            text += ":" + AddZero((int)((seconds - whole) * 100));
        return text;
    }

    public static string AddZero(int value)
    {
        return value.ToString("00");
    }
}
