namespace GarriRa
{
    /// <summary>
    /// The game that uses these scripts may implement this to decide the orientation;
    /// <see cref="OrientationOverrideManager"/> finds the implementation by reflection.
    /// </summary>
    public interface IOrientationOverrideProjectPlatformConfiguration
    {
        bool IsLandscape();
    }
}
