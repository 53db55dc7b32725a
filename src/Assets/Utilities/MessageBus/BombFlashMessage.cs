namespace Assets.Utilities.MessageBus
{
    /// <summary>
    /// A message for causing a screen flash when the screen is cleared.
    /// </summary>
    public class BombFlashMessage : Message
    {
        public BombFlashMessage()
            : base(MessageType.SystemEvent)
        {
        }
    }
}
