namespace Quaretix.InShop.Modules.Scheduler
{
    /// <summary>
    /// The result a scheduled task's last run left (ScheduledTask.LastResult).
    /// </summary>
    public class TaskRunResult
    {
        public TaskRunResult(TaskRunResultEnum result)
        {
            Result = result;
        }

        public TaskRunResultEnum Result { get; private set; }
    }
}
