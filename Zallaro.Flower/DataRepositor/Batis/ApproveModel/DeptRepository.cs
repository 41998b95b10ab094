/*
 * Looks up a single department by its code: the statement id comes from Mapper.GetSqlId, and the
 * code string is passed unchanged as the only parameter to QueryForObject on the shared mapper
 * instance.
 */
using System;
using IBatisNet.Common;
using IBatisNet.DataMapper;
using Zallaro.Flower.DataRepositor.ApproveModel;
using Zallaro.Flower.Model.ApproveModel;
using Zallaro.Flower.DBUtility.Database;
using Zallaro.Flower.Model;
using Zallaro.Flower.SystemFramework;


namespace Zallaro.Flower.DataRepositor.Batis.ApproveModel
{
    public class DeptRepository : IDeptRepository
    {
        #region IDeptRepository 成员

        public Dept Select(string deptCode)
        {
            String sqlId = Mapper.GetSqlId("Dept.SelectDeptByCode");
            return Mapper.Instance().QueryForObject<Dept>(sqlId, deptCode);
        }

        #endregion
    }
}
