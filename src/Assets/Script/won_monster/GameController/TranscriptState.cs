/// <summary>
/// Transcript (dungeon) being played (GlobalManager.currentTranscriptState). None, Void, NormalTranscript and
/// BigMapMonster are one value under the names that the callers use: normal play, the start value.
/// </summary>
public enum TranscriptState
{
    None = 0,
    Void = None,
    NormalTranscript = None,
    BigMapMonster = None,
    /// <summary>
    /// The aliases above add no values, so this follows None and is 1.
    /// </summary>
    GardTranscript,
}
