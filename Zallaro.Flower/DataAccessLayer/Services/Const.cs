/*
 * Sends log messages for the data backup service to BPMLogHelper, always under the BPM_SERVER_IIS
 * submodule and one fixed function name, and holds settings the backup code reads. Both Log
 * overloads write at Error level and LogInfor writes at Info level. Every call shares one group
 * tag, created once for the process, unless the caller passes its own group to LogInfor.
 */
using System;
using SydaDor.GAIA.BPM.Common.Enums;
using SydaDor.GAIA.BPM.Common.Utility;

using SydaDor.GAIA;

namespace Zallaro.Flower.DataAccessLayer.Services
{
    /// <summary>
    /// Summary description for Const.
    /// </summary>
    public class Const
    {
        private const string m_FunctionName = "SydaDor.GAIA.BPM.ScheduleService.DataBackup";
        /// <summary>
        /// Created once when the type is initialised, so every message logged in this process is
        /// grouped under the same tag.
        /// </summary>
        private static string m_groupTag = IdHelper.New(); 

        public const string TARGET_LINK_SERVER = "BACKUP_HISTORY_LINKSERVER";
        public const string LOG_PATH = "FlowER Backup Service";
        public const string LOG_NAME = "FlowER_Backup_Service";

        /// <summary>
        /// constructor
        /// </summary>
        public Const()
        {
        }

        /// <summary>
        /// 记录信息日志
        /// </summary>
        /// <param name="info"></param>
        public static void Log(string info)
        {
            BPMLogHelper.Error(BPMSubModule.BPM_SERVER_IIS, m_FunctionName, m_groupTag, info);
        }

        /// <summary>
        /// 记录信息日志
        /// </summary>
        /// <param name="inforError"></param>
        public static void Log(string inforError, string exceptionError)
        {
            BPMLogHelper.Error(BPMSubModule.BPM_SERVER_IIS, m_FunctionName, m_groupTag, inforError);
            // The second text is wrapped in a new Exception so it goes through the exception
            // channel. That exception carries only the message and no stack trace from where the
            // failure happened.
            BPMLogHelper.Exception(BPMSubModule.BPM_SERVER_IIS, m_FunctionName, m_groupTag, new Exception(exceptionError));
        }

        /// <summary>
        /// 记录trace,信息级别日志
        /// </summary>
        /// <param name="logInfor"></param>
        public static void LogInfor(string logInfor)
        {
            BPMLogHelper.Info(BPMSubModule.BPM_SERVER_IIS, m_FunctionName, m_groupTag, logInfor);
        }

        /// <summary>
        /// 记录trace,信息级别日志
        /// </summary>
        /// <param name="logInfor"></param>
        /// <param name="logGroup"></param>
        public static void LogInfor(string logInfor, string logGroup)
        {
            // The caller's logGroup replaces the shared m_groupTag, so these messages can be
            // grouped apart from the rest.
            BPMLogHelper.Info(BPMSubModule.BPM_SERVER_IIS, m_FunctionName, logGroup, logInfor);
        }

        /// <summary>
        /// Read once during type initialisation. A later change to the configured limit has no
        /// effect until the process restarts.
        /// </summary>
        public static readonly int BACKUP_BATCH_LIMIT = SydaDor.GAIA.BPM.Common.BPMCM.BPMCM.BPMDataBackupServiceEntry.BackupBatchLimit;

        /// <summary>
        /// Plain table names with no schema or brackets. This is the form the DataBackup methods
        /// accept as tableName.
        /// </summary>
        public static readonly string[] SYSTEM_TABLES = new string[] 
        { 
            "system_objects",
            "fm_form_phase",
            "fm_phase_rule",
            "fm_participant",
            "fm_mdamount",
            "fm_mdapptable",
            "fm_mdfield",
            "fm_mdlevel",
            "fm_mdorg",
            "fm_mdprocedure",
            "fm_mdprocedure_parameter",
            "fm_mdrelation",
            "fm_mdrole",
            "fm_returnconfig",
            "fm_code_list",
            "fm_form_field",
            "cd_subcondition",
            "cd_condition_variant",
            "fm_same_approver",
            "fm_form_function",
            "fm_form_list",
            "fm_form_config",
            "fm_form_description",
            "fm_form_link",
            "im_info_content",
            "im_mail_form_def",
        };

    }
}
