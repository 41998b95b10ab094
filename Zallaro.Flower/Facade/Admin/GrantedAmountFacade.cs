using Zallaro.Flower.DataAccessLayer.ApproveModel;
using System;

namespace Zallaro.Flower.Facade.Admin
{
    /// <summary>
    ///   授权参数
    /// </summary>
    public class GrantedAmountFacade
    {
        /// <summary>
        /// Each facade instance owns its own data access object.
        /// </summary>
        private readonly GrantAmount m_GrantAmountDal = new GrantAmount();

        /// <summary>
        ///   更新至正式表
        /// </summary>
        /// <returns> </returns>
        public bool Apply()
        {
            // Copies pending amount levels into the live table; returns the data layer's result
            // unchanged.
            return m_GrantAmountDal.UpdateGrantedAmountBatch();
        }

        /// <summary>
        ///   删除级别
        /// </summary>
        /// <param name="classId"> </param>
        /// <param name="validDate"> </param>
        /// <returns> </returns>
        public bool DeleteRow(int classId, DateTime validDate)
        {
            // A level row is identified by both class id and valid date.
            return m_GrantAmountDal.DeleteGrantAmount(classId, validDate);
        }
    }
}
