// Stand-in for the ELAN local-notification plug-in: it prints what it schedules and cancels.
using System;

[Serializable]
public class ELANNotification
{
    public int ID;
    public string title = "";
    public string message = "";
    public int delay;
    public bool repeat;
    public int interval;

    public void send() { Console.WriteLine("[notification] scheduled #" + ID + ": " + message); }
    public void cancel() { Console.WriteLine("[notification] cancelled #" + ID); }
}
