namespace SafeMoveCommon
{
    /// <summary>
    /// The outcome of a zone validation: None when nothing is wrong.
    /// </summary>
    public enum ValidationStatus
    {
        None,
        Invalid
    }
}
