using Zallaro.Flower.Model.SolutionPack;

namespace Zallaro.Flower.DataRepositor.SolutionPack
{
    /// <summary>
    /// Solution packs; the Batis implementation is SolutionPackRepository.
    /// </summary>
    public interface ISolutionPackRepository
    {
        SolutionPackInfo Select(SolutionPackInfo solutionPackInfo);
    }
}
