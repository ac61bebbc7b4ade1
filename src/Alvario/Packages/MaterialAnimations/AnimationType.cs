/*
 * Playback modes of a material animation: Loop, Ping and Once.
 */
namespace Alvario.Packages.MaterialAnimations
{
    public enum AnimationType
    {
        Loop,
        Ping,
        Once
    }
}
