/*
 * Decides whether a MAPI message passes the filters chosen in the window, reconnects the Exchange
 * web-service client with a freshly refreshed token, and appends lines to a log file.
 * MatchesFilter reads the subject, the sender and the received time passed in by the caller, and
 * the recipients from the message. It turns each checked box into one criterion and passes the
 * message only when every enabled criterion matches. ConnectExchangeClient replaces the shared
 * Client and mailboxInfo fields and passes a failed sign-in or mailbox lookup to its caller.
 * Every failure in the other methods is swallowed without being reported.
 */
using System;
using System.IO;
using System.Linq;
using Aspose.Email.Mapi;

namespace WelneLix
{
    public partial class MainWindow
    {
        private void AppendLogLine(string strText) {
            try {
                StreamWriter file;
                // Plain concatenation, so strInstallationPath must already end with a directory
                // separator for the log to land inside that folder.
                string strLogPath = strInstallationPath + "pstconvert.log";
                System.IO.FileStream fileStreamLog = null;

                FileInfo fileInfoLog = new FileInfo(strLogPath);

                // Creates the file on first use and otherwise opens it in append mode, so earlier
                // lines are kept. Any I/O error is caught below and that line is lost.
                if (!fileInfoLog.Exists) {
                    fileStreamLog = fileInfoLog.Create();
                }
                else {
                    fileStreamLog = new FileStream(strLogPath, System.IO.FileMode.Append);
                }

                file = new StreamWriter(fileStreamLog);
                file.WriteLine(strText);
                // Closing the writer also closes the underlying FileStream, which releases the
                // file for the next call.
                file.Close();
            }
            catch {
            }
        }

