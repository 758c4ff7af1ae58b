/*
 * Client contract that requests an API token for a session as a ViewResponse.
 */
using System;
using Ixritra.Id.Client.API.DataContracts;
using System.Threading.Tasks;

namespace Ixritra.Id.Client.API
{
    public interface IViewClient : IBaseClient, IDisposable
    {
        Task<ViewResponse> GenerateAPITokenAsync(SessionToken sessionId);

    }
}
