/// <summary>
/// Transcript (dungeon) being played (GlobalManager.currentTranscriptState). None and Void are one value:
/// normal play, the start value.
/// </summary>
public enum TranscriptState
{
    None = 0,
    Void = None,
    NormalTranscript,
    GardTranscript,
    BigMapMonster,
}
