/*
 * Loads push-info rows through Engine.SelectPushInfo. The only parameter is a
 * BatisQueryParam<string> carrying Mapper.CurrentDataBaseType, so the statement can see which
 * database type is current. The query runs on the mapper's default connection.
 */
using System.Collections.Generic;
using IBatisNet.Common;
using IBatisNet.DataMapper;
using Zallaro.Flower.DataRepositor.Engine;
using Zallaro.Flower.Model.Engine;
using Zallaro.Flower.DBUtility.Database;
using Zallaro.Flower.Model;
using Zallaro.Flower.SystemFramework;

namespace Zallaro.Flower.DataRepositor.Batis.Engine
{
    public class PushInfoRepository : IPushInfoRepository
    {
        #region IPushInfoRepository成员

        public IList<PushInfo> Select()
        {
            string sqlId = Mapper.GetSqlId("Engine.SelectPushInfo");
            BatisQueryParam<string> query = new BatisQueryParam<string> { CurrentDatabaseType = Mapper.CurrentDataBaseType };
            return Mapper.Instance().QueryForList<PushInfo>(sqlId, query);
        }

        #endregion
    }
}
