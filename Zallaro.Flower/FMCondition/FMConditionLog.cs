/*
 * Builds one-line text descriptions of condition evaluation and passes each to BPMLogHelper.Info
 * under the PROCONDITION sub-module, with a new id from IdHelper.New() per entry. The three static
 * overloads log a sub-condition object, a phase-rule expression with its result, and a form check;
 * they share no state and need no call order.
 */
using System;

using SydaDor.GAIA;

using SydaDor.GAIA.Kernel.Entity;
using SydaDor.GAIA.Kernel.Services;
using SydaDor.GAIA.BPM.Common.Enums;
using SydaDor.GAIA.BPM.Common.Utility;

namespace Zallaro.Flower.FMCondition
{
    /// <summary>
    /// Condition 相关日志信息。
    /// </summary>
    public class FMConditionLog
    {
        public FMConditionLog()
        {
        }
        #region 添加Condition相关日志信息
        public static void WriteLog(SubCondition p_subCondition)
        {
            // A null sub-condition still produces a log entry, then returns before any property is
            // read from it.
            if (p_subCondition == null)
            {
                BPMLogHelper.Info(BPMSubModule.PROCONDITION, "Zallaro.Flower.Facade.FMCondition.FMConditionLog", IdHelper.New(), "SUBCONDITION : NULL SubCondition");
                return;
            }
            string subCode = p_subCondition.SubCode;
            string express = p_subCondition.Express;
            bool value = p_subCondition.ConditionValue;
            string result = p_subCondition.ResultExpress;
            // Fields are tab-separated; the bool prints as True or False, e.g. "{Value : True}".
            string sMessage = "SUBCONDITION : {SubCode : " + subCode + "}\t"
                + "{Express : " + express + "}\t"
                + "{Result : " + result + "}\t"
                + "{Value : " + value + "}";
            BPMLogHelper.Info(BPMSubModule.PROCONDITION, "Zallaro.Flower.Facade.FMCondition.FMConditionLog", IdHelper.New(), sMessage);
        }


        public static void WriteLog(string p_strExpress, int p_intValue, string p_strResult)
        {
            // Only this overload ends its message with a newline.
            string sMessage = "PHASE_RULE_CONDITION: {Express : " + p_strExpress + "}\t"
                + "{Result : " + p_strResult + "}\t"
                + "{Value : " + p_intValue + "}\n";
            BPMLogHelper.Info(BPMSubModule.PROCONDITION, "Zallaro.Flower.FMCondition.FMConditionLog", IdHelper.New(), sMessage);
        }

        
        public static void WriteLog(string p_strFormKind, int p_intFormNo)
        {
            // The message carries its own local timestamp, formatted by the current culture.
            string sMessage = "DateTime:" + DateTime.Now.ToString() + ", ";
            sMessage += "FormKind:" + p_strFormKind + ", ";
            sMessage += "FormNo:" + p_intFormNo + ", ";
            sMessage += "CheckPhaseRule";
            BPMLogHelper.Info(BPMSubModule.PROCONDITION, "Zallaro.Flower.FMCondition.FMConditionLog", IdHelper.New(), sMessage);
        }
        #endregion
    }
}
