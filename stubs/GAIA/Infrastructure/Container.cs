// Stand-in for the GAIA framework's IoC containers, written for this project: a Unity container
// holding GAIA's own registrations, and Castle DynamicProxy proxies that log the duration of the
// calls to methods marked [PerformanceLog].
using System;
using System.Diagnostics;
using System.Reflection;
using Castle.DynamicProxy;
using SydaDor.GAIA.BPM.Common.Enums;
using SydaDor.GAIA.BPM.Common.Utility;
using SydaDor.GAIA.BPM.Core;
using SydaDor.GAIA.BPM.Domain.Interface;
using SydaDor.GAIA.BPM.DomainCore;
using SydaDor.GAIA.Kernel.Services.Implementation;
using SydaDor.GAIA.Kernel.Services.Interfaces;
using Unity;

namespace SydaDor.GAIA.Infrastructure
{
    /// <summary>Resolves from GAIA's container; an unregistered class is built by its constructor.</summary>
    public static class ContainerFactory
    {
        internal static readonly IUnityContainer Container = new UnityContainer()
            .RegisterType<ISystemActionService, SystemActionService>()
            .RegisterType<ISystemSequenceService, SystemSequenceService>()
            .RegisterType<IFmFormHeader, FmFormHeader>()
            .RegisterType<IFmFormApprove, FmFormApprove>()
            .RegisterType<IFmFormApproveActive, FmFormApproveActive>()
            .RegisterType<IFmFormList, FmFormList>()
            .RegisterType<IFmFormConfigSp, FmFormConfigSp>()
            .RegisterType<IFmFormSubflow, FmFormSubflow>()
            .RegisterType<IFmFormSubflowJoin, FmFormSubflowJoin>()
            .RegisterType<IFmFormSubflowInstance, FmFormSubflowInstance>()
            .RegisterType<IFmFormSubflowJoinInstance, FmFormSubflowJoinInstance>()
            .RegisterType<IFmFormSubflowMapping, FmFormSubflowMapping>();

        public static T Resolve<T>()
        {
            return Container.Resolve<T>();
        }
    }

    public static class IoC
    {
        /// <summary>The container's registration for TI, or else a TImpl.</summary>
        public static TI Resolve<TI, TImpl>() where TImpl : TI
        {
            return ContainerFactory.Container.IsRegistered<TI>() ? ContainerFactory.Container.Resolve<TI>() : ContainerFactory.Container.Resolve<TImpl>();
        }
    }

    /// <summary>Proxies of what the container resolves: an interface proxy for an interface, a
    /// class proxy (intercepting its virtual methods) for a class.</summary>
    public static class InterceptionContainerFactory
    {
        private static readonly ProxyGenerator Generator = new ProxyGenerator();

        public static T Resolve<T>() where T : class
        {
            T target = ContainerFactory.Resolve<T>();
            IInterceptor interceptor = new PerformanceLogInterceptor();
            object proxy = typeof(T).IsInterface
                ? Generator.CreateInterfaceProxyWithTarget(typeof(T), target, interceptor)
                : Generator.CreateClassProxyWithTarget(typeof(T), target, interceptor);
            return (T)proxy;
        }
    }

    /// <summary>Logs the action and duration of calls to methods marked [PerformanceLog].</summary>
    internal sealed class PerformanceLogInterceptor : IInterceptor
    {
        public void Intercept(IInvocation invocation)
        {
            MethodInfo method = invocation.MethodInvocationTarget ?? invocation.Method;
            PerformanceLogAttribute attribute = (PerformanceLogAttribute)(Attribute.GetCustomAttribute(method, typeof(PerformanceLogAttribute))
                ?? Attribute.GetCustomAttribute(invocation.Method, typeof(PerformanceLogAttribute)));
            if (attribute == null)
            {
                invocation.Proceed();
                return;
            }
            Stopwatch watch = Stopwatch.StartNew();
            try
            {
                invocation.Proceed();
            }
            finally
            {
                watch.Stop();
                BPMLogHelper.Info(BPMSubModule.BPM_APPLICATION, method.DeclaringType.FullName + "." + method.Name, attribute.ActionType.ToString(),
                    string.Format("{0} took {1} ms", attribute.ActionType, watch.ElapsedMilliseconds));
            }
        }
    }
}
