using System.Threading;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Gmail.v1;
using Google.Apis.Services;
using Google.Apis.Util.Store;

namespace Resources
{
	public static class Converter
	{
		/// <summary>
		/// Signs in to the Gmail API for the typed account, keeping its token under tokenFolder, and
		/// returns the service; userId and credential are filled with the signed-in account.
		/// </summary>
		public static GmailService CreateGmailService(string clientId, string clientSecret, string projectId, string domain,
			string account, string installationPath, string applicationName, ref string userId, ref UserCredential credential, string tokenFolder)
		{
			ClientSecrets secrets = new ClientSecrets { ClientId = clientId, ClientSecret = clientSecret };
			credential = GoogleWebAuthorizationBroker.AuthorizeAsync(secrets, new[] { "https://mail.google.com/" },
				account.Trim(), CancellationToken.None, new FileDataStore(tokenFolder, true)).Result;
			userId = credential.UserId;
			return new GmailService(new BaseClientService.Initializer { HttpClientInitializer = credential, ApplicationName = applicationName });
		}
	}
}
