/// <summary>
/// Outcome of a guard transcript (GlobalManager.currentTranscriptType); None is the start value.
/// </summary>
public enum TranscriptType
{
    None = 0,
    TranscriptWin,
    TranscriptLose,
    /// <summary>
    /// Numbered 0 to 3 in order, so inserting a member renumbers those after it.
    /// </summary>
    Sweep,
}
