namespace JGeneral
{
    /// <summary>
    /// The statusCode values of the JSON answers
    /// </summary>
    public class StatusCode
    {
        /// <summary>
        /// Success
        /// </summary>
        public const string _200 = "200";

        /// <summary>
        /// Failure (the message says why)
        /// </summary>
        public const string _400 = "400";
    }
}
