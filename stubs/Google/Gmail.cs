// Stand-in for Google.Apis.Gmail.v1 (GmailService and its Data types): no Gmail server is reached.
// Labels and messages are kept under the folder in WELNELIX_GMAIL_STORE, one folder per user id ("me" is the signed-in user):
//   <store>/<userId>/labels.txt             one label a line: id TAB name (made with the system labels on first use)
//   <store>/<userId>/messages/<id>.eml      the message as inserted (Raw, base64url-decoded)
//   <store>/<userId>/messages/<id>.labels   its label ids, one a line
// Failures throw GoogleApiException, as the client does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Google.Apis.Gmail.v1.Data;
using Google.Apis.Services;

namespace Google.Apis.Gmail.v1.Data
{
    /// <summary>
    /// The client library's Label also has Type, the two visibility settings, Color and message and
    /// thread counts; this stub keeps only Id and Name, so the labels it lists carry no Type to
    /// tell system labels from user labels.
    /// </summary>
    public class Label
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }

    public class ListLabelsResponse
    {
        public IList<Label> Labels { get; set; }
    }

    /// <summary>
    /// The client's Message also carries ThreadId, Snippet, Payload, InternalDate, HistoryId and
    /// SizeEstimate; here an insert returns only Id and LabelIds.
    /// </summary>
    public class Message
    {
        public string Id { get; set; }
        public string Raw { get; set; }
        public IList<string> LabelIds { get; set; }
    }
}

namespace Google.Apis.Gmail.v1
{
    public class GmailService : BaseClientService
    {
        private static readonly object storeLock = new object();
        private readonly string signedInUser;

        public GmailService(Initializer initializer)
        {
            signedInUser = initializer.HttpClientInitializer == null ? null : initializer.HttpClientInitializer.UserId;
            Users = new UsersResource(this);
        }

        public UsersResource Users { get; private set; }

        internal T Run<T>(string userId, Func<string, T> work)
        {
            string root = Environment.GetEnvironmentVariable("WELNELIX_GMAIL_STORE");
            if (string.IsNullOrEmpty(root))
                throw new GoogleApiException("gmail", "WELNELIX_GMAIL_STORE is not set");
            if (userId == "me")
                userId = signedInUser;
            if (string.IsNullOrEmpty(userId))
                throw new GoogleApiException("gmail", "No user id");
            string dir = Path.Combine(root, userId);
            lock (storeLock)
            {
                Directory.CreateDirectory(Path.Combine(dir, "messages"));
                if (!File.Exists(Path.Combine(dir, "labels.txt")))
                    File.WriteAllLines(Path.Combine(dir, "labels.txt"),
                        new[] { "INBOX", "SENT", "DRAFT", "SPAM", "TRASH", "UNREAD", "STARRED", "IMPORTANT" }.Select(l => l + "\t" + l));
                return work(dir);
            }
        }

        internal static List<Label> ReadLabels(string dir)
        {
            return File.ReadAllLines(Path.Combine(dir, "labels.txt")).Where(l => l.IndexOf('\t') > 0)
                .Select(l => new Label { Id = l.Substring(0, l.IndexOf('\t')), Name = l.Substring(l.IndexOf('\t') + 1) }).ToList();
        }
    }

    public class UsersResource
    {
        internal UsersResource(GmailService service)
        {
            Labels = new LabelsResource(service);
            Messages = new MessagesResource(service);
        }

        public LabelsResource Labels { get; private set; }
        public MessagesResource Messages { get; private set; }

        public class LabelsResource
        {
            private readonly GmailService service;

            internal LabelsResource(GmailService service)
            {
                this.service = service;
            }

            public ListRequest List(string userId)
            {
                return new ListRequest(service, userId);
            }

            public CreateRequest Create(Label body, string userId)
            {
                return new CreateRequest(service, body, userId);
            }

            public class ListRequest
            {
                private readonly GmailService service;
                private readonly string userId;

                internal ListRequest(GmailService service, string userId)
                {
                    this.service = service;
                    this.userId = userId;
                }

                public ListLabelsResponse Execute()
                {
                    return service.Run(userId, dir => new ListLabelsResponse { Labels = GmailService.ReadLabels(dir) });
                }
            }

            public class CreateRequest
            {
                private readonly GmailService service;
                private readonly Label body;
                private readonly string userId;

                internal CreateRequest(GmailService service, Label body, string userId)
                {
                    this.service = service;
                    this.body = body;
                    this.userId = userId;
                }

                public Label Execute()
                {
                    return service.Run(userId, dir =>
                    {
                        string name = body == null ? null : body.Name;
                        if (string.IsNullOrWhiteSpace(name) || name.IndexOfAny(new[] { '\t', '\r', '\n' }) >= 0)
                            throw new GoogleApiException("gmail", "Invalid label name");
                        List<Label> labels = GmailService.ReadLabels(dir);
                        if (labels.Any(l => string.Equals(l.Name, name, StringComparison.OrdinalIgnoreCase)))
                            throw new GoogleApiException("gmail", "Label name exists or conflicts");
                        Label created = new Label { Id = "Label_" + (labels.Count + 1), Name = name };
                        File.AppendAllText(Path.Combine(dir, "labels.txt"), created.Id + "\t" + created.Name + "\n");
                        return created;
                    });
                }
            }
        }

        public class MessagesResource
        {
            private readonly GmailService service;

            internal MessagesResource(GmailService service)
            {
                this.service = service;
            }

            public InsertRequest Insert(Message body, string userId)
            {
                return new InsertRequest(service, body, userId);
            }

            public class InsertRequest
            {
                private readonly GmailService service;
                private readonly Message body;
                private readonly string userId;

                internal InsertRequest(GmailService service, Message body, string userId)
                {
                    this.service = service;
                    this.body = body;
                    this.userId = userId;
                }

                public Message Execute()
                {
                    return service.Run(userId, dir =>
                    {
                        if (body == null || string.IsNullOrEmpty(body.Raw))
                            throw new GoogleApiException("gmail", "Message has no raw content");
                        string b64 = body.Raw.Replace('-', '+').Replace('_', '/');
                        // A Raw that is not valid base64 throws FormatException here, not the
                        // GoogleApiException the client raises when the server refuses a message.
                        byte[] raw = Convert.FromBase64String(b64.PadRight(b64.Length + (4 - b64.Length % 4) % 4, '='));
                        List<string> labelIds = body.LabelIds == null ? new List<string>() : body.LabelIds.ToList();
                        HashSet<string> known = new HashSet<string>(GmailService.ReadLabels(dir).Select(l => l.Id));
                        string bad = labelIds.FirstOrDefault(id => !known.Contains(id));
                        if (bad != null)
                            throw new GoogleApiException("gmail", "Invalid label: " + bad);
                        string msgDir = Path.Combine(dir, "messages");
                        string id = (Directory.GetFiles(msgDir, "*.eml").Length + 1).ToString("x16");
                        File.WriteAllBytes(Path.Combine(msgDir, id + ".eml"), raw);
                        File.WriteAllLines(Path.Combine(msgDir, id + ".labels"), labelIds);
                        return new Message { Id = id, LabelIds = labelIds };
                    });
                }
            }
        }
    }
}
