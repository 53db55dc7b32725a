// The online area's objects on the MainMenu scene: the connect button (sign-in without the prompt).
public static class MainMenuOnline
{
    public static void Build()
    {
        Make.Add<ConnectButton>(Make.Object("ConnectButton"));
    }
}
