namespace Alvario.MyPlanetEarth.SoundEnums
{
    /// <summary>
    /// states: none, cents, halfsteps
    /// </summary>
    public enum  PitchStates
    {
        None,
        Cents,
        HalfStep
    }
}
