namespace CalveNor.SyviRex {
    /// <summary>
    /// The scale an LFO on pitch snaps to.
    /// </summary>
    public enum EPitchClass {
        Chromatic,
    }
}
