/*
 * Shows scheduled-task statistics on the dashboard: run counts, errors, other non-successful
 * results and average run durations for today, yesterday and the last seven days, plus a grid of
 * enabled tasks with their last and next run times. The constructor hooks the base widget's
 * start-of-load event, and each time it fires LoadLocalData rebuilds everything: CalcStatistic
 * fills the labels, then CreateDatagridRows refills the grid. Both read their collections through
 * InstanceInfo.Infrastructure.BusinessCore on the calling thread and write straight into the
 * controls built by InitializeComponent. The title handlers open the shop's web manager and ask
 * another module to show the scheduler item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules.DashBoard.dashboardservices;
using Quaretix.InShop.Modules.Scheduler;

namespace Quaretix.InShop.Designer.Modules.DashBoard
{

    /// <summary>
    /// Widget s přehledem zpracovaných a neuspěšných úloh
    /// </summary>
    public partial class SchedulerTaskWidgetControl : BasicWidgetControl
    {

        private bool _localDataLoaded = false;
        private bool? IsSchedulerModuleActive = false;

        /// <summary>
        /// Konstruktor prehledu naplanovanych uloh
        /// </summary>
        public SchedulerTaskWidgetControl()
        {
            NeedToShow = true;
            InitializeComponent();
            // Each start of a data load in the base widget, including those driven by AutoRefresh,
            // runs a full reload through this handler.
            OnStartDataLoad += SchedulerTaskWidgetControl_OnStartDataLoad;
            OnServiceReady += SchedulerWidgetControl_OnServiceReady;
            this.AutoRefresh = true;
            // The unit of this period is defined by the base widget, which performs the refresh.
            this.AutoRefreshPeriod = 60;

            // Localization is applied only when both the infrastructure and its language manager
            // are present, so the constructor does not depend on them.
            if (InstanceInfo.Infrastructure != null && InstanceInfo.Infrastructure.LanguageManager != null)
                InstanceInfo.Infrastructure.LanguageManager.LocalizeControl(this);
        }

        void SchedulerWidgetControl_OnServiceReady(object sender, ServiceReadyEventArgs e)
        {
            if (!(sender is DashBoardServices))
                return;
        }



        void SchedulerTaskWidgetControl_OnStartDataLoad(object sender, EventArgs e)
        {
            _localDataLoaded = false;
            LoadLocalData();
        }

        private void LoadLocalData()
        {
            // Statistics are computed before the grid is filled, and each step reads its own
            // collection.
            ScheduledTaskCollection scheduledTasks = new ScheduledTaskCollection(InstanceInfo.Infrastructure.BusinessCore, "tasks");
            CalcStatistic();
            CreateDatagridRows(dgvScheduledTasks, scheduledTasks);

        }

        private void CreateDatagridRows(DataGridView dg, ScheduledTaskCollection col)
        {

            // Clearing first makes every refresh replace the rows instead of appending to them.
            dg.Rows.Clear();
            foreach (ScheduledTask task in col)
                if (task.TaskTiming.Enabled)
                {
                    // An empty name falls back to TaskIdent; a null name is not equal to "" and is
                    // used as it is.
                    var taskName = task.Name != "" ? task.Name : task.TaskIdent;
                    // Only the clock time is shown, and any value whose time is exactly 00:00,
                    // including a default DateTime, shows as "-"; for example 07:05 shows "07:05"
                    // but a run at midnight shows "-".
                    var LastRunTimeSt = (task.LastRunTime.ToString("HH:mm") == "00:00") ? "-" : task.LastRunTime.ToString("HH:mm");
                    var NextPlannedTimeSt = (task.NextPlannedTime.ToString("HH:mm") == "00:00") ? "-" : task.NextPlannedTime.ToString("HH:mm");
                    dg.Rows.Add(taskName, LastRunTimeSt, NextPlannedTimeSt);
                }
        }


        private void CalcStatistic()
        {

            // All three limits are midnights; if it is now 15:00 on the 10th, they fall at 00:00
            // on the 3rd, the 9th and the 10th. DateTime.Now is read separately for each part.
            DateTime date7DaysLimit = new DateTime(DateTime.Now.AddDays(-7).Year, DateTime.Now.AddDays(-7).Month, DateTime.Now.AddDays(-7).Day, 0, 0, 0);
            DateTime dateYesterdayLimit = new DateTime(DateTime.Now.AddDays(-1).Year, DateTime.Now.AddDays(-1).Month, DateTime.Now.AddDays(-1).Day, 0, 0, 0);
            DateTime dateTodayLimit = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0);

            int taskYesterdayCount = 0, taskTodayCount = 0, task7DayCount = 0, task7DayWithErrCount = 0, taskTodayWithErrCount = 0, taskYesterdayWithErrCount = 0, task7DaySkipCnt = 0, taskTodaySkipCnt = 0, taskYesterdaySkipCnt = 0;
            int taskYesterdayUnknownCnt = 0, taskTodayUnknownCnt = 0, task7DayUnknownCnt = 0, task7DayWarningCnt = 0, taskTodayWarningCnt = 0, taskYesterdayWarningCnt = 0;
            int task7DayCancelCnt = 0, taskTodayCancelCnt = 0, taskYesterdayCancelCnt = 0;
            string taskTodayAvgTime = "0", taskYesterdayAvgTime = "0", task7DayAvgTime = "0";

            ScheduledTaskRunCollection col = new ScheduledTaskRunCollection(InstanceInfo.Infrastructure.BusinessCore, "ScheduledTaskRuns");

            // The comparison is strict, so the seven-day window starts just after the first
            // midnight and, with no upper bound, also includes yesterday and today.
            var list = new List<ScheduledTaskRun>(col.Where<ScheduledTaskRun>(x => x.Run > date7DaysLimit).ToList());

            task7DayCount = list.Count();
            task7DayWithErrCount = list.Count(x => x.TaskResult == TaskRunResultEnum.Error);
            task7DaySkipCnt = list.Count(x => x.TaskResult == TaskRunResultEnum.Skip);
            task7DayWarningCnt = list.Count(x => x.TaskResult == TaskRunResultEnum.Warning);
            task7DayCancelCnt = list.Count(x => x.TaskResult == TaskRunResultEnum.Cancelled);
            // Runs whose result is Unknown or the int.MinValue value.
            task7DayUnknownCnt = list.Count(x => x.TaskResult == TaskRunResultEnum.Unknown || x.TaskResult == (TaskRunResultEnum)int.MinValue);

            // Average throws on an empty sequence, so the empty case gets a fixed text instead.
            if (list.Count > 0)
            {
                TimeSpan avg = TimeSpan.FromTicks((long)list.Average(x => x.Duration.Ticks));
                // The text is whole minutes, then two-digit seconds and three-digit milliseconds;
                // an average of 125.5 seconds gives "2:05,500". The empty case writes a single
                // millisecond digit instead.
                task7DayAvgTime = (long)avg.TotalMinutes + ":" + avg.Seconds.ToString("00") + "," + avg.Milliseconds.ToString("000");
            }
            else
            {
                task7DayAvgTime = "0:00,0";
            }

            // Both comparisons are strict, so a run stamped exactly at either midnight falls
            // outside yesterday's window.
            list = new List<ScheduledTaskRun>(col.Where<ScheduledTaskRun>(x => x.Run > dateYesterdayLimit && x.Run < dateTodayLimit).ToList());

            taskYesterdayCount = list.Count();
            taskYesterdayWithErrCount = list.Count(x => x.TaskResult == TaskRunResultEnum.Error);
            taskYesterdaySkipCnt = list.Count(x => x.TaskResult == TaskRunResultEnum.Skip);
            taskYesterdayWarningCnt = list.Count(x => x.TaskResult == TaskRunResultEnum.Warning);
            taskYesterdayCancelCnt = list.Count(x => x.TaskResult == TaskRunResultEnum.Cancelled);
            taskYesterdayUnknownCnt = list.Count(x => x.TaskResult == TaskRunResultEnum.Unknown || x.TaskResult == (TaskRunResultEnum)int.MinValue);
            if (list.Count > 0)
            {
                TimeSpan avg = TimeSpan.FromTicks((long)list.Average(x => x.Duration.Ticks));
                taskYesterdayAvgTime = (long)avg.TotalMinutes + ":" + avg.Seconds.ToString("00") + "," + avg.Milliseconds.ToString("000");
            }
            else
            {
                taskYesterdayAvgTime = "0:00,0";
            }


            // Today's window has no upper bound, so any run stamped later than the start of today
            // is counted.
            list = new List<ScheduledTaskRun>(col.Where<ScheduledTaskRun>(x => x.Run > dateTodayLimit).ToList());

            taskTodayCount = list.Count();
            taskTodayWithErrCount = list.Count(x => x.TaskResult == TaskRunResultEnum.Error);
            taskTodaySkipCnt = list.Count(x => x.TaskResult == TaskRunResultEnum.Skip);
            taskTodayWarningCnt = list.Count(x => x.TaskResult == TaskRunResultEnum.Warning);
            taskTodayCancelCnt = list.Count(x => x.TaskResult == TaskRunResultEnum.Cancelled);
            taskTodayUnknownCnt = list.Count(x => x.TaskResult == TaskRunResultEnum.Unknown || x.TaskResult == (TaskRunResultEnum)int.MinValue);
            if (list.Count > 0)
            {
                TimeSpan avg = TimeSpan.FromTicks((long)list.Average(x => x.Duration.Ticks));
                taskTodayAvgTime = (long)avg.TotalMinutes + ":" + avg.Seconds.ToString("00") + "," + avg.Milliseconds.ToString("000");
            }
            else
            {
                taskTodayAvgTime = "0:00,0";
            }

            lblTodayCount.Text = taskTodayCount.ToString();
            lblYesterdayCount.Text = taskYesterdayCount.ToString();
            lbl7DayCount.Text = task7DayCount.ToString();

            lblWithErrToday.Text = taskTodayWithErrCount.ToString();
            lblWithErrYesterday.Text = taskYesterdayWithErrCount.ToString();
            lblWithErr7Day.Text = task7DayWithErrCount.ToString();

            // The unsuccessful figure sums the skip, cancel, warning and unknown counts over the
            // same list; errors are shown on their own line and are not included here.
            lblUnsuccesToday.Text = (taskTodaySkipCnt + taskTodayCancelCnt + taskTodayWarningCnt + taskTodayUnknownCnt).ToString();
            lblUnsuccesYesterday.Text = (taskYesterdaySkipCnt + taskYesterdayCancelCnt + taskYesterdayWarningCnt + taskYesterdayUnknownCnt).ToString();
            lblUnsucces7Day.Text = (task7DaySkipCnt + task7DayCancelCnt + task7DayWarningCnt + task7DayUnknownCnt).ToString();

            lblAvgTimeToday.Text = taskTodayAvgTime;
            lblAvgTimeYesterday.Text = taskYesterdayAvgTime;
            lblAvgTime7Day.Text = task7DayAvgTime;
        }

        /// <summary>
        /// Prida na ikonu v titulku akci pri kliku na ni
        /// </summary>
        internal void TitleRightIconClicked()
        {
            String url = InstanceInfo.Infrastructure.ShopInfo.WWWServer;
            if (!url.StartsWith("http"))       //Zda tam uz neobsahuje http, tedy mohlo se tam dat neco jineho
            {
                url = "http://" + url;
            }
            // The suffix is appended as it is, so a server value ending in "/" yields a double
            // slash.
            url += "/webmanager";
            System.Diagnostics.Process.Start(url);
        }

        /// <summary>
        /// Prida na ikonu v titulku aktivitu pri kliku na ni
        /// </summary>
        internal bool getTitleRightIconEnabled()
        {
            // The icon is active only when the base widget reports that no connection parameters
            // are missing.
            return !BasicWidgetControl.getConnectionParamsMissing();
        }

        /// <summary>
        /// Metoda pro event, toto bude pak spusteno po kliknuti na titulek
        /// </summary>
        internal void TitleClicked()
        {
            // Asks the ContentPanel module to run ShowFirstTreeItem, passing the scheduler
            // module's GUID as its only argument.
            InstanceInfo.Infrastructure.InterModuleMethodInvoker.InvokeModuleMethod("ContentPanel", "ShowFirstTreeItem", new object[] { InstanceInfo.SchedulerModuleGuid });
        }
    }
}
