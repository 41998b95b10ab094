/*
 * Reads and writes employee rows through iBATIS mapped statements under the ApproveModel names.
 * Each method resolves a statement id with Mapper.GetSqlId and runs it on Mapper.Instance(). It
 * passes either the EmployeeInfo itself or a Hashtable when a list or several loose values must
 * travel together. No state is kept between calls, and no method opens its own session, so all of
 * them run on the mapper's default connection.
 */
using System;
using System.Collections.Generic;
using IBatisNet.Common;
using IBatisNet.DataMapper;
using Zallaro.Flower.DataRepositor.ApproveModel;
using Zallaro.Flower.Model.ApproveModel;
using Zallaro.Flower.DBUtility.Database;
using System.Collections;
using Zallaro.Flower.Model;
using Zallaro.Flower.SystemFramework;


namespace Zallaro.Flower.DataRepositor.Batis.ApproveModel
{
    public class EmployeeRepository : IEmployeeRepository
    {
        #region 构造函数

        public EmployeeRepository()
        {
            Mapper mp = new Mapper();
        }

        #endregion

        #region IEmployeeRepository 成员

        public IList<EmployeeInfo> Select(EmployeeInfo info)
        {
            String sqlId = Mapper.GetSqlId("ApproveModel.SelectEmployee");
            return Mapper.Instance().QueryForList<EmployeeInfo>(sqlId, info);
        }

        /// <summary>
        /// Takes the same parameter shape as Select and differs only in the statement it runs.
        /// </summary>
        public IList<EmployeeInfo> SelectDuplicated(EmployeeInfo info)
        {
            String sqlId = Mapper.GetSqlId("ApproveModel.SelectEmployeeDuplicated");
            return Mapper.Instance().QueryForList<EmployeeInfo>(sqlId, info);
        }

        public IList<EmployeeInfo> FuzzySelect(EmployeeInfo info)
        {
            String sqlId = Mapper.GetSqlId("ApproveModel.FuzzySelectEmployee");
            return Mapper.Instance().QueryForList<EmployeeInfo>(sqlId, info);
        }

        public void Insert(EmployeeInfo info)
        {
            String sqlId = Mapper.GetSqlId("ApproveModel.InsertEmployee");
            Mapper.Instance().Insert(sqlId, info);
        }
        public void BatchInsert(List<EmployeeInfo> infoList)
        {
            // The list is stored under the key EmployeeInfoList, the name the batch statement
            // reads, and a single Insert call carries every item.
            Hashtable hashTable = new Hashtable();
            hashTable.Add("EmployeeInfoList", infoList);
            String sqlId = Mapper.GetSqlId("ApproveModel.BatchInsertEmployee");
            Mapper.Instance().Insert(sqlId, hashTable);
        }

        public void Delete(EmployeeInfo info)
        {
            String sqlId = Mapper.GetSqlId("ApproveModel.DeleteEmployee");
            Mapper.Instance().Delete(sqlId, info);
        }

        public void Update(EmployeeInfo info)
        {
            String sqlId = Mapper.GetSqlId("ApproveModel.UpdateEmployee");
            Mapper.Instance().Update(sqlId, info);
        }

        public void UpdateDeviceIDByEmpID(string p_EmpID, string p_PushDeviceType, string p_PushDeviceID)
        {
            // The three strings go in as named entries, EmpID, PushDeviceType and PushDeviceID, so
            // the statement can address each one separately.
            Hashtable hashTable = new Hashtable();
            hashTable.Add("EmpID", p_EmpID);
            hashTable.Add("PushDeviceType", p_PushDeviceType);
            hashTable.Add("PushDeviceID", p_PushDeviceID);
            String sqlId = Mapper.GetSqlId("ApproveModel.UpdateDeviceIDByEmpID");
            Mapper.Instance().Update(sqlId, hashTable);
        }

        #endregion
    }
}
