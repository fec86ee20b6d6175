/// <summary>
/// The audio source that AudioManager.PlayAudioEffect plays a clip on.
/// </summary>
public enum AudioEffectType
{
    None,
    Common,
    Tap,
    Bg,
    Role,
    Maid,
    Pass,
    MaidSpeak
}
