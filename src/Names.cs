namespace WelneLix
{
	// The well-known folder names that a source folder path may start with.
	static class com
	{
		public const string BzipFileToConvertPath = "Mailbox";
		public const string BzipInboxPath = "Inbox";
		public const string BzipDeletedItemsPath = "Deleted Items";
		public const string BzipDraftsPath = "Drafts";
		public const string BzipSentItemsPath = "Sent Items";
		public const string BzipOutboxPath = "Outbox";
		public const string BzipJournalPath = "Journal";
		public const string BzipTaskPath = "Tasks";
		public const string BzipCalendarPath = "Calendar";
		public const string BzipContactsPath = "Contacts";
	}
}
