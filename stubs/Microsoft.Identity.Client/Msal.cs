// Stand-in for Microsoft.Identity.Client (MSAL): no sign-in service is reached.
// Sign-in answers with the token "access-token-for:<account>" for the account given (login hint or user name);
// signed-in accounts are kept by the application object for AcquireTokenSilent and GetAccountsAsync.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Microsoft.Identity.Client
{
    public class MsalException : Exception
    {
        public MsalException(string errorCode, string message) : base(message)
        {
            ErrorCode = errorCode;
        }

        public string ErrorCode { get; private set; }
    }

    public interface IAccount
    {
        string Username { get; }
    }

    public class AuthenticationResult
    {
        internal AuthenticationResult(IAccount account)
        {
            Account = account;
            AccessToken = "access-token-for:" + account.Username;
        }

        public string AccessToken { get; private set; }
        public IAccount Account { get; private set; }
    }

    public interface IPublicClientApplication
    {
        Task<IEnumerable<IAccount>> GetAccountsAsync();
        AcquireTokenSilentParameterBuilder AcquireTokenSilent(IEnumerable<string> scopes, IAccount account);
        AcquireTokenInteractiveParameterBuilder AcquireTokenInteractive(IEnumerable<string> scopes);
        AcquireTokenByUsernamePasswordParameterBuilder AcquireTokenByUsernamePassword(IEnumerable<string> scopes, string username, string password);
    }

    public class PublicClientApplicationBuilder
    {
        private PublicClientApplicationBuilder()
        {
        }

        /// <summary>
        /// MSAL keeps the client id to name the registered application; this stub drops it.
        /// </summary>
        public static PublicClientApplicationBuilder Create(string clientId)
        {
            return new PublicClientApplicationBuilder();
        }

        /// <summary>
        /// The tenant is ignored here; in MSAL it chooses the authority that signs the user in.
        /// </summary>
        public PublicClientApplicationBuilder WithTenantId(string tenantId)
        {
            return this;
        }

        public IPublicClientApplication Build()
        {
            return new PublicClientApplication();
        }
    }

    internal class Account : IAccount
    {
        public string Username { get; set; }
    }

    internal class PublicClientApplication : IPublicClientApplication
    {
        private readonly List<IAccount> accounts = new List<IAccount>();

        internal AuthenticationResult SignIn(string username)
        {
            if (string.IsNullOrWhiteSpace(username))
                throw new MsalException("no_account", "No account was given");
            lock (accounts)
            {
                IAccount account = accounts.FirstOrDefault(a => string.Equals(a.Username, username, StringComparison.OrdinalIgnoreCase));
                if (account == null)
                {
                    account = new Account { Username = username };
                    accounts.Add(account);
                }
                return new AuthenticationResult(account);
            }
        }

        internal AuthenticationResult Silent(IAccount account)
        {
            lock (accounts)
            {
                if (account == null || !accounts.Contains(account))
                    throw new MsalException("user_null", "No account or login hint was passed to AcquireTokenSilent");
            }
            return new AuthenticationResult(account);
        }

        public Task<IEnumerable<IAccount>> GetAccountsAsync()
        {
            lock (accounts)
                return Task.FromResult<IEnumerable<IAccount>>(accounts.ToList());
        }

        public AcquireTokenSilentParameterBuilder AcquireTokenSilent(IEnumerable<string> scopes, IAccount account)
        {
            return new AcquireTokenSilentParameterBuilder(this, account);
        }

        public AcquireTokenInteractiveParameterBuilder AcquireTokenInteractive(IEnumerable<string> scopes)
        {
            return new AcquireTokenInteractiveParameterBuilder(this);
        }

        public AcquireTokenByUsernamePasswordParameterBuilder AcquireTokenByUsernamePassword(IEnumerable<string> scopes, string username, string password)
        {
            return new AcquireTokenByUsernamePasswordParameterBuilder(this, username, password);
        }
    }

    public class AcquireTokenSilentParameterBuilder
    {
        private readonly PublicClientApplication app;
        private readonly IAccount account;

        internal AcquireTokenSilentParameterBuilder(PublicClientApplication app, IAccount account)
        {
            this.app = app;
            this.account = account;
        }

        /// <summary>
        /// In MSAL a true forceRefresh skips the cached token and asks the service for a new one;
        /// here it changes nothing.
        /// </summary>
        public AcquireTokenSilentParameterBuilder WithForceRefresh(bool forceRefresh)
        {
            return this;
        }

        public Task<AuthenticationResult> ExecuteAsync()
        {
            return Task.Run(() => app.Silent(account));
        }
    }

    public class AcquireTokenInteractiveParameterBuilder
    {
        private readonly PublicClientApplication app;
        private string loginHint;

        internal AcquireTokenInteractiveParameterBuilder(PublicClientApplication app)
        {
            this.app = app;
        }

        // No sign-in window is shown: the login hint is the account that signs in.
        public AcquireTokenInteractiveParameterBuilder WithLoginHint(string loginHint)
        {
            this.loginHint = loginHint;
            return this;
        }

        public Task<AuthenticationResult> ExecuteAsync()
        {
            return Task.Run(() => app.SignIn(loginHint));
        }
    }

    public class AcquireTokenByUsernamePasswordParameterBuilder
    {
        private readonly PublicClientApplication app;
        private readonly string username;
        private readonly string password;

        internal AcquireTokenByUsernamePasswordParameterBuilder(PublicClientApplication app, string username, string password)
        {
            this.app = app;
            this.username = username;
            this.password = password;
        }

        /// <summary>
        /// MSAL sends the user name and password to the identity provider, which can refuse them;
        /// here any non-empty password signs in.
        /// </summary>
        public Task<AuthenticationResult> ExecuteAsync()
        {
            return Task.Run(() =>
            {
                if (string.IsNullOrEmpty(password))
                    throw new MsalException("invalid_grant", "No password was given");
                return app.SignIn(username);
            });
        }
    }
}
