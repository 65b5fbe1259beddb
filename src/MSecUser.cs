namespace PelbeLia
{
    /// <summary>
    /// Sign-in result from the SOAP back end. A null or empty UserCode means the sign-in was refused.
    /// </summary>
    public class MSecUser
    {
        public string UserCode { get; set; }
    }
}
