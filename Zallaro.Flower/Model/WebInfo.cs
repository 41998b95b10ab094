namespace Zallaro.Flower.Model
{
    /// <summary>
    /// The web-info model that the facades name by alias; none of its members is used here.
    /// </summary>
    public class WebInfo
    {
    }
}
