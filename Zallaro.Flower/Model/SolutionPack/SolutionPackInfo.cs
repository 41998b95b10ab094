namespace Zallaro.Flower.Model.SolutionPack
{
    /// <summary>
    /// A solution pack (SOLUTION_PACK).
    /// </summary>
    public class SolutionPackInfo
    {
        public string SolutionPack { get; set; }

        public string PackName { get; set; }
    }
}
