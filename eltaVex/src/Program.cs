/*
 * Maps a job name and then an app name to one delegate and runs it. Jobs is a two-level table: job
 * name, then app name, then the action that receives the app name. AnyApp entries accept every
 * product in Products, and App entries accept exactly one. Main lower-cases both arguments and
 * picks the app itself when a job has a single one. It then registers the SqlClient provider and
 * runs the action, returning 0 when the action comes back and 2 for an unknown job or app. An
 * exception from a job is not caught here.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using eltaVex.Common.BusinessLogic;
using eltaVex.eInspection.BusinessLogic;
using eltaVex.eInspectionPlus.BusinessLogic;
using eltaVex.eScheduler.BusinessLogic;
using eltaVex.eServicePlus.BusinessLogic;
using eltaVex.eServiceTech.BusinessLogic;

namespace eltaVex
{
    /// <summary>
    /// Start of one scheduled run: eltaVex &lt;job&gt; [&lt;app&gt;]. Each job name of Variables.Job maps to
    /// the class that does that job, the product subclass chosen by the app.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// These are the only app names an AnyApp job accepts; any other second argument ends with
        /// exit code 2 for those jobs.
        /// </summary>
        private static readonly string[] Products = { "eserviceplus", "einspection", "einspectionplus", "eforms", "eservicetech", "escheduler", "e360", "idm", "eserviceanalytics", "c4ws", "eservicejob", "lms" };

        /// <summary>
        /// Several delegates ignore their app argument and hand the job class fixed names or null.
        /// For an App entry the argument is always that entry's single key, because it was found by
        /// that key.
        /// </summary>
        private static readonly Dictionary<string, Dictionary<string, Action<string>>> Jobs = new Dictionary<string, Dictionary<string, Action<string>>>
        {
            ["idmupload"] = AnyApp(app => new UploadJob().processDocument(app)),
            ["servicecheck"] = AnyApp(app => new IDMServiceCheckJob().ServiceChecking(app)),
            ["datadeletion"] = new Dictionary<string, Action<string>>
            {
                ["einspection"] = app => new eInspectionDataDeletionJob().DeleteData(app),
                ["einspectionplus"] = app => new eInspectionPlusDataDeletionJob().DeleteData(app)
            },
            ["notclockedout"] = App("eservicetech", app => new NonClockedOutUsersJob().GetNotClockedOutUser()),
            ["transactioncount"] = new Dictionary<string, Action<string>>
            {
                ["einspection"] = app => new eInspectionTransactionCount().GetTransactionDetails(app),
                ["escheduler"] = app => new eSchedulerTransactionCount().GetTransactionDetails(app),
                ["eserviceplus"] = app => new eServicePlusTransactionCount().GetTransactionDetails(app),
                ["eservicetech"] = app => new eServiceTechTransactionCount().GetTransactionDetails(app)
            },
            ["mail"] = AnyApp(app => new mail().SendNotification("mail", app)),
            ["push"] = AnyApp(app => new push().SendNotification("push", app)),
            ["sms"] = AnyApp(app => new sms().SendNotification("sms", app)),
            ["syncstaging"] = App("eserviceplus", app => new SyncStagingUtility().runUtility("syncstaging", null)),
            ["fetchsosarchive"] = App("eserviceplus", app => new FetchSOSArchiveUtility().runUtility("fetchsosarchive", null)),
            ["updatedesc"] = App("eserviceplus", app => new UpdateDescUtility().runUtility("updatedesc", null)),
            ["newcolumn"] = App("eserviceplus", app => new NewColumnUtility().runUtility("newcolumn", null)),
            ["syncemployeename"] = App("eserviceplus", app => new SyncEmpNameJob().RunUtility()),
            ["apiavailibilityarchive"] = App("eserviceanalytics", app => new ServiceAvailibilityArchive().Archive()),
            ["instancepush"] = App("eservicejob", app => new InstanceManagmentJob().sync("instancepush")),
            ["instancedump"] = App("eservicejob", app => new InstanceManagmentJob().sync("instancedump")),
            ["documentcount"] = new Dictionary<string, Action<string>>
            {
                ["einspection"] = app => new eInspectionDocumentCount().GetTransactionDetails(app),
                ["eservicetech"] = app => new eServiceTechDocumentCount().GetTransactionDetails(app)
            },
            ["autoclockout"] = App("eservicetech", app => new AutoClockOutJob().AutoClockOutTech()),
            ["lmsdetails"] = App("lms", app => new LmsDetailsJob().GetDetails()),
            ["visualnotification"] = App("escheduler", app => new eSchedulerPushVisualNotfData().InsertUpdateVisualNotifData()),
            ["extractalarmcode"] = App("eserviceplus", app => new ExtractAlarmCodeUtility().runUtility("extractalarmcode", null)),
            ["einspectionplusanalytics"] = App("einspectionplus", app => new eInspectionPlusAnalyser().RunUtility()),
            ["eserviceplusnotif"] = App("eserviceplus", app => new eServicePlusNotifications().RunUtility()),
            ["dataarchive"] = App("eservicetech", app => new eServiceTechFormsTransactionDataArchive().ArchiveFormsData(app))
        };

        public static int Main(string[] args)
        {
            // ToLower makes job names case-insensitive, so 'IDMUpload' finds 'idmupload'; it uses
            // the current culture.
            string jobName = args.Length > 0 ? args[0].ToLower() : string.Empty;
            if (!Jobs.TryGetValue(jobName, out Dictionary<string, Action<string>> apps))
            {
                Console.Error.WriteLine("Unknown job '" + jobName + "'. Usage: eltaVex <job> [<app>]. Jobs: " + string.Join(", ", Jobs.Keys) + ".");
                return 2;
            }
            // Without a second argument, a one-app job such as notclockedout takes its only key,
            // eservicetech. A multi-app job gets the empty name instead, which no table holds, so
            // the run ends in the unknown-app error that lists the choices.
            string app = args.Length > 1 ? args[1].ToLower() : (apps.Count == 1 ? apps.Keys.First() : string.Empty);
            if (!apps.TryGetValue(app, out Action<string> run))
            {
                Console.Error.WriteLine("Unknown app '" + app + "' for job " + jobName + ". Apps: " + string.Join(", ", apps.Keys) + ".");
                return 2;
            }
            // On .NET Core the DbProviderFactories table starts empty, so the name
            // System.Data.SqlClient must be registered before any job asks for it by that name.
            DbProviderFactories.RegisterFactory("System.Data.SqlClient", SqlClientFactory.Instance);
            run(app);
            return 0;
        }

        /// <summary>
        /// Builds a table that accepts only the given app name, so any other second argument is
        /// rejected by Main.
        /// </summary>
        private static Dictionary<string, Action<string>> App(string app, Action<string> run)
        {
            return new Dictionary<string, Action<string>> { [app] = run };
        }

        /// <summary>
        /// Every product shares the same delegate, which then gets the chosen product name.
        /// ToDictionary throws on a repeated name, and this runs in the static initializer, so a
        /// repeat in Products would stop the program before Main with a
        /// TypeInitializationException.
        /// </summary>
        private static Dictionary<string, Action<string>> AnyApp(Action<string> run)
        {
            return Products.ToDictionary(product => product, product => run);
        }
    }
}
