namespace Assets.Utilities
{
    /// <summary>
    /// Shares a saved screenshot through the phone's share sheet (an Android send intent).
    /// </summary>
    public static class AndroidSharingUtilities
    {
        private const string ImageType = "image/png";
        private const string ChooserTitle = "Share your score";

        public static void ShareScreenshotUsingIntent(string screenshotPath, string message)
        {
            AndroidShareSheet.Send(ImageType, "file://" + screenshotPath, message, ChooserTitle);
        }
    }
}
