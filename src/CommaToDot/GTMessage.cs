namespace CommaToDot
{
    /// <summary>
    /// Immutable title and text pair; subclasses mark what kind of message it is.
    /// </summary>
    public class GTMessage
    {
        public string Title { get; }
        public string Message { get; }

        public GTMessage(string title, string message)
        {
            Title = title;
            Message = message;
        }
    }
}
