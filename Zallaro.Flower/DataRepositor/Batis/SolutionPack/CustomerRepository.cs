/*
 * Maps customer records to named SQL statements in the "SolutionPack" namespace, resolving each id
 * with Mapper.GetSqlId and running it on Mapper.Instance(). Every method opens a connection built
 * from ConnectionPool.GetOnlineConnectionString() inside a using block, so that connection is
 * disposed when the call returns or throws. Queries pass a CustomerInfo as the parameter object.
 * Writes with several objects wrap a list in a Hashtable under "CustomerInfoList".
 */
using System.Collections;
using System.Collections.Generic;

using Zallaro.Flower.DataRepositor.SolutionPack;
using Zallaro.Flower.Model.SolutionPack;

namespace Zallaro.Flower.DataRepositor.Batis.SolutionPack
{
    public class CustomerRepository : ICustomerRepository    
    {
        public IList<CustomerInfo> Select(CustomerInfo info)
        {
            string sqlmap = DBUtility.Database.Mapper.GetSqlId("SolutionPack.SelectCustomer");
            // The statement id is resolved before the connection opens. Returning from inside the
            // using block still disposes the connection, and it does so only after QueryForList
            // has built its list.
            using (DBUtility.Database.Mapper.Instance().OpenConnection(SystemFramework.ConnectionPool.GetOnlineConnectionString()))
            {
                return DBUtility.Database.Mapper.Instance().QueryForList<CustomerInfo>(sqlmap, info);
            }
        }

        public IList<CustomerInfo> SelectActive()
        {
            string sqlmap = DBUtility.Database.Mapper.GetSqlId("SolutionPack.SelectCustomerActive");
            using (DBUtility.Database.Mapper.Instance().OpenConnection(SystemFramework.ConnectionPool.GetOnlineConnectionString()))
            {
                // Passes a null parameter object, so the mapped statement takes no filter values
                // from the caller.
                return DBUtility.Database.Mapper.Instance().QueryForList<CustomerInfo>(sqlmap, null);
            }
        }

        public IList<CustomerInfo> FuzzySelect(CustomerInfo info)
        {
            string sqlmap = DBUtility.Database.Mapper.GetSqlId("SolutionPack.FuzzySelectCustomer");
            using (DBUtility.Database.Mapper.Instance().OpenConnection(SystemFramework.ConnectionPool.GetOnlineConnectionString()))
            {
                return DBUtility.Database.Mapper.Instance().QueryForList<CustomerInfo>(sqlmap, info);
            }
        }

        public void Insert(CustomerInfo info)
        {
            string sqlmap = DBUtility.Database.Mapper.GetSqlId("SolutionPack.InsertCustomer");
            using (DBUtility.Database.Mapper.Instance().OpenConnection(SystemFramework.ConnectionPool.GetOnlineConnectionString()))
            {
                DBUtility.Database.Mapper.Instance().Insert(sqlmap, info);
            }
        }
        /// <summary>
        /// Inserts the whole list as a single Hashtable entry. Unlike the authorization
        /// BatchInsert, no rows are deleted first, and the list goes to the mapper as it is,
        /// including when it is empty.
        /// </summary>
        public void BatchInsert(List<CustomerInfo> infoList)
        {
            Hashtable hashTable = new Hashtable();
            hashTable.Add("CustomerInfoList", infoList);
            string sqlmap = DBUtility.Database.Mapper.GetSqlId("SolutionPack.BatchInsertCustomer");
            using (DBUtility.Database.Mapper.Instance().OpenConnection(SystemFramework.ConnectionPool.GetOnlineConnectionString()))
            {
                DBUtility.Database.Mapper.Instance().Insert(sqlmap, hashTable);
            }
        }

        public void Delete(CustomerInfo info)
        {
            string sqlmap = DBUtility.Database.Mapper.GetSqlId("SolutionPack.DeleteCustomer");
            using (DBUtility.Database.Mapper.Instance().OpenConnection(SystemFramework.ConnectionPool.GetOnlineConnectionString()))
            {
                DBUtility.Database.Mapper.Instance().Delete(sqlmap, info);
            }
        }
        /// <summary>
        /// Sends info at index 0 and whereInfo at index 1 in one list, and the mapped statement
        /// receives them in that order.
        /// </summary>
        public void Update(CustomerInfo info, CustomerInfo whereInfo)
        {
            Hashtable ht = new Hashtable();
            List<CustomerInfo> list = new List<CustomerInfo>();
            list.Add(info);
            list.Add(whereInfo);
            ht.Add("CustomerInfoList", list);
            string sqlmap = DBUtility.Database.Mapper.GetSqlId("SolutionPack.UpdateCustomer");
            using (DBUtility.Database.Mapper.Instance().OpenConnection(SystemFramework.ConnectionPool.GetOnlineConnectionString()))
            {
                DBUtility.Database.Mapper.Instance().Update(sqlmap, ht);
            }

        }
    }
}
