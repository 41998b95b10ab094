/*
 * Runs configured form-action handlers by reflection. InvokeApplicationAction reads the handler
 * rows for the requested action, then the rows for the generic "ALL" action, and narrows both sets
 * by description with GetFilteredRows. Each handler goes either to InvokeActionByClass (for an
 * "assembly, class" value) or to InvokeActionByDLL (for an assembly name, where every type is
 * scanned). Both loaders look for the assembly in the application's bin folder first, then the
 * application base, and pass candidate types to ExecuteMethodInClass, which creates the object and
 * invokes the public method named after the action. Messages collect in the shared arrOutParas
 * list, and each failure is also written to the BPM log.
 */
using System;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Collections;
using SydaDor.GAIA.BPM.Common.Utility;
using Zallaro.Flower.DataAccessLayer.Engine;
using SydaDor.GAIA.BPM.Common;
using SydaDor.GAIA.BPM.Common.Enums;

namespace Zallaro.Flower.FormEngine
{
    /// <summary>
    /// 读取配置文件并通过反射调用方法
    /// </summary>
    public static class DynamicInvoke
    {
        /// <summary>
        /// 根据接口动作名称加载配置文件并执行配置方法
        /// </summary>
        /// <param name="objParameters">方法参数</param>
        /// <param name="interfaceActionName">方法名称</param>
        /// <param name="isIncludeSystemAction">是否包括系统方法</param>
        /// <returns>-1 未找到动态接口, 0 未通过或抛出异常， 1 通过</returns>
        public static int InvokeApplicationAction(string formKind, int formNo, object[] objParameters,
            string interfaceActionName, 
            bool isIncludeSystemAction, out ArrayList arrOutParas,
            string actionDescription ="")
        {
            // bFind and bFindAll record whether the specific action and the "ALL" action had any
            // rows; the method returns -1 only when both are false.
            bool bFind = false;
            bool bFindAll = false;
            // Starts true and is only ever set to false, so one failing handler makes the overall
            // result 0 while the handlers after it still run.
            bool bRetValue = true;

            // Created before the try so the catch block can append to it; callers get a non-null
            // list even on -1.
            arrOutParas = new ArrayList();

            try
            {
                //获取SystemAction配置信息
                string strDllName = "";
                string strClassInfo = "";
                Form objFormEngine = new Form();
                DataSet dsConfigValue = objFormEngine.GetFormActionConfig(formKind, interfaceActionName, isIncludeSystemAction);
                // An empty description keeps every row; otherwise only rows whose DESCRIPTION
                // column matches are run.
                DataRow[] arrRow = GetFilteredRows(dsConfigValue, actionDescription);

                bFind = arrRow.Length > 0 ? true : false;
                if (bFind)
                {
                    // Every matching row runs, in the order the table returns them, and all of
                    // them write into the same arrOutParas.
                    foreach (DataRow dr in arrRow)
                    {
                        strDllName = dr["ACTION_HANDLER"].ToString().Trim();
                        // A comma marks an "assembly, class" pair that names the exact type.
                        // Without a comma, the value is taken as an assembly name whose types are
                        // all scanned; an empty value also goes this way, and the assembly name is
                        // then derived from the form kind.
                        if (strDllName.IndexOf(",") > -1)
                        {
                            strClassInfo = strDllName;
                            // strClassInfo contains a comma at this point, so it is never empty
                            // and this check always passes.
                            if (!string.IsNullOrEmpty(strClassInfo))
                            {
                                if (InvokeActionByClass(formKind, formNo, interfaceActionName, strClassInfo, objParameters, ref arrOutParas) < 1)
                                {
                                    bRetValue = false;
                                }
                            }
                        }
                        else
                        {
                            if (InvokeActionByDLL(formKind, formNo, interfaceActionName, strDllName, objParameters, ref arrOutParas) < 1)
                            {
                                bRetValue = false;
                            }
                        }
                    }

                }

                //取出通用配置方法
                DataSet dsConfigValueAll = objFormEngine.GetFormActionConfig(formKind, "ALL", isIncludeSystemAction);
                // The "ALL" rows are filtered with the same description, and the method invoked is
                // still interfaceActionName, not "ALL".
                arrRow = GetFilteredRows(dsConfigValueAll, actionDescription);
                bFindAll = arrRow.Length > 0 ? true : false;
                if (bFindAll)
                {
                    // Only the first "ALL" row is used, and it always goes through the assembly
                    // scan, never the class lookup.
                    strDllName = arrRow[0]["ACTION_HANDLER"].ToString().Trim();
                    if (InvokeActionByDLL(formKind, formNo, interfaceActionName, strDllName, objParameters, ref arrOutParas) < 1)
                    {
                        bRetValue = false;
                    }
                }

                //查询自定义方法和总方法都没找到
                if (!bFind && !bFindAll)
                    return -1;

                // Example: two specific handlers returning 1 and 0, plus an "ALL" handler
                // returning 1, give 0.
                return bRetValue ? 1 : 0;
            }
            catch (System.Exception e)
            {

                // An exception that reaches this block stops any remaining handlers. The caller
                // receives the raw message, and the log receives a version tagged with form kind,
                // number and action.
                string strErrorMsg = e.Message;
                arrOutParas.Add(strErrorMsg);
                string strDescription = "<Form_Kind>" + formKind;
                strDescription += "\n<Form_No>" + formNo.ToString();
                strDescription += "\n<Action>" + interfaceActionName;
                strErrorMsg = "Invoke application action failed. ErrorMessage:" + strErrorMsg;
                strErrorMsg = strDescription + "\n" + strErrorMsg;
                BPMLogHelper.Error(BPMSubModule.FormEngine, "Zallaro.Flower.FormEngine.DynamicInvoke", SydaDor.GAIA.IdHelper.New(), strErrorMsg);

                return 0;
            }
        }

