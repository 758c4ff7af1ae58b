namespace QualeRo.Utils.Central
{
    /// <summary>
    /// Direction of a Central transfer batch; it picks the progress bar's label and callbacks.
    /// </summary>
    internal enum CentralOperationType
    {
        Upload,
        Download
    }
}
