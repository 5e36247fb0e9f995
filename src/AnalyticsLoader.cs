namespace Dordevel
{
    /// <summary>
    /// Starts the analytics service with the app's token.
    /// </summary>
    public class AnalyticsLoader
    {
        public void InitAmplitude(string token)
        {
            Amplitude.Instance.init(token);
        }
    }
}