        /// <summary>
        /// Returns 1 once a type in the assembly ran the action, -1 if a qualifying class lacked
        /// the method or could not be created, and 0 if no type qualified or loading failed. The
        /// caller treats anything below 1 as failure.
        /// </summary>
        private static int InvokeActionByDLL(string formKind, int formNo, string actionName, string dllName, object[] objParameters, ref ArrayList arrOutParas)
        {
            try
            {
                // With no handler name, the assembly name comes from the form kind: "Hr.Leave"
                // becomes "HRLEAVE.DLL".
                if (dllName == null || dllName == "")
                {
                    dllName = formKind.Replace(".", "").ToUpper() + ".DLL";
                }
                else
                {
                    // Names are upper-cased and get ".DLL" only when that text is absent:
                    // "Leave.Handlers" becomes "LEAVE.HANDLERS.DLL", while "leave.dll" becomes
                    // "LEAVE.DLL".
                    dllName = dllName.ToUpper();
                    if (dllName.IndexOf(".DLL") < 0)
                    {
                        dllName += ".DLL";
                    }
                }

                var appBase = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
                var bin = System.IO.Path.Combine(appBase, "bin");
                var dllFullPath = System.IO.Path.Combine(bin, dllName);
                // The bin folder is used when the file exists there; otherwise the application
                // base path is used without a check, so a missing file shows up as an exception
                // from LoadFrom and ends in the generic catch with 0.
                if (!System.IO.File.Exists(dllFullPath))
                {
                    dllFullPath = System.IO.Path.Combine(appBase, dllName);
                }
                Assembly formDLL = System.Reflection.Assembly.LoadFrom(dllFullPath);
                if (formDLL == null)
                {
                    string strDescription = "<Form_Kind>" + formKind;
                    strDescription += "\n<Form_No>" + formNo.ToString();
                    strDescription += "\n<Action>" + actionName;
                    strDescription += "\n<DllPath>" + dllFullPath;

                    string strMsg = "Load form dll failed or the dll is not found!";
                    strMsg = strDescription + "\n" + strMsg;

                    BPMLogHelper.Error(BPMSubModule.FormEngine, "Zallaro.Flower.FormEngine.DynamicInvoke", SydaDor.GAIA.IdHelper.New(), strMsg);
                    arrOutParas.Add(strMsg);
                    return 0;
                }
                else
                {
                    int nRetValue = 0;
                    // Types are tried in the order GetTypes returns them. A result of 1 or -1
                    // stops the scan, while 0 (type does not qualify) moves on, so the first
                    // qualifying class decides the result even if it lacks the method.
                    foreach (Type t in formDLL.GetTypes())
                    {
                        nRetValue = ExecuteMethodInClass(t, actionName, formKind, formNo, dllFullPath, objParameters, ref arrOutParas);
                        if (nRetValue == 1 || nRetValue == -1)
                        {
                            break;
                        }
                    }

                    // Reached for both 0 and -1, so a missing method gets this message in addition
                    // to the one ExecuteMethodInClass already added.
                    if (nRetValue != 1)
                    {
                        string strDescription = string.Format("(Form_Kind:{0} | Form_No:{1} | Action_Name:{2} | DllPath:{3})",
                            new object[] { formKind, formNo.ToString(), actionName, dllFullPath });

                        string strMsg = "Can't find the class implemented action interface in assembly.";
                        strMsg = strDescription + "\n" + strMsg;


                        BPMLogHelper.Error(BPMSubModule.FormEngine, "Zallaro.Flower.FormEngine.DynamicInvoke", SydaDor.GAIA.IdHelper.New(), strMsg);
                        arrOutParas.Add(strMsg);
                    }

                    return nRetValue;
                }
            }
            catch (ReflectionTypeLoadException ex)
            {
                // GetTypes throws this when some types cannot be loaded. Each loader message, plus
                // the fusion log of any FileNotFoundException, goes into the log text, while the
                // caller receives only the short message.
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                foreach (Exception exSub in ex.LoaderExceptions)
                {
                    sb.AppendLine(exSub.Message);
                    var fileNotFoundExecption = exSub as System.IO.FileNotFoundException;
                    if (fileNotFoundExecption != null && !string.IsNullOrEmpty(fileNotFoundExecption.FusionLog))
                    {
                        sb.AppendLine("Fusion Log:");
                        sb.AppendLine(fileNotFoundExecption.FusionLog);
                    }

                    sb.AppendLine();
                }

                string strErrorMsg = sb.ToString();
                // The caller gets the inner exception's message when there is one, otherwise the
                // outer message.
                string strErrorMessages = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                arrOutParas.Add(strErrorMessages);

                string strDescription = "<Form_Kind>" + formKind;
                strDescription += "\n<Form_No>" + formNo.ToString();
                strDescription += "\n<Action>" + actionName;
                strErrorMsg = "Invoke application action failed. ErrorMessage:" + strErrorMsg;
                strErrorMsg = strDescription + "\n" + strErrorMsg;
                BPMLogHelper.Error(BPMSubModule.FormEngine, "Zallaro.Flower.FormEngine.DynamicInvoke", SydaDor.GAIA.IdHelper.New(), strErrorMsg);

                return 0;
            }
            catch (System.Exception e)
            {
                // Reflection wraps an exception thrown inside the invoked action, so the inner
                // message is the action's own text. The caller gets that short text, while the log
                // gets e.ToString() with the full stack.
                string strErrorMsg = e.InnerException == null ? e.Message : e.InnerException.Message;
                arrOutParas.Add(strErrorMsg);

                string strDescription = "<Form_Kind>" + formKind;
                strDescription += "\n<Form_No>" + formNo.ToString();
                strDescription += "\n<Action>" + actionName;
                strErrorMsg = "Invoke application action failed. ErrorMessage:" + e.ToString();
                strErrorMsg = strDescription + "\n" + strErrorMsg;
                BPMLogHelper.Error(BPMSubModule.FormEngine, "Zallaro.Flower.FormEngine.DynamicInvoke", SydaDor.GAIA.IdHelper.New(), strErrorMsg);

                return 0;
            }
        }

