/*
 * Maps PM role–employee assignments to the database through iBATIS statements under the
 * ApproveModel names. Single-row operations pass the PMRoleEmployeeInfo unchanged. The batch
 * insert and the update wrap their data in a Hashtable under the key PMRoleEmployeeInfoList. The
 * class holds no state and opens no session of its own, so every call runs on the mapper's default
 * connection.
 */
using System;
using System.Collections.Generic;
using IBatisNet.Common;
using IBatisNet.DataMapper;
using Zallaro.Flower.DataRepositor.ApproveModel;
using Zallaro.Flower.Model.ApproveModel;
using Zallaro.Flower.DBUtility.Database;
using Zallaro.Flower.Model;
using System.Collections;
using Zallaro.Flower.SystemFramework;

namespace Zallaro.Flower.DataRepositor.Batis.ApproveModel
{
    public class PMRoleEmployeeRepository : IPMRoleEmployeeRepository
    {
        #region IPMRoleEmployeeRepository 成员

        public IList<PMRoleEmployeeInfo> Select(PMRoleEmployeeInfo info)
        {
            String sqlId = Mapper.GetSqlId("ApproveModel.SelectPMRoleEmployee");
            return Mapper.Instance().QueryForList<PMRoleEmployeeInfo>(sqlId, info);
        }

        public IList<PMRoleEmployeeInfo> FuzzySelect(PMRoleEmployeeInfo info)
        {
            String sqlId = Mapper.GetSqlId("ApproveModel.FuzzySelectPMRoleEmployeeInfo");
            return Mapper.Instance().QueryForList<PMRoleEmployeeInfo>(sqlId, info);
        }

        public void Insert(PMRoleEmployeeInfo info)
        {
            String sqlId = Mapper.GetSqlId("ApproveModel.InsertPMRoleEmployee");
            Mapper.Instance().Insert(sqlId, info);
        }
        public void BatchInsert(List<PMRoleEmployeeInfo> infoList)
        {
            // The whole list is sent in one Insert call and is found by the statement under
            // PMRoleEmployeeInfoList.
            Hashtable hashTable = new Hashtable();
            hashTable.Add("PMRoleEmployeeInfoList", infoList);
            String sqlId = Mapper.GetSqlId("ApproveModel.BatchInsertPMRoleEmployee");
            Mapper.Instance().Insert(sqlId, hashTable);
        }

        public void Delete(PMRoleEmployeeInfo info)
        {
            String sqlId = Mapper.GetSqlId("ApproveModel.DeletePMRoleEmployee");
            Mapper.Instance().Delete(sqlId, info);
        }

        public void Update(PMRoleEmployeeInfo info, PMRoleEmployeeInfo whereInfo)
        {
            // info is added first and whereInfo second, so inside the statement the new values sit
            // at position 0 and the row condition at position 1. Swapping the arguments swaps
            // their roles.
            Hashtable hashTable = new Hashtable();
            List<PMRoleEmployeeInfo> infoList = new List<PMRoleEmployeeInfo>();
            infoList.Add(info);
            infoList.Add(whereInfo);
            hashTable.Add("PMRoleEmployeeInfoList", infoList);
            String sqlId = Mapper.GetSqlId("ApproveModel.UpdatePMRoleEmployee");
            Mapper.Instance().Update(sqlId, hashTable);
        }

        #endregion

    }
}
