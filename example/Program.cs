/*
 * Main calls the engine facade in a fixed order and turns the outcome into an exit code: 2 for too
 * few arguments, 1 when create, send or approve fails, 0 otherwise. Step turns any exception into
 * the type's default value, so each check tests for 0, false or null.
 */
using System;
using SydaDor.GAIA.BPM.Common.Enums;
using SydaDor.GAIA.BPM.DomainCore;
using SydaDor.GAIA.Infrastructure;
using Zallaro.Flower.Facade;

namespace Zallaro.Flower.Example
{
    /// <summary>
    /// Runs one form through create, header, submit and approve with the shipped settings, as a
    /// web page would, and prints each result or the error it meets.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("usage: Zallaro.Flower.Example.exe <form kind> <applicant id> [approver id]");
                return 2;
            }
            string formKind = args[0];
            string applicant = args[1];
            string approver = args.Length > 2 ? args[2] : applicant;

            EngineFacade engine = InterceptionContainerFactory.Resolve<EngineFacade>();
            int formNo = Step("CreateNewForm", () => engine.CreateNewForm(formKind, applicant, applicant, null));
            // Non-positive, as is Step's 0 after an error, stops the run.
            if (formNo <= 0)
            {
                return 1;
            }
            // Unchecked: a failed header save still goes on to SendForm.
            Step("SaveFormHeader", () => engine.SaveFormHeader(formKind, formNo, applicant, FormPriority.Common));
            if (!Step("SendForm", () => engine.SendForm(formKind, formNo, applicant, FormPriority.Common)))
            {
                return 1;
            }
            string approveId = Step("current approval", () => new FmFormApprove().GetCurrentFormApproveID(formKind, formNo, false));
            // Also null when the lookup threw; either way the run ends with 0.
            if (string.IsNullOrEmpty(approveId))
            {
                return 0;
            }
            // Must be assigned here, since the compiler cannot see that the lambda runs; stays
            // null if ApproveForm throws.
            string message = null;
            bool approved = Step("ApproveForm", () => engine.ApproveForm(formKind, formNo, approveId, "Y", "Approved by the example.", approver, out message));
            Console.WriteLine("  message: " + message);
            return approved ? 0 : 1;
        }

        private static T Step<T>(string name, Func<T> step)
        {
            try
            {
                T result = step();
                Console.WriteLine(name + ": " + result);
                return result;
            }
            catch (Exception ex)
            {
                // GetBaseException gives the innermost exception's message.
                Console.WriteLine(name + " failed: " + ex.GetBaseException().Message);
                return default(T);
            }
        }
    }
}
