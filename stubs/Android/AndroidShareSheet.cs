// Stand-in for the phone's Android share sheet (the chooser a send intent opens): prints what it
// was asked to share.
using System;

public static class AndroidShareSheet
{
    public static void Send(string type, string streamUri, string text, string chooserTitle)
    {
        Console.WriteLine("[share] " + chooserTitle + ": " + type + " " + streamUri + " \"" + text + "\"");
    }
}
