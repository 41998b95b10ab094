/*
 * Manages customer storage-space rows in the online database, opening an iBATIS session on the
 * online connection string for each SolutionPack statement. Update is the one method with logic of
 * its own. Before writing, it reads the stored row for the condition and recomputes free space and
 * used percentage from the stored used size and the new total. It then sends the values and the
 * condition as a two-item list.
 */
using System;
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
    public class CustomerSpaceRepository : ICustomerSpaceRepository
    {
        #region ICustomerSpaceRepository 成员

        public IList<CustomerSpaceInfo> Select(CustomerSpaceInfo info)
        {
            string sqlId = Mapper.GetSqlId("SolutionPack.SelectCustomerSpace");

            using (Mapper.Instance().OpenConnection(SystemFramework.ConnectionPool.GetOnlineConnectionString()))
            {
                return Mapper.Instance().QueryForList<CustomerSpaceInfo>(sqlId, info);
            }
        }


        public IList<CustomerSpaceInfo> FuzzySelect(CustomerSpaceInfo info)
        {
            string sqlId = Mapper.GetSqlId("SolutionPack.FuzzySelectCustomerSpaceInfo");

            using (Mapper.Instance().OpenConnection(SystemFramework.ConnectionPool.GetOnlineConnectionString()))
            {
                return Mapper.Instance().QueryForList<CustomerSpaceInfo>(sqlId, info);
            }
        }

        public void Insert(CustomerSpaceInfo info)
        {
            string sqlId = Mapper.GetSqlId("SolutionPack.InsertCustomerSpace");

            using (Mapper.Instance().OpenConnection(SystemFramework.ConnectionPool.GetOnlineConnectionString()))
            {
                Mapper.Instance().Insert(sqlId, info);
            }
        }

        public void BatchInsert(List<CustomerSpaceInfo> infoList)
        {
            Hashtable hashTable = new Hashtable();
            hashTable.Add("CustomerSpaceInfoList", infoList);
            string sqlId = Mapper.GetSqlId("SolutionPack.BatchInsertCustomerSpace");

            using (Mapper.Instance().OpenConnection(SystemFramework.ConnectionPool.GetOnlineConnectionString()))
            {
                Mapper.Instance().Insert(sqlId, hashTable);
            }
        }

        public void Delete(CustomerSpaceInfo info)
        {
            string sqlId = Mapper.GetSqlId("SolutionPack.DeleteCustomerSpace");

            using (Mapper.Instance().OpenConnection(SystemFramework.ConnectionPool.GetOnlineConnectionString()))
            {
                Mapper.Instance().Delete(sqlId, info);
            }
        }

        public void Update(CustomerSpaceInfo info, CustomerSpaceInfo whereInfo)
        {
            //set freespacesize
            CustomerSpaceInfo customerSpaceInfo = Select(whereInfo)[0];
            // The condition was first run through Select, which opens and closes its own session.
            // Only the first matching row counts, and with no match the [0] index throws before
            // anything is written.
            decimal usedSpaceSize = customerSpaceInfo.UsedSpaceSize;
            decimal usedPercent = customerSpaceInfo.UsedPercent;
            // Free space is the new total minus the stored used size, floored at 0. A total of 100
            // with 30 used gives 70, while a total of 50 with 80 used gives 0.
            info.FreeSpaceSize = info.TotalSpaceSize > usedSpaceSize ? (info.TotalSpaceSize - usedSpaceSize) : 0;
            // Decimal.Round rounds to even. Free 70 of 100 gives 30, and free 199 of 200 gives
            // 0.5, which rounds to 0. A total of 0 throws DivideByZeroException.
            info.UsedPercent = Decimal.Round(100 - (100 * info.FreeSpaceSize / info.TotalSpaceSize));
            //end
            Hashtable hashTable = new Hashtable();
            // Both computed fields have been written into the caller's info object, which is sent
            // first, ahead of the condition.
            List<CustomerSpaceInfo> infoList = new List<CustomerSpaceInfo>();
            infoList.Add(info);
            infoList.Add(whereInfo);
            hashTable.Add("CustomerSpaceInfoList", infoList);
            string sqlId = Mapper.GetSqlId("SolutionPack.UpdateCustomerSpace");

            using (Mapper.Instance().OpenConnection(SystemFramework.ConnectionPool.GetOnlineConnectionString()))
            {
                Mapper.Instance().Update(sqlId, hashTable);
            }
        }

        #endregion
    }
}
