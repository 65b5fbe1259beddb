/*
 * Contract for showing a message string as either a long or a short alert.
 */
namespace PelbeLia
{
    public interface IMessage
    {
        void LongAlert(string message);
        void ShortAlert(string message);
    }
}
