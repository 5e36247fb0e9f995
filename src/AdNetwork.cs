namespace Dordevel
{
    /// <summary>
    /// The ad networks the wrappers can ask for. None gets the dummy network.
    /// </summary>
    public enum AdNetwork
    {
        None,
        Admob,
        UnityAds,
        DordevelAds
    }
}