        /// <summary>
        /// Returns true when no filter box is checked. Otherwise every checked criterion must
        /// match, so a single miss rejects the message.
        /// </summary>
        private Boolean MatchesFilter(MapiMessage message,String strSender,DateTime receivedTime) {
            String messageSubject = message.Subject;

            String messageSender = string.Empty;
            try {
                messageSender = strSender;
            }
            catch {
            }

            String messageTo = string.Empty;
            try {
                // If reading DisplayTo throws, messageTo stays empty and the recipient criterion,
                // when enabled, can never match.
                messageTo = message.DisplayTo;
            }
            catch {
            }

            DateTime messageDateTime = receivedTime;
            // When receivedTime is the default DateTime, the day part of the message's
            // DeliveryTime is used instead.
            if (receivedTime != DateTime.MinValue)
                messageDateTime = receivedTime;
            else
                messageDateTime = message.DeliveryTime.Date;

            int totalCriterias = 0;
            int matchingCriterias = 0;
            
            try {
                // subjectFilterCheckBox gates the subject test. The criterion is counted before
                // anything is checked, so an empty subject or empty filter text still counts as a
                // failed criterion.
                if(subjectFilterCheckBox.Checked) {
                    totalCriterias++;
                    // Reserved characters become underscores in the subject and in the filter
                    // text before comparing. For example, the filter "re:" against the subject
                    // "Re: hi" compares "re_" with "re_ hi" and matches.
                    if (messageSubject.Length > 0) {
                        messageSubject = messageSubject.Replace(":", "_");
                        messageSubject = messageSubject.Replace("*", "_");
                        messageSubject = messageSubject.Replace("?", "_");
                        messageSubject = messageSubject.Replace(">", "_");
                        messageSubject = messageSubject.Replace("<", "_");
                        messageSubject = messageSubject.Replace("|", "_");
                        messageSubject = messageSubject.Replace("\"", "_");
                        messageSubject = messageSubject.Replace("\\", "_");
                        messageSubject = messageSubject.Replace("/", "_");
                        messageSubject = messageSubject.Replace("\t", "_");
                        messageSubject = messageSubject.Replace("\n", "_");
                    }
                    String filterSubjectContains = subjectFilterTextBox.Text.ToString();
                    SanitizeFileName(ref filterSubjectContains);
                    if (messageSubject.Length > 0 && filterSubjectContains.Length > 0) {
                        // Case-insensitive substring test: filter "HI" matches subject "oh hi
                        // there".
                        if (messageSubject.ToLower().IndexOf(filterSubjectContains.ToLower(), 0) != -1) {
                            matchingCriterias++;
                        }
                    }
                }
            } catch {
            }

            try {
                // senderFilterCheckBox gates the sender test against senderFilterTextBox, using the same
                // character substitution and substring rule as the subject.
                if (senderFilterCheckBox.Checked) {
                    totalCriterias++;
                    if (messageSender.Length > 0) {
                        messageSender = messageSender.Replace(":", "_");
                        messageSender = messageSender.Replace("*", "_");
                        messageSender = messageSender.Replace("?", "_");
                        messageSender = messageSender.Replace(">", "_");
                        messageSender = messageSender.Replace("<", "_");
                        messageSender = messageSender.Replace("|", "_");
                        messageSender = messageSender.Replace("\"", "_");
                        messageSender = messageSender.Replace("\\", "_");
                        messageSender = messageSender.Replace("/", "_");
                        messageSender = messageSender.Replace("\t", "_");
                        messageSender = messageSender.Replace("\n", "_");
                    }

                    String filterFromContains = senderFilterTextBox.Text.ToString();
                    SanitizeFileName(ref filterFromContains);
                    if (messageSender.Length > 0 && filterFromContains.Length > 0) {
                        if (messageSender.ToLower().IndexOf(filterFromContains.ToLower(), 0) != -1) {
                            matchingCriterias++;
                        }
                    }
                }
            } catch {
            }
            
            try {
                // recipientFilterCheckBox gates the recipient test against recipientFilterTextBox, using the
                // same substitution and substring rule.
                if (recipientFilterCheckBox.Checked) {
                    totalCriterias++;
                    if (messageTo.Length > 0) {
                        messageTo = messageTo.Replace(":", "_");
                        messageTo = messageTo.Replace("*", "_");
                        messageTo = messageTo.Replace("?", "_");
                        messageTo = messageTo.Replace(">", "_");
                        messageTo = messageTo.Replace("<", "_");
                        messageTo = messageTo.Replace("|", "_");
                        messageTo = messageTo.Replace("\"", "_");
                        messageTo = messageTo.Replace("\\", "_");
                        messageTo = messageTo.Replace("/", "_");
                        messageTo = messageTo.Replace("\t", "_");
                        messageTo = messageTo.Replace("\n", "_");
                    }

                    String filterToContains = recipientFilterTextBox.Text.ToString();
                    SanitizeFileName(ref filterToContains);
                    if (messageTo.Length > 0 && filterToContains.Length > 0) {
                        if (messageTo.ToLower().IndexOf(filterToContains.ToLower(), 0) != -1) {
                            matchingCriterias++;
                        }
                    }
                }
            }
            catch {
            }

            try {
                if (dateFilterCheckBox.Checked) {
                    totalCriterias++;
                    DateTime fromDateTime = fromDatePicker.Value;
                    DateTime toDateTime= toDatePicker.Value;

                    // Times are dropped so that only calendar days are compared.
                    DateTime DtFrom = new DateTime(fromDateTime.Year, fromDateTime.Month, fromDateTime.Day);
                    DateTime DtTo = new DateTime(toDateTime.Year, toDateTime.Month, toDateTime.Day);
                    DateTime DtMsg = new DateTime(messageDateTime.Year, messageDateTime.Month, messageDateTime.Day);

                    int compareDate = DateTime.Compare(DtFrom, DtMsg);

                    // The message day must be on or after DtFrom and strictly before DtTo. With
                    // DtFrom at day 3 and DtTo at day 5, days 3 and 4 match, but day 5 does not,
                    // because Compare returns 0.
                    if (compareDate <= 0) {
                        compareDate = DateTime.Compare(DtTo, DtMsg);

                        if (compareDate > 0) {
                            matchingCriterias++;
                        }
                    }
                }
            } catch {
            }

            if (totalCriterias == 0)
                return true;

            // Example: with two criteria enabled and one matched, 1 does not equal 2, so the
            // method returns false.
            if (matchingCriterias > 0) {
                if (totalCriterias == matchingCriterias) {
                    return true;
                }
            }

            return false;
        }

        private void ConnectExchangeClient() {
            try {
                // Releases any previous client. The exception thrown when Client is null is
                // ignored.
                Client.Dispose();
            } catch {
            }

            try {
                string[] scopes = new string[] { "a" };
                var accounts = authApplication.GetAccountsAsync().Result;

                // Blocks on the async calls. It forces a token refresh for the first cached
                // account, so a stale cached token is not reused.
                var result = authApplication.AcquireTokenSilent(scopes, accounts.FirstOrDefault()).WithForceRefresh(true).ExecuteAsync().Result;
                string accessToken = result.AccessToken;
                oauthCredential = new Aspose.Email.Clients.OAuthNetworkCredential(accessToken);
                if(oauthCredential != null)
                    Client = Aspose.Email.Clients.Exchange.WebService.EWSClient.GetEWSClient(defaultTenantId, oauthCredential);
                else
                    Client = Aspose.Email.Clients.Exchange.WebService.EWSClient.GetEWSClient(defaultTenantId, credentialsTextBox.Text, passwordTextBox.Text);

                // Folder paths for this client use "/" as the separator. mailboxInfo is then
                // loaded for the address in credentialsTextBox. If any step fails, the error
                // goes to the caller, as Client and mailboxInfo may stay unset.
                Client.UseSlashAsFolderSeparator = true;
                mailboxInfo = Client.GetMailboxInfo(credentialsTextBox.Text);
            }
            catch {
                throw;
            }
        }
    }
}
