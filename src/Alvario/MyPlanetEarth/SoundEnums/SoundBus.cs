namespace Alvario.MyPlanetEarth.SoundEnums
{
    /// <summary>
    /// States: Music, Ambiance, SFX, UI
    /// </summary>
    public enum SoundBus
    {
        Music,
        Ambiance,
        SFX,
        UI
    }
}
