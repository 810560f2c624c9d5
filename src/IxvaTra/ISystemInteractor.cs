namespace IxvaTra
{
    /// <summary>
    /// A channel to the native side: Send hands it a JSON InteractionData, Receive takes its answers.
    /// </summary>
    public interface ISystemInteractor
    {
        void Send(string contents);
        void Receive(string contents);
    }

    public interface ISystemInteractorMessageHandler
    {
        void OnInteract(InteractionData data);
    }
}
