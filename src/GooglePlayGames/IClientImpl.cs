/*
 * Declares a token client for email, access token, asynchronous ID token and rationale, plus a
 * progress-report delegate and a factory producing token clients and a platform configuration.
 */
using GooglePlayGames.Native.PInvoke;
using System;

namespace GooglePlayGames
{
    internal interface TokenClient
    {
        string GetEmail();
        string GetAccessToken();
        void GetIdToken(string serverClientId, Action<string> idTokenCallback);
        void SetRationale(string rationale);
    }

    internal delegate void ReportProgress(string id, double progress, Action<bool> callback);

    internal interface IClientImpl
    {
        TokenClient CreateTokenClient(bool reset);
        PlatformConfiguration CreatePlatformConfiguration();
    }
}
