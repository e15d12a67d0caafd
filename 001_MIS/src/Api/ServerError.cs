/*
 * Pairs a message with a more detailed message.
 */
namespace MIS.API
{
    class ServerError
    {
        public string Message { get; set; }
        public string MessageDetail { get; set; }
    }
}
