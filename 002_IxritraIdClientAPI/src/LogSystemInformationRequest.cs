/*
 * Carries one machine's product versions, serial numbers and system details.
 * ActivityLogClient.LogSystemInformationAsync posts it as JSON, with the property names as keys.
 * It has no logic of its own.
 */
namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// The installed products and system details of one machine, as the activity log service
    /// records them.
    /// </summary>
    public class LogSystemInformationRequest
    {
        /// <summary>
        /// Any version or serial left unset stays null and is sent as a JSON null, so the service
        /// cannot tell a missing product from an empty value.
        /// </summary>
        public string ArcVersion { get; set; }
        public string ArcDesktopVersion { get; set; }
        public string ArcEngineVersion { get; set; }
        public string ArcPluginVersion { get; set; }
        public string ArcGISProVersion { get; set; }
        public string ExtensionsForArcVersion { get; set; }
        public string ExtensionsForArcSerialNumber { get; set; }
        public string MapInfoPluginVersion { get; set; }
        public string OasisMontajVersion { get; set; }
        public string OasisMontajSerialNumber { get; set; }
        public string OasisMontajEducationalVersion { get; set; }
        public string OasisMontajEducationalSerialNumber { get; set; }
        public string TargetVersion { get; set; }
        public string TargetSerialNumber { get; set; }
        public string OasisMontajViewerVersion { get; set; }
        public string OasisMontajEntitledVersion { get; set; }
        public string TargetForArcGISProVersion { get; set; }
        public string ComputerId { get; set; }
        public string SecurityId { get; set; }
        public string Language { get; set; }
        public string OperatingSystemVersion { get; set; }
        /// <summary>
        /// Defaults to false, so a request that never sets it reports a 32-bit system.
        /// </summary>
        public bool Is64Bit { get; set; }
    }
}
