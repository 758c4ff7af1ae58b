/*
 * Client contract that returns a list of strings for a session token.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Ixritra.Id.Client.API
{
    public interface ICompromisedKeyClient : IBaseClient, IDisposable
    {
        Task<List<string>> GetAsync(SessionToken sessionToken);
    }
}
