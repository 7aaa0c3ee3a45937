namespace Resources
{
	// The program's own hidden strings. Nothing is decoded here: each lookup returns a placeholder made
	// from the id alone, the id in decimal followed by '|', so that distinct ids stay distinct.
	public static class StringLookup
	{
		public static string Get(int id)
		{
			return id + "|";
		}

		public static string GetString(int id)
		{
			return Get(id);
		}

		public static string mkString(int id)
		{
			return Get(id);
		}
	}
}
