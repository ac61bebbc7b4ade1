namespace Alvario.MyPlanetEarth.SoundEnums
{
    /// <summary>
    /// Does this sound have differences in volume (ie. different intensities)
    /// 
    /// If this sound has specific clips for each level (Soft, Normal, Loud), add them in the SoundData[SoundName].
    /// If this sound does not have specific clips, but a range, add the min and max in the SoundData[SoundName].
    /// 
    /// Adds suffixes for clips (ie. UIButtonClick_Normal)
    /// 
    /// States: None, Light, Heavy
    /// </summary>
    public enum VolumeVariation
    {
        None,
        Light,
        Heavy
    }
}
