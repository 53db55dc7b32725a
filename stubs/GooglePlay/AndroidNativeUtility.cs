// Stand-in for the Android native plug-in's utility: the store's rating page cannot be opened
// here, so the request is printed.
using System;

public static class AndroidNativeUtility
{
    public static void OpenAppRatingPage(string url)
    {
        Console.WriteLine("[rating] open app rating page " + url);
    }
}
