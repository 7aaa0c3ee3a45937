namespace WelneLix
{
	// The well-known folder names that a source folder path may start with.
	static class WellKnownFolders
	{
		public const string FileToConvertPath = "Mailbox";
		public const string InboxPath = "Inbox";
		public const string DeletedItemsPath = "Deleted Items";
		public const string DraftsPath = "Drafts";
		public const string SentItemsPath = "Sent Items";
		public const string OutboxPath = "Outbox";
		public const string JournalPath = "Journal";
		public const string TaskPath = "Tasks";
		public const string CalendarPath = "Calendar";
		public const string ContactsPath = "Contacts";
	}
}
