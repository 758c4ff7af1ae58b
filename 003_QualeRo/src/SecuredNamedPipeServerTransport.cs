/// <summary>
/// Named pipe server transport with a randomly named pipe and restricted access rules.
/// </summary>
internal sealed class SecuredNamedPipeServerTransport : global::Thrift.Transport.TNamedPipeServerTransport
{
	/// <summary>
	/// The internal pipe name for the socket communication, generated randomly
	/// once per process.
	/// </summary>
	private static string pipeName = null;
	/// <summary>
	/// Gets the internal pipe name for the socket communication.
	/// </summary>
	public static string GetPipeName()
	{
		if (string.IsNullOrEmpty(SecuredNamedPipeServerTransport.pipeName))
			SecuredNamedPipeServerTransport.pipeName = SecuredNamedPipeServerTransport.CreatePipeName();
		return SecuredNamedPipeServerTransport.pipeName;
	}
	/// <summary>
	/// Builds a random pipe name from two random file names.
	/// </summary>
	private static string CreatePipeName()
	{
		return (global::System.IO.Path.GetRandomFileName() + global::System.IO.Path.GetRandomFileName()).Replace(StringTable.aox(-194673428), global::System.String.Empty);
	}
	/// <summary>
	/// Overridden to restrict named pipe access.
	/// </summary>
	protected override void EnsurePipeInstance()
	{
		if (stream == null)
		{
			// Build the new access rules
			global::System.IO.Pipes.PipeSecurity pipeSecurity = new global::System.IO.Pipes.PipeSecurity();
			global::System.Security.Principal.SecurityIdentifier pipeGuestRule = new global::System.Security.Principal.SecurityIdentifier(global::System.Security.Principal.WellKnownSidType.AuthenticatedUserSid, null);
			// Allow the current user full control of the pipe.
			pipeSecurity.AddAccessRule(
			  new global::System.IO.Pipes.PipeAccessRule(
				global::System.Security.Principal.WindowsIdentity.GetCurrent().User,
				global::System.IO.Pipes.PipeAccessRights.FullControl,
				global::System.Security.AccessControl.AccessControlType.Allow));
			// Allow ReadWrite access to authenticated clients
			pipeSecurity.AddAccessRule(
			  new global::System.IO.Pipes.PipeAccessRule(
				pipeGuestRule,
				global::System.IO.Pipes.PipeAccessRights.ReadWrite,
				global::System.Security.AccessControl.AccessControlType.Allow));

			// Create the new pipe
			stream = new global::System.IO.Pipes.NamedPipeServerStream(GetPipeName(), global::System.IO.Pipes.PipeDirection.InOut, global::System.IO.Pipes.NamedPipeServerStream.MaxAllowedServerInstances, global::System.IO.Pipes.PipeTransmissionMode.Byte,
				global::System.IO.Pipes.PipeOptions.Asynchronous, 4 * 1024, // input buffer
				4 * 1024, // output buffer
				pipeSecurity, global::System.IO.HandleInheritability.None);
		}
	}
}
