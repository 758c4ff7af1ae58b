/*
 * Client contract whose Query call returns a bool and that exposes base and API-key token URLs.
 */
using System;
using System.Threading.Tasks;

namespace Ixritra.Id.Client.API
{
    public interface IEndpointsClient: IBaseClient, IDisposable
    {
        Task<bool> Query();
        string BaseUrl { get; }
        string GenerateApiKeyTokenUrl { get; }
    }
}
