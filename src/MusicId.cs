/// <summary>
/// NONE comes first: SoundManager starts at the default, so its first PlayMusic always changes track.
/// </summary>
public enum MusicId
{
    NONE,
    MUSIC_MENUS,
    MUSIC_LEVEL
}
