/*
 * Writes to this object's Text the rounded number of days left before a fixed expiry moment,
 * measured against UTC. Once that moment has passed, a dialog opens a download link and then
 * reopens itself each time it is closed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class KillSwitch : MonoBehaviour
{
    void Start()
    {
        DateTime killDate = new DateTime(2016, 5, 15);
        DateTime now = DateTime.UtcNow;

        TimeSpan timeLeft = (killDate - now);
        GetComponent<Text>().text = Math.Round(timeLeft.TotalDays) + " Days left on pre-release demo";

        if (timeLeft.TotalSeconds < 0)
        {
            OpenError();
        }
    }

    void OpenError()
    {
        var p = Dependencies.Get<GenericDialogManager>().AddMessage("This pre-release demo has expired!\nGoto www.studio.example/ef2 to get the latest version");
        p.Done(message =>
        {
            Application.OpenURL("http://www.studio.example/ef2");
            OpenError();
        });
    }
}
