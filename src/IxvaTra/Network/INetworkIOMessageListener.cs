namespace IxvaTra.Network
{
    public interface INetworkIOMessageListener
    {
        void Handle(string msgType, string msgContent);
    }

    /// <summary>
    /// A listener that also implements this gets only the message types Filt names.
    /// </summary>
    public interface INetworkIOMessageFilter
    {
        string[] Filt();
    }
}
