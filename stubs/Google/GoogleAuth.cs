// Stand-in for Google.Apis sign-in and service plumbing (Google.Apis.Auth, Google.Apis.Core): no Google server is reached.
// Sign-in answers for the account typed by the caller: the credential is that user id, nothing is checked.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Google
{
    public class GoogleApiException : Exception
    {
        public GoogleApiException(string serviceName, string message) : base(message)
        {
            ServiceName = serviceName;
        }

        public string ServiceName { get; private set; }
    }
}

namespace Google.Apis.Logging
{
    // src names this namespace in a using and calls nothing in it; this type only makes the namespace exist.
    internal static class NamespaceHolder
    {
    }
}

namespace Google.Apis.Util.Store
{
    public interface IDataStore
    {
    }

    public class FileDataStore : IDataStore
    {
        public FileDataStore(string folder, bool fullPath = false)
        {
            FolderPath = folder;
        }

        public string FolderPath { get; private set; }
    }
}

namespace Google.Apis.Auth.OAuth2
{
    public class ClientSecrets
    {
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }
    }

    public class UserCredential
    {
        internal UserCredential(string userId)
        {
            UserId = userId;
        }

        public string UserId { get; private set; }
    }

    public static class GoogleWebAuthorizationBroker
    {
        public static Task<UserCredential> AuthorizeAsync(ClientSecrets clientSecrets, IEnumerable<string> scopes, string user,
            CancellationToken taskCancellationToken, Google.Apis.Util.Store.IDataStore dataStore = null)
        {
            if (string.IsNullOrWhiteSpace(user))
                throw new ArgumentException("user");
            return Task.FromResult(new UserCredential(user.Trim()));
        }
    }
}

namespace Google.Apis.Services
{
    public abstract class BaseClientService
    {
        public class Initializer
        {
            public Google.Apis.Auth.OAuth2.UserCredential HttpClientInitializer { get; set; }
            public string ApplicationName { get; set; }
        }
    }
}
