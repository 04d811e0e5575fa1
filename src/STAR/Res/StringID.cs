namespace STAR.Res
{
    /// <summary>
    /// String IDs named in code, looked up with DataCenter.FindString.
    /// </summary>
    public static class StringID
    {
        /// <summary>
        /// Asks whether to go on with what was chosen.
        /// </summary>
        public const uint Ask = 19;
    }
}
