namespace QualeRo.Utils.Central
{
    /// <summary>
    /// A generic artifact blob is sent to or fetched from its own URL; a project file goes by its
    /// manifest file id.
    /// </summary>
    internal enum CentralTransferItemType
    {
        GenericArtifact,
        ProjectFile
    }
}
