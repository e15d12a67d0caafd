/*
 * Carries one token string in a settable property, nothing more.
 */
namespace MIS.Infrastructure.Repositories
{
    public class TokenResponse
    {
        public string Token { get; set; }
    }
}
