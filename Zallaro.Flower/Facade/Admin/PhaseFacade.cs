/*
 * Exposes two phase-related DataSet lookups that hand their argument straight to the static
 * DbHandler; LoadDataSource is static, so it needs no facade instance.
 */
using Zallaro.Flower.DataAccessLayer.Admin;
using System;
using System.Data;

namespace Zallaro.Flower.Facade.Admin
{
    public class PhaseFacade
    {

        public DataSet GetPhaseInfoById(String phaseId)
        {
            return DbHandler.LoadPhaseAdvance(phaseId);
        }
        public static DataSet LoadDataSource(string p_strFormKind)
        {
            return DbHandler.LoadDataSource(p_strFormKind);
        }
    }
}