        /// <summary>
        /// Runs the action on one named class instead of scanning the assembly. Returns 1 only when
        /// ExecuteMethodInClass returned a positive value, so a non-qualifying class (0) and a
        /// missing method or instance (-1) both become 0.
        /// </summary>
        private static int InvokeActionByClass(string formKind, int formNo, string actionName, string classInfo, object[] objParameters, ref ArrayList arrOutParas)
        {
            // The caller passes only values containing a comma, so arrSplit[1] exists; text after
            // a second comma is ignored. Example: "Leave.Handlers, Leave.Handlers.Approve" loads
            // LEAVE.HANDLERS.DLL and looks up the type Leave.Handlers.Approve.
            string[] arrSplit = classInfo.Split(',');
            string dllName = arrSplit[0].Trim();
            string className = arrSplit[1].Trim();
            try
            {
                dllName = dllName.ToUpper();
                if (dllName.IndexOf(".DLL") < 0)
                {
                    dllName += ".DLL";
                }
                //查找指定的程序集文件
                var appBase = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
                var bin = System.IO.Path.Combine(appBase, "bin");
                var dllFullPath = System.IO.Path.Combine(bin, dllName);
                if (!System.IO.File.Exists(dllFullPath))
                {
                    dllFullPath = System.IO.Path.Combine(appBase, dllName);
                }

                Assembly formDLL = System.Reflection.Assembly.LoadFrom(dllFullPath);
                if (formDLL == null)
                {
                    string strDescription = "<Form_Kind>" + formKind;
                    strDescription += "\n<Form_No>" + formNo.ToString();
                    strDescription += "\n<Action>" + actionName;
                    strDescription += "\n<DllPath>" + dllFullPath;

                    string strMsg = "Load form dll failed or the dll is not found!";
                    strMsg = strDescription + "\n" + strMsg;

                    BPMLogHelper.Error(BPMSubModule.FormEngine, "Zallaro.Flower.FormEngine.DynamicInvoke", SydaDor.GAIA.IdHelper.New(), strMsg);
                    arrOutParas.Add(strMsg);
                    return 0;
                }

                // The class must be given with its namespace-qualified name; a null result is
                // logged and yields 0.
                Type t = formDLL.GetType(className);

                if (t == null)
                {
                    string strDescription = " FormKind:" + formKind;
                    strDescription += "\n Form_No:" + formNo.ToString();
                    strDescription += "\n Action:" + actionName;
                    strDescription += "\n DllPath:" + dllFullPath;
                    strDescription += "\n FullClassName:" + className;
                    string strMsg = "Load form class failed or the class is not found!";
                    strMsg = strDescription + "\n" + strMsg;

                    BPMLogHelper.Error(BPMSubModule.FormEngine, "Zallaro.Flower.FormEngine.DynamicInvoke", SydaDor.GAIA.IdHelper.New(), strMsg);
                    arrOutParas.Add(strMsg);
                    return 0;
                }

                int intActionRetValue = 0;
                if (ExecuteMethodInClass(t, actionName, formKind, formNo, dllFullPath, objParameters, ref arrOutParas) > 0)
                    intActionRetValue = 1;

                return intActionRetValue;
            }
            catch (System.Exception e)
            {
                string strErrorMsg = e.InnerException == null ? e.Message : e.InnerException.Message;
                arrOutParas.Add(strErrorMsg);

                string strDescription = "<Form_Kind>" + formKind;
                strDescription += "\n<Form_No>" + formNo.ToString();
                strDescription += "\n<Action>" + actionName;
                strErrorMsg = "Invoke application action failed. ErrorMessage:" + e.ToString();
                strErrorMsg = strDescription + "\n" + strErrorMsg;
                BPMLogHelper.Error(BPMSubModule.FormEngine, "Zallaro.Flower.FormEngine.DynamicInvoke", SydaDor.GAIA.IdHelper.New(), strErrorMsg);

                return 0;
            }
        }

