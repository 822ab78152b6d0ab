namespace OBMETRO.BRARIVEL.API.Data
{
    /// <summary>
    /// The payload of a conversation relayed through the online service.
    /// </summary>
    internal class OnlinePayload : DataPayload
    {
    }
}
