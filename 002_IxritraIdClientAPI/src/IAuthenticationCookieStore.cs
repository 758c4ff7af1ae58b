/*
 * Contract that asynchronously fills a caller-supplied CookieContainer, given an httpOnly flag.
 */
using System.Net;
using System.Threading.Tasks;

namespace Ixritra.Id.Client.API
{
    public interface IAuthenticationCookieStore
    {
        Task GetCookiesAsync(bool httpOnly, CookieContainer cookieJar);
    }
}
