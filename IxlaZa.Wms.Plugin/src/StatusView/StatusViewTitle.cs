namespace IxlaZa.Wms.Plugin.StatusView
{
    /// <summary>
    /// Which messages the lower pane's list is headed as showing.
    /// </summary>
    public enum StatusViewTitle
    {
        StatusMessages,
        EnrollmentMessages,
    }
}
