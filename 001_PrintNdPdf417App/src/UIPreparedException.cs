namespace PrintNdPdf417App
{
	/// <summary>
	/// A failure already worded for the user: Message says what failed, Advice what to do instead,
	/// Details the messages of the inner exceptions.
	/// </summary>
	public class UIPreparedException : Exception
	{
		public UIPreparedException(string message, string advice, Exception inner) : base(message, inner)
		{
			Advice = advice;
		}
		public string Advice { get; }
		public string Details
		{
			get
			{
				var messages = new List<string>();
				for (Exception? e = InnerException; e is not null; e = e.InnerException)
					messages.Add(e.Message);
				return string.Join(" > ", messages);
			}
		}
	}
}
