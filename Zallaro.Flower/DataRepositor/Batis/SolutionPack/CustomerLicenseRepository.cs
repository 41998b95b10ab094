/*
 * Reads and writes customer license rows in the online database. Every method opens an iBATIS
 * session on the online connection string, runs one SolutionPack statement inside it, and lets the
 * using block close the session when the call returns or throws. Parameters take three shapes: the
 * CustomerLicenseInfo itself, a BatisQueryParam carrying language and database type, or a
 * Hashtable whose keys the statement reads by name. The two Select overloads differ in exactly
 * this, since one sends language-aware parameters and the other wraps the condition under
 * conditionInfo.
 */
using System.Collections.Generic;
using IBatisNet.Common;
using IBatisNet.DataMapper;
using Zallaro.Flower.DataRepositor.SolutionPack;
using Zallaro.Flower.Model.SolutionPack;
using Zallaro.Flower.DBUtility.Database;
using Zallaro.Flower.Model;
using System.Collections;
using Zallaro.Flower.SystemFramework;

namespace Zallaro.Flower.DataRepositor.Batis.SolutionPack
{
    public class CustomerLicenseRepository : ICustomerLicenseRepository
    {
        #region  ICustomerLicenseRepository成员

        public IList<CustomerLicenseInfo> Select(CustomerLicenseInfo info, string languageType)
        {
            // The language, the current database type and the filter travel together in one
            // object, so the statement reads the filter through Data rather than directly.
            BatisQueryParam<Zallaro.Flower.Model.SolutionPack.CustomerLicenseInfo> param = new BatisQueryParam<Model.SolutionPack.CustomerLicenseInfo>
            {
                LanguageType = languageType,
                CurrentDatabaseType = Mapper.CurrentDataBaseType,
                Data = info
            };
            string sqlId = Mapper.GetSqlId("SolutionPack.SelectCustomerLicenseWithPackInfoById");
            // Returning from inside the using block still disposes the session after the list has
            // been read.
            using (IDalSession conn = Mapper.Instance().OpenConnection(SystemFramework.ConnectionPool.GetOnlineConnectionString()))
            {
                return Mapper.Instance().QueryForList<CustomerLicenseInfo>(sqlId, param);
            }
        }

        /// <summary>
        /// Uses the same session handling as the rest of the class; the status query and its
        /// by-date variant below differ only in statement name.
        /// </summary>
        public IList<CustomerLicenseInfo> SelectCustomerLicense_Status(CustomerLicenseInfo info)
        {
            string sqlId = Mapper.GetSqlId("SolutionPack.SelectCustomerLicense_Status");

            using (Mapper.Instance().OpenConnection(SystemFramework.ConnectionPool.GetOnlineConnectionString()))
            {
                return Mapper.Instance().QueryForList<CustomerLicenseInfo>(sqlId, info);
            }
        }

        public IList<CustomerLicenseInfo> SelectCustomerLicense_StatusByDate(CustomerLicenseInfo info)
        {
            string sqlId = Mapper.GetSqlId("SolutionPack.SelectCustomerLicense_StatusByDate");

            using (IDalSession conn = Mapper.Instance().OpenConnection(SystemFramework.ConnectionPool.GetOnlineConnectionString()))
            {
                return Mapper.Instance().QueryForList<CustomerLicenseInfo>(sqlId, info);
            }
        }

        public IList<CustomerLicenseInfo> Select(CustomerLicenseInfo info)
        {
            string sqlId = Mapper.GetSqlId("SolutionPack.SelectCustomerLicense");
            // The condition sits under the key conditionInfo, the same key UpdateISVService uses
            // for its condition.
            Hashtable param = new Hashtable();
            param.Add("conditionInfo", info);
            using (IDalSession conn = Mapper.Instance().OpenConnection(SystemFramework.ConnectionPool.GetOnlineConnectionString()))
            {
                return Mapper.Instance().QueryForList<CustomerLicenseInfo>(sqlId, param);
            }
        }

        public IList<CustomerLicenseInfo> FuzzySelect(CustomerLicenseInfo info)
        {
            string sqlId = Mapper.GetSqlId("SolutionPack.FuzzySelectCustomerLicense");

            using (Mapper.Instance().OpenConnection(SystemFramework.ConnectionPool.GetOnlineConnectionString()))
            {
                return Mapper.Instance().QueryForList<CustomerLicenseInfo>(sqlId, info);
            }
        }

        /// <summary>
        /// Insert and Delete pass the info object unchanged as the row.
        /// </summary>
        public void Insert(CustomerLicenseInfo info)
        {
            string sqlId = Mapper.GetSqlId("SolutionPack.InsertCustomerLicense");

            using (Mapper.Instance().OpenConnection(SystemFramework.ConnectionPool.GetOnlineConnectionString()))
            {
                Mapper.Instance().Insert(sqlId, info);
            }
        }

        public void BatchInsert(List<CustomerLicenseInfo> infoList)
        {
            Hashtable hashTable = new Hashtable();
            // The whole list goes to one Insert call under CustomerLicenseInfoList.
            hashTable.Add("CustomerLicenseInfoList", infoList);
            string sqlId = Mapper.GetSqlId("SolutionPack.BatchInsertCustomerLicense");

            using (Mapper.Instance().OpenConnection(SystemFramework.ConnectionPool.GetOnlineConnectionString()))
            {
                Mapper.Instance().Insert(sqlId, hashTable);
            }
        }

        public void Delete(CustomerLicenseInfo info)
        {
            string sqlId = Mapper.GetSqlId("SolutionPack.DeleteCustomerLicense");

            using (Mapper.Instance().OpenConnection(SystemFramework.ConnectionPool.GetOnlineConnectionString()))
            {
                Mapper.Instance().Delete(sqlId, info);
            }
        }

        public void Update(CustomerLicenseInfo info, CustomerLicenseInfo whereInfo)
        {
            // New values are added first and the condition second, and the statement gets them as
            // one positional list. Passing the arguments in the other order changes which rows are
            // updated.
            Hashtable hashTable = new Hashtable();
            List<CustomerLicenseInfo> infoList = new List<CustomerLicenseInfo>();
            infoList.Add(info);
            infoList.Add(whereInfo);
            hashTable.Add("CustomerLicenseInfoList", infoList);
            string sqlId = Mapper.GetSqlId("SolutionPack.UpdateCustomerLicense");

            using (Mapper.Instance().OpenConnection(SystemFramework.ConnectionPool.GetOnlineConnectionString()))
            {
                Mapper.Instance().Update(sqlId, hashTable);
            }
        }

        public void UpdateISVService(CustomerLicenseInfo info, CustomerLicenseInfo whereInfo)
        {
            // Here the values and the condition are named valueInfo and conditionInfo instead of
            // sitting at list positions as in Update.
            Hashtable hashTable = new Hashtable();
            hashTable.Add("valueInfo", info);
            hashTable.Add("conditionInfo", whereInfo);
            string sqlId = Mapper.GetSqlId("SolutionPack.UpdateCustomerLicense_ISVService");

            using (Mapper.Instance().OpenConnection(SystemFramework.ConnectionPool.GetOnlineConnectionString()))
            {
                Mapper.Instance().Update(sqlId, hashTable);
            }
        }

        #endregion
    }
}
