// Stand-in for the NativeShare plug-in (the phone's share sheet). The share sheet is the host's, so
// this says what would be shared.
using System;

public static class NativeShare
{
    public static void Share(string body, string filePath, string url, string subject, string mimeType, bool chooser, string chooserText)
    {
        Console.WriteLine("Share: body \"" + body + "\", file " + filePath + ", url " + url + ", subject \"" + subject + "\", type " + mimeType
            + (chooser ? ", chooser \"" + chooserText + "\"" : ""));
    }
}
