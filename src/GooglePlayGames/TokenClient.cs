/*
 * Declares a progress-report delegate with a completion callback, and an interface returning an
 * email, tokens and authorization codes.
 */
namespace GooglePlayGames
{
    using System;

    internal delegate void ReportProgress(string id, double progress, Action<bool> callback);

    internal interface TokenClient
    {
        String GetEmail();

        String GetAccessToken();

        String GetAuthorizationCode(string serverClientId);

        String GetIdToken(string serverClientId);
    }
}
