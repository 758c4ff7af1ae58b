/*
 * Wraps a list of CentralServer entries under a lowercase servers property.
 */
using System.Collections.Generic;

namespace Ixritra.Id.Client.API.DataContracts
{
    public class CentralServersResponse
    {
        public List<CentralServer> servers { get; set; }
    }
}