        /// <summary>
        /// A type qualifies only when it is a concrete class whose direct base type's full name
        /// matches the IApprovedAction name, ignoring case; other types return 0 untouched. A
        /// qualifying type returns -1 if the action method is missing or no instance is created,
        /// and 1 once the method has been invoked, whatever bool it returned.
        /// </summary>
        private static int ExecuteMethodInClass(Type t, string actionName, string formKind, int formNo, string dllFullPath, object[] objParameters, ref ArrayList arrOutParas)
        {
            if (t.IsClass && !t.IsAbstract && string.Equals(t.BaseType.ToString(), "SydaDor.GAIA.BPM.FormInterface.IApprovedAction", StringComparison.OrdinalIgnoreCase))
            {
                // The lookup is by name among public members. The count and types of objParameters
                // must fit the method, or Invoke throws and the calling loader's catch returns 0.
                MethodInfo m = t.GetMethod(actionName);
                if (m == null)
                {
                    string strDescription = "<Form_Kind>" + formKind;
                    strDescription += "\n<Form_No>" + formNo.ToString();
                    strDescription += "\n<Action>" + actionName;
                    strDescription += "\n<DllPath>" + dllFullPath;

                    string strMsg = "Load dll method failed!";
                    strMsg = strDescription + "\n" + strMsg;

                    BPMLogHelper.Error(BPMSubModule.FormEngine, "Zallaro.Flower.FormEngine.DynamicInvoke", SydaDor.GAIA.IdHelper.New(), strMsg);
                    arrOutParas.Add(strMsg);
                    return -1;
                }

                // Needs a public parameterless constructor; a new instance is created for every
                // call.
                object o = Activator.CreateInstance(t);
                if (o == null)
                {
                    string strDescription = "<Form_Kind>" + formKind;
                    strDescription += "\n<Form_No>" + formNo.ToString();
                    strDescription += "\n<Action>" + actionName;
                    strDescription += "\n<DllPath>" + dllFullPath;

                    string strMsg = "Create the method object error!";
                    strMsg = strDescription + "\n" + strMsg;

                    BPMLogHelper.Error(BPMSubModule.FormEngine, "Zallaro.Flower.FormEngine.DynamicInvoke", SydaDor.GAIA.IdHelper.New(), strMsg);
                    arrOutParas.Add(strMsg);
                    return -1;
                }

                var fileName = SydaDor.GAIA.BPM.Common.Utility.FileHelper.GetFileName(dllFullPath);

                // Handlers in the DomainService assembly run without this info entry; every other
                // handler logs form kind, number, action and path before running.
                if (!string.Equals(fileName, "SydaDor.GAIA.BPM.DomainService.dll", StringComparison.OrdinalIgnoreCase))
                {
                    string message = string.Format("FormKind:{0}, FormNo:{1}, ActionType:FormAction, ActionName:{2}, DllPath:{3}.", formKind, formNo, actionName, dllFullPath);
                    string subject = string.Format("Before execute(invoke) the method! {0}", message);
                    BPMLogHelper.Info(BPMSubModule.FormEngine, "ActionType", SydaDor.GAIA.IdHelper.New(), subject);
                }

                // The handler must return bool; for any other return type the cast throws, and the
                // exception reaches the calling loader's catch.
                var res = (bool)m.Invoke(o, objParameters);
                if (res == false)
                {
                    // For these actions, a false result adds a pair to arrOutParas: the last
                    // parameter together with false. For other actions a false result leaves no
                    // trace.
                    if (string.Equals(actionName, "BeforeApproveAction", StringComparison.OrdinalIgnoreCase) || string.Equals(actionName, "AfterSaveAction", StringComparison.OrdinalIgnoreCase)
                        || string.Equals(actionName, "BeforeAppliedAction", StringComparison.OrdinalIgnoreCase))
                    {
                        arrOutParas.Add(new object[]{ objParameters.Last(), res});
                    }
                }

                // 1 means the method ran, not that it returned true; a false result reaches
                // callers only through the pair added above.
                return 1;
            }

            return 0;
        }

        static System.Data.DataRow[] GetFilteredRows(DataSet dsConfigValue, string actionDescription)
        {
            // An empty array is returned when the DataSet is null, has no tables, or its first
            // table has no rows; only the first table is ever read.
            System.Data.DataRow[] arrRow = new System.Data.DataRow[0];
            if (dsConfigValue != null && dsConfigValue.Tables.Count > 0 && dsConfigValue.Tables[0].Rows.Count > 0)
            {
                if (string.IsNullOrEmpty(actionDescription))
                {
                    arrRow = dsConfigValue.Tables[0].Select();
                }
                else
                {
                    // Single quotes are doubled so the value stays one string literal in the
                    // filter: "Tom's" gives DESCRIPTION = 'Tom''s'.
                    arrRow = dsConfigValue.Tables[0].Select(string.Format("DESCRIPTION = '{0}'", actionDescription.Replace("'", "''")));
                }

            }

            return arrRow;
        }
    }
}
