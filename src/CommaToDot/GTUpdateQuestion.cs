namespace CommaToDot
{
    /// <summary>
    /// Adds no members; only its type sets it apart from a plain GTMessage.
    /// </summary>
    public class GTUpdateQuestion : GTMessage
    {
        public GTUpdateQuestion(string title, string message) : base(title, message)
        {
        }
    }
}
