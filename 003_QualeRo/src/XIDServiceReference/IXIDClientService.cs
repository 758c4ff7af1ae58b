namespace QualeRo.XIDServiceReference {
    /// <summary>
    /// Service contract for XID client services.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://xid.ixritra.example/2010/12/services/client", ConfigurationName="XIDServiceReference.IXIDClientService")]
    public interface IXIDClientService {
        
        /// <summary>
        /// Check if the XID client service is online and available.
        /// </summary>
        /// <returns>
        /// Returns true if the service is online, otherwise false.
        /// </returns>
        [System.ServiceModel.OperationContractAttribute(Action="http://xid.ixritra.example/2010/12/services/client/IXIDClientService/IsAvailable", ReplyAction="http://xid.ixritra.example/2010/12/services/client/IXIDClientService/IsAvailableRespon" +
            "se")]
        [System.ServiceModel.FaultContractAttribute(typeof(QualeRo.XIDServiceReference.XIDFault), Action="http://xid.ixritra.example/2010/12/services/client/IXIDClientService/IsAvailableXIDFaultF" +
            "ault", Name="XIDFault", Namespace="http://schemas.datacontract.org/2004/07/Ixritra.Web.ExAyeDee.DataContracts.Shared")]
        bool IsAvailable();
        
        /// <summary>
        /// Check if a session is available
        /// </summary>
        /// <param name="sessionGuid">
        /// The session Guid of the session to check.
        /// </param>
        /// <returns>
        /// Returns true if the requested session is available, otherwise false.
        /// </returns>
        /// <exception cref="QualeRo.XIDServiceReference.XIDFault">
        /// XIDService fault occurred. See FaultException.Detail property for more information.
        /// </exception>
        [System.ServiceModel.OperationContractAttribute(Action="http://xid.ixritra.example/2010/12/services/client/IXIDClientService/IsSessionValid", ReplyAction="http://xid.ixritra.example/2010/12/services/client/IXIDClientService/IsSessionValidRespo" +
            "nse")]
        [System.ServiceModel.FaultContractAttribute(typeof(QualeRo.XIDServiceReference.XIDFault), Action="http://xid.ixritra.example/2010/12/services/client/IXIDClientService/IsSessionValidXIDFault" +
            "Fault", Name="XIDFault", Namespace="http://schemas.datacontract.org/2004/07/Ixritra.Web.ExAyeDee.DataContracts.Shared")]
        bool IsSessionValid(System.Guid sessionGuid);
        
        /// <summary>
        /// Sign in using an XID identifier and password.
        /// </summary>
        /// <param name="xidIdentifier">
        /// The identifier to sign in with.
        /// </param>
        /// <param name="password">
        /// The password of the identifier.
        /// </param>
        /// <param name="systemID">
        /// The ID of the system you are accessing.
        /// </param>
        /// <returns>
        /// Returns the GUID of the session if sucessfully signed in..
        /// </returns>
        /// <exception cref="QualeRo.XIDServiceReference.XIDFault">
        /// XIDService fault occurred. See FaultException.Detail property for more information.
        /// </exception>
        [System.ServiceModel.OperationContractAttribute(Action="http://xid.ixritra.example/2010/12/services/client/IXIDClientService/SignIn", ReplyAction="http://xid.ixritra.example/2010/12/services/client/IXIDClientService/SignInResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(QualeRo.XIDServiceReference.XIDFault), Action="http://xid.ixritra.example/2010/12/services/client/IXIDClientService/SignInXIDFaultFaul" +
            "t", Name="XIDFault", Namespace="http://schemas.datacontract.org/2004/07/Ixritra.Web.ExAyeDee.DataContracts.Shared")]
        System.Guid SignIn(string xidIdentifier, string password, System.Guid systemID);
        
        /// <summary>
        /// Sign out an existing session.
        /// </summary>
        /// <param name="sessionGuid">
        /// The session GUID of the session you want to sign out.
        /// </param>
        /// <exception cref="QualeRo.XIDServiceReference.XIDFault">
        /// XIDService fault occurred. See FaultException.Detail property for more information.
        /// </exception>
        [System.ServiceModel.OperationContractAttribute(Action="http://xid.ixritra.example/2010/12/services/client/IXIDClientService/SignOut", ReplyAction="http://xid.ixritra.example/2010/12/services/client/IXIDClientService/SignOutRespons" +
            "e")]
        [System.ServiceModel.FaultContractAttribute(typeof(QualeRo.XIDServiceReference.XIDFault), Action="http://xid.ixritra.example/2010/12/services/client/IXIDClientService/SignOutXIDFaultFaul" +
            "t", Name="XIDFault", Namespace="http://schemas.datacontract.org/2004/07/Ixritra.Web.ExAyeDee.DataContracts.Shared")]
        void SignOut(System.Guid sessionGuid);
        
        /// <summary>
        /// Check if an session is still signed in.
        /// </summary>
        /// <param name="sessionGuid">
        /// The session Guid to return sign in status for.
        /// </param>
        /// <returns>
        /// Returns true if the requested session has an active sign in login, otherwise false.
        /// </returns>
        /// <exception cref="QualeRo.XIDServiceReference.XIDFault">
        /// XIDService fault occurred. See FaultException.Detail property for more information.
        /// </exception>
        [System.ServiceModel.OperationContractAttribute(Action="http://xid.ixritra.example/2010/12/services/client/IXIDClientService/IsSignedIn", ReplyAction="http://xid.ixritra.example/2010/12/services/client/IXIDClientService/IsSignedInR" +
            "esponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(QualeRo.XIDServiceReference.XIDFault), Action="http://xid.ixritra.example/2010/12/services/client/IXIDClientService/IsSignedInXIDFaul" +
            "tFault", Name="XIDFault", Namespace="http://schemas.datacontract.org/2004/07/Ixritra.Web.ExAyeDee.DataContracts.Shared")]
        bool IsSignedIn(System.Guid sessionGuid);
        
        /// <summary>
        /// Get the XID identifier connected to the session.
        /// </summary>
        /// <param name="sessionGuid">
        /// The GUID of the session.
        /// </param>
        /// <returns>
        /// Returns the associated XID identifier if the session is signed in, otherwise retuns NULL.
        /// </returns>
        /// <exception cref="QualeRo.XIDServiceReference.XIDFault">
        /// XIDService fault occurred. See FaultException.Detail property for more information.
        /// </exception>
        [System.ServiceModel.OperationContractAttribute(Action="http://xid.ixritra.example/2010/12/services/client/IXIDClientService/GetIdentifier", ReplyAction="http://xid.ixritra.example/2010/12/services/client/IXIDClientService/GetIdentifi" +
            "erResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(QualeRo.XIDServiceReference.XIDFault), Action="http://xid.ixritra.example/2010/12/services/client/IXIDClientService/GetIdentifierXIDFau" +
            "ltFault", Name="XIDFault", Namespace="http://schemas.datacontract.org/2004/07/Ixritra.Web.ExAyeDee.DataContracts.Shared")]
        string GetIdentifier(System.Guid sessionGuid);
        
        /// <summary>
        /// Get the profile EMail of the signed in session user
        /// </summary>
        /// <param name="sessionGuid">
        /// The session id of the session to get the user EMail from.
        /// </param>
        /// <returns>
        /// Returns the user eMail of the channel if it is signed in otherwise NULL.
        /// </returns>
        /// <exception cref="QualeRo.XIDServiceReference.XIDFault">
        /// XIDService fault occurred. See FaultException.Detail property for more information.
        /// </exception>
        [System.ServiceModel.OperationContractAttribute(Action="http://xid.ixritra.example/2010/12/services/client/IXIDClientService/GetEmail", ReplyAction="http://xid.ixritra.example/2010/12/services/client/IXIDClientService/GetEmailRes" +
            "ponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(QualeRo.XIDServiceReference.XIDFault), Action="http://xid.ixritra.example/2010/12/services/client/IXIDClientService/GetEmailXIDFaultFault" +
            "", Name="XIDFault", Namespace="http://schemas.datacontract.org/2004/07/Ixritra.Web.ExAyeDee.DataContracts.Shared")]
        string GetEmail(System.Guid sessionGuid);
        
        /// <summary>
        /// Get a quote of a web service.
        /// </summary>
        /// <param name="sessionGuid">
        /// The GUID id of the session to get the quote for.
        /// </param>
        /// <param name="serviceName">
        /// The name of the service to get the quote for.
        /// </param>
        /// <param name="parameters">
        /// A container of the parameters that will be used to get the quote.
        /// </param>
        /// <returns>
        /// Returns a quote for the requested service web service.
        /// </returns>
        /// <exception cref="QualeRo.XIDServiceReference.XIDFault">
        /// XIDService fault occurred. See FaultException.Detail property for more information.
        /// </exception>
        [System.ServiceModel.OperationContractAttribute(Action="http://xid.ixritra.example/2010/12/services/client/IXIDClientService/GetQuote", ReplyAction="http://xid.ixritra.example/2010/12/services/client/IXIDClientService/GetQuoteRespo" +
            "nse")]
        [System.ServiceModel.FaultContractAttribute(typeof(QualeRo.XIDServiceReference.XIDFault), Action="http://xid.ixritra.example/2010/12/services/client/IXIDClientService/GetQuoteXIDFaultFault" +
            "", Name="XIDFault", Namespace="http://schemas.datacontract.org/2004/07/Ixritra.Web.ExAyeDee.DataContracts.Shared")]
        XIDQuoteList GetQuote(System.Guid sessionGuid, string serviceName, XIDReadOnlyParameterValues parameters);
        
        /// <summary>
        /// Accept the quote for use in the quote service.
        /// </summary>
        /// <param name="sessionGuid">
        /// The GUID id of the session to accept the quote for.
        /// </param>
        /// <param name="quote">
        /// The quote to accept.
        /// </param>
        /// <returns>
        /// Returns a quote ticket that can be used as the authentication ticket with the quotes service.
        /// </returns>
        /// <exception cref="QualeRo.XIDServiceReference.XIDFault">
        /// XIDService fault occurred. See FaultException.Detail property for more information.
        /// </exception>
        [System.ServiceModel.OperationContractAttribute(Action="http://xid.ixritra.example/2010/12/services/client/IXIDClientService/AcceptQuote", ReplyAction="http://xid.ixritra.example/2010/12/services/client/IXIDClientService/AcceptQuoteR" +
            "esponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(QualeRo.XIDServiceReference.XIDFault), Action="http://xid.ixritra.example/2010/12/services/client/IXIDClientService/AcceptQuoteXIDFaultFa" +
            "ult", Name="XIDFault", Namespace="http://schemas.datacontract.org/2004/07/Ixritra.Web.ExAyeDee.DataContracts.Shared")]
        XIDTicket AcceptQuote(System.Guid sessionGuid, XIDQuote quote);
        
        /// <summary>
        /// Get the values of the ticket
        /// </summary>
        /// <param name="sessionGuid">
        /// The GUID id of the session that contains the targeted ticket.
        /// </param>
        /// <param name="ticket">
        /// The ticket to fetch read only value of.
        /// </param>
        /// <returns>
        /// Returns a container of selected read only ticket information.
        /// </returns>
        /// <exception cref="QualeRo.XIDServiceReference.XIDFault">
        /// XIDService fault occurred. See FaultException.Detail property for more information.
        /// </exception>
        [System.ServiceModel.OperationContractAttribute(Action="http://xid.ixritra.example/2010/12/services/client/IXIDClientService/GetTicketValues", ReplyAction="http://xid.ixritra.example/2010/12/services/client/IXIDClientService/GetTicketVal" +
            "uesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(QualeRo.XIDServiceReference.XIDFault), Action="http://xid.ixritra.example/2010/12/services/client/IXIDClientService/GetTicketValuesXIDFau" +
            "ltFault", Name="XIDFault", Namespace="http://schemas.datacontract.org/2004/07/Ixritra.Web.ExAyeDee.DataContracts.Shared")]
        XIDReadOnlyTicketInfo GetTicketValues(System.Guid sessionGuid, XIDTicket ticket);
        
        /// <summary>
        /// Get the number of available tokens for a signed in session.
        /// </summary>
        /// <param name="sessionGuid">
        /// The GUID id of the session to get the available tokens for..
        /// </param>
        /// <returns>
        /// Returns the number of available tokens.
        /// </returns>
        /// <exception cref="QualeRo.XIDServiceReference.XIDFault">
        /// XIDService fault occurred. See FaultException.Detail property for more information.
        /// </exception>
        [System.ServiceModel.OperationContractAttribute(Action="http://xid.ixritra.example/2010/12/services/client/IXIDClientService/GetAvailableTokens", ReplyAction="http://xid.ixritra.example/2010/12/services/client/IXIDClientService/GetAvailabl" +
            "eTokensResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(QualeRo.XIDServiceReference.XIDFault), Action="http://xid.ixritra.example/2010/12/services/client/IXIDClientService/GetAvailableTokensXI" +
            "DFaultFault", Name="XIDFault", Namespace="http://schemas.datacontract.org/2004/07/Ixritra.Web.ExAyeDee.DataContracts.Shared")]
        int GetAvailableTokens(System.Guid sessionGuid);
        
        /// <summary>
        /// Adds an entry to the resource log
        /// </summary>
        /// <param name="sessionGuid">
        /// The session GUID used to access the log.
        /// </param>
        /// <param name="xidIdentifier">
        /// The identifier associated with the log.
        /// </param>
        /// <param name="tagName">
        /// The name of the tag to associate with the log.
        /// </param>
        /// <param name="values">
        /// The log values to add.
        /// </param>
        /// <exception cref="QualeRo.XIDServiceReference.XIDFault">
        /// XIDService fault occurred. See FaultException.Detail property for more information.
        /// </exception>
        [System.ServiceModel.OperationContractAttribute(Action="http://xid.ixritra.example/2010/12/services/client/IXIDClientService/AddLogEntry", ReplyAction="http://xid.ixritra.example/2010/12/services/client/IXIDClientService/AddLogEntry" +
            "Response")]
        [System.ServiceModel.FaultContractAttribute(typeof(QualeRo.XIDServiceReference.XIDFault), Action="http://xid.ixritra.example/2010/12/services/client/IXIDClientService/AddLogEntryXIDFaultF" +
            "ault", Name="XIDFault", Namespace="http://schemas.datacontract.org/2004/07/Ixritra.Web.ExAyeDee.DataContracts.Shared")]
        void AddLogEntry(System.Guid sessionGuid, string xidIdentifier, string tagName, XIDLogValues values);
        
        /// <summary>
        /// Get information about the latest version of QualeRo.
        /// </summary>
        /// <param name="sessionGuid">
        /// The session GUID to get the information for.
        /// </param>
        /// <param name="currentVersion">
        /// The current version of the QualeRo.
        /// </param>
        /// <returns>
        /// Returns a version about the QualeRo.
        /// </returns>
        /// <exception cref="QualeRo.XIDServiceReference.XIDFault">
        /// XIDService fault occurred. See FaultException.Detail property for more information.
        /// </exception>
        [System.ServiceModel.OperationContractAttribute(Action="http://xid.ixritra.example/2010/12/services/client/IXIDClientService/GetLatestQualeRoUpdateOrDefault" +
            "", ReplyAction="http://xid.ixritra.example/2010/12/services/client/IXIDClientService/GetLatestQualeRoUpdateOrD" +
            "efaultResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(QualeRo.XIDServiceReference.XIDFault), Action="http://xid.ixritra.example/2010/12/services/client/IXIDClientService/GetLatestIxritraConne" +
            "ctUpdateOrDefaultXIDFaultFault", Name="XIDFault", Namespace="http://schemas.datacontract.org/2004/07/Ixritra.Web.ExAyeDee.DataContracts.Shared")]
        QualeRo.XIDServiceReference.XIDQualeRoInfo GetLatestQualeRoUpdateOrDefault(System.Guid sessionGuid, System.Version currentVersion);
        
        /// <summary>
        /// Get a chunk of the zip file of the latest version of QualeRo.
        /// </summary>
        /// <param name="sessionGuid">
        /// The session Guid used for any subsequent authentication.
        /// </param>
        /// <param name="infoGuid">
        /// The info Guid returned from the GetLatestQualeRoUpdateOrDefault() call .
        /// </param>
        /// <param name="chunk">
        /// The chunk number to return.
        /// </param>
        /// <returns>
        /// Returns a chuck of the zip file with files you need to unzip to install the QualeRo.
        /// </returns>
        /// <exception cref="QualeRo.XIDServiceReference.XIDFault">
        /// XIDService fault occurred. See FaultException.Detail property for more information.
        /// </exception>
        [System.ServiceModel.OperationContractAttribute(Action="http://xid.ixritra.example/2010/12/services/client/IXIDClientService/GetQualeRoDownloadC" +
            "hunk", ReplyAction="http://xid.ixritra.example/2010/12/services/client/IXIDClientService/GetQualeRoDownloadC" +
            "hunkResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(QualeRo.XIDServiceReference.XIDFault), Action="http://xid.ixritra.example/2010/12/services/client/IXIDClientService/GetQualeRoDownloa" +
            "dChunkXIDFaultFault", Name="XIDFault", Namespace="http://schemas.datacontract.org/2004/07/Ixritra.Web.ExAyeDee.DataContracts.Shared")]
        byte[] GetQualeRoDownloadChunk(System.Guid sessionGuid, System.Guid infoGuid, int chunk);
    }
}
