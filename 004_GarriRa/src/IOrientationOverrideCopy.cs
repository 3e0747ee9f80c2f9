namespace GarriRa
{
    /// <summary>
    /// Copies portrait or landscape data from one side to the other
    /// </summary>
    public interface IOrientationOverrideCopy<TFrom, TTo>
    {
        void CopyLandscapeData(TFrom from, TTo to);
        void CopyPortraitData(TFrom from, TTo to);
    }
}
