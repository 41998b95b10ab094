/*
 * Resolves the subflow handler for a form kind. It reads a per-form "assembly,type" config item,
 * falling back to a built-in default when the item is absent or blank. It then loads that assembly
 * and creates the type by reflection. Each instance it creates is cached per form kind and shared
 * by all later callers.
 */
using System.Collections.Concurrent;
using SydaDor.GAIA.BPM.Common.Enums;
using SydaDor.GAIA.BPM.Common.Utility;
using SydaDor.GAIA.BPM.DomainCore;
using SydaDor.GAIA.BPM.Entity;
using SydaDor.GAIA.BPM.FormInterface;
using System;
using System.Reflection;

namespace Zallaro.Flower.FormEngine
{
    public class SubflowFactory
    {
        /// <summary>
        /// 子流程扩展配置项目名称
        /// </summary>
        private const string CONFIG_ITEM_NAME_SUBFLOW_DLL = "SubflowDll";

        /// <summary>
        /// Keys compare case-insensitively, so "ABC" and "abc" share one cached instance. Only
        /// non-null instances are stored, so a failed lookup rereads the config on the next call.
        /// </summary>
        private static ConcurrentDictionary<string, ISubflow> _resolvedDictionary = new ConcurrentDictionary<string, ISubflow>(StringComparer.OrdinalIgnoreCase);

        public static ISubflow Create(string formKind, bool ignoreCase = true)
        {
            ISubflow subflow = null;
            if (_resolvedDictionary.TryGetValue(formKind, out subflow))
            {
                return subflow;
            }

            string subflowDll = string.Empty;
            FmFormConfigEntity fmFormConfig = new FmFormConfig().Get(formKind, CONFIG_ITEM_NAME_SUBFLOW_DLL);
            if (fmFormConfig != null)
            {
                subflowDll = fmFormConfig.ItemValue;
            }

            if (string.IsNullOrWhiteSpace(subflowDll))
            {
                subflowDll = "Zallaro.Flower,Zallaro.Flower.Facade.SubflowFacade";
            }

            // Like: "AssemblyName,Namespace.TypeName"
            if (!string.IsNullOrWhiteSpace(subflowDll))
            {
                string[] infos = subflowDll.Split(',');
                string assemblyName = infos[0].Trim();
                string instanceName = infos[1].Trim();

                try
                {
                    Assembly assembly = Assembly.Load(assemblyName);
                    // The ignoreCase flag affects only the type-name lookup, not the cache key.
                    subflow = (ISubflow)assembly.CreateInstance(instanceName, ignoreCase);
                    if (subflow != null)
                    {
                        _resolvedDictionary[formKind] = subflow;
                    }
                }
                catch (Exception ex)
                {
                    // Load, create or cast failures are logged, and Create then returns null
                    // instead of throwing.
                    BPMLogHelper.Error(BPMSubModule.FormEngine, typeof(SubflowFactory).FullName, string.Empty, ex.ToString());
                }
            }

            return subflow;
        }
    }
}
