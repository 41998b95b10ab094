/*
 * Static entry points that issue sequential IDs through a Kernel and run form application actions
 * through DynamicInvoke.InvokeApplicationAction. The InvokeApplication overloads pass true as the
 * fifth argument and InvokeFormApplication passes false; otherwise they forward the same
 * arguments. The overloads differ in what they do with the list of output messages: drop it,
 * return it as is, or join it into one text.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using System.Collections;
using Zallaro.Flower.SystemFramework;
using Zallaro.Flower.DataAccessLayer.Engine;
using Zallaro.Flower.DBUtility.Database;
using Zallaro.Flower.UtilityShell;
using Zallaro.Flower.FormEngine;
using SydaDor.GAIA.BPM.Core;
using SydaDor.GAIA.BPM.Common.Enums;
using SydaDor.GAIA.BPM.Common;

namespace Zallaro.Flower.Facade
{
    /// <summary>
    /// Description:系统管理模块的功能.
    /// </summary>
    ///
    public class SystemFacade
    {

        /// <summary>
        /// 对指定ID类型得IDName在返回该ID值后自动加1并更新到数据库中.
        /// </summary>
        /// <param name="idType">要取得ID的类型.</param>
        /// <returns>ID值</returns>
        public static string GetMaxID(MaxIDType idType)
        {
            // Defaults to SQL Server; callers on another database must use the two-argument
            // overload.
            return GetMaxID(idType, DatabaseType.SQLServer);
        }
        public static string GetMaxID(MaxIDType idType, DatabaseType databaseType)
        {
            Kernel kernel = new Kernel(databaseType);
            // The enum member's name is the key sent to the kernel, with an empty second argument,
            // so renaming a MaxIDType member changes which key is read.
            return kernel.GetMaxId(idType.ToString(), "");
        }

        /// <summary>
        /// 调用指定的表单应用功能时，在通过DynamicInvoke类调用函数时传入InvokeApplicationAction中的参数如下:
        /// 参数一:故系统内的唯一动作ID,  参数二:流程的ID, 参数三:对应的表单ID,  参数四:表单的ID,  参数五:强制调用提交动作,  参数六:指定提交的动作
        /// 调用后台ExecuteApplication()函数时传入Hashtable类型与之对应为:
        /// [key:strActionPath],[key:strUserID],   [key:SpecifyNextActivityID],  [key:intFormNo],     [key:bolForceSubmit],  [key:SpecifyNextUser]
        /// </summary>
        /// <param name="p_strFormKind">表单名称．</param>
        /// <param name="p_intFormNo">表单ID.</param>
        /// <param name="p_objParameters">调用时传入的参数.</param>
        /// <param name="p_strInterfaceActionName">调用动作接口名称.</param>
        /// <param name="p_strActionDescription">描述信息，用于保存调用该方法的原因等.</param>
        /// <returns>状态信息,1："调用成功返回"，0：如果调用失败则返回最近一次的执行过程中返回的错误信息提示.</returns>
        public static int InvokeFormApplication(string p_strFormKind, int p_intFormNo, object[] p_objParameters, string p_strInterfaceActionName, string p_strActionDescription = "")
        {
            ArrayList arrOutParas;
            // The false fifth argument is the only difference from the InvokeApplication
            // overloads; the output list is discarded.
            return DynamicInvoke.InvokeApplicationAction(p_strFormKind, p_intFormNo, p_objParameters, p_strInterfaceActionName, false, out arrOutParas, p_strActionDescription);

        }
        public static int InvokeApplication(string p_strFormKind, int p_intFormNo, object[] p_objParameters, string p_strInterfaceActionName, string p_strActionDescription = "")
        {
            ArrayList arrOutParas;
            // Any messages in the output list are dropped here; use an overload with an out
            // parameter to see them.
            return DynamicInvoke.InvokeApplicationAction(p_strFormKind, p_intFormNo, p_objParameters, p_strInterfaceActionName, true, out arrOutParas, p_strActionDescription);

        }

        public static int InvokeApplication(string p_strFormKind, int p_intFormNo, object[] p_objParameters, string p_strInterfaceActionName, out string p_strInvokeResult, string p_strActionDescription = "")
        {
            ArrayList arrOutParas = new ArrayList();
            StringBuilder strMsg = new StringBuilder();
            // t is returned unchanged; the callee must assign the out argument, so the ArrayList
            // created above is replaced.
            int t = DynamicInvoke.InvokeApplicationAction(p_strFormKind, p_intFormNo, p_objParameters, p_strInterfaceActionName, true, out arrOutParas, p_strActionDescription);
            // A null or empty list leaves strMsg empty, so p_strInvokeResult comes back as an
            // empty string.
            if (arrOutParas != null && arrOutParas.Count > 0)
            {
                // A handler that returns false (for the before-approve, before-applied and
                // after-save actions) reports an object array whose first element is the text; a
                // failed handler reports the error text itself.
                foreach (var item in arrOutParas)
                {
                    // Example: items {object[]{"Bad date"}, "Timeout"} yield "Bad date" and then
                    // "Timeout".
                    object _obj = item is object[] ? ((object[])item)[0] : item;
                    // Blank or whitespace-only messages are skipped, so they add no empty lines.
                    if (!string.IsNullOrWhiteSpace(_obj.ToString()))
                    {
                        // AppendLine ends each message with a newline, so two messages give "Bad
                        // date", newline, "Timeout", newline, with a trailing line break.
                        strMsg.AppendLine(_obj.ToString());
                    }
                }

            }

            p_strInvokeResult = strMsg.ToString();
            return t;

        }

        public static int InvokeApplication(string p_strFormKind, int p_intFormNo, object[] p_objParameters, string p_strInterfaceActionName, out ArrayList arrOutParas, string p_strActionDescription = "")
        {
            // Returns the raw output list for callers that need the objects rather than joined
            // text.
            return DynamicInvoke.InvokeApplicationAction(p_strFormKind, p_intFormNo, p_objParameters, p_strInterfaceActionName, true, out arrOutParas, p_strActionDescription);

        }
    }
}
