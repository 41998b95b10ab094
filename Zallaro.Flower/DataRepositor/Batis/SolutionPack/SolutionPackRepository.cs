/*
 * Fetches one solution pack matching the given SolutionPackInfo, running
 * SolutionPack.SelectSolutionPackById through QueryForObject inside a session opened on the online
 * connection string and closed when the using block exits.
 */
using IBatisNet.Common;
using IBatisNet.DataMapper;
using Zallaro.Flower.DataRepositor.SolutionPack;
using Zallaro.Flower.Model.SolutionPack;
using Zallaro.Flower.DBUtility.Database;
using Zallaro.Flower.Model;
using Zallaro.Flower.SystemFramework;

namespace Zallaro.Flower.DataRepositor.Batis.SolutionPack
{
    public class SolutionPackRepository : ISolutionPackRepository
    {
        #region ISolutionPackRepository成员

        public SolutionPackInfo Select(SolutionPackInfo solutionPackInfo)
        {
            string sqlId = Mapper.GetSqlId("SolutionPack.SelectSolutionPackById");
            using (Mapper.Instance().OpenConnection(SystemFramework.ConnectionPool.GetOnlineConnectionString()))
            {
                return Mapper.Instance().QueryForObject<SolutionPackInfo>(sqlId, solutionPackInfo);
            }
        }

        #endregion
    }
}
