using System.Collections.Generic;
using Zallaro.Flower.Model.Engine;

namespace Zallaro.Flower.DataRepositor.Engine
{
    /// <summary>
    /// Push notification settings; the Batis implementation is PushInfoRepository.
    /// </summary>
    public interface IPushInfoRepository
    {
        IList<PushInfo> Select();
    }
}
