namespace Zallaro.Flower.Model.Engine
{
    /// <summary>
    /// The push notification settings of one device type (PUSH_INFO).
    /// </summary>
    public class PushInfo
    {
        public string PushDeviceType { get; set; }

        public string PushUrl { get; set; }

        public string AppKey { get; set; }
    }
}
