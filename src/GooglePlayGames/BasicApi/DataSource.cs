/*
 * Declares an invitation callback delegate and an enum choosing cache-or-network versus
 * network-only reads.
 */
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi
{
    public delegate void InvitationReceivedDelegate(GooglePlayGames.BasicApi.Multiplayer.Invitation invitation, bool shouldAutoAccept);
    public enum DataSource
    {
        ReadCacheOrNetwork = 0,
        ReadNetworkOnly
    }
}
