/*
 * Builds an IcTaskManager that holds one task needing two kills of monster 100. The task is copied
 * from a table task and stored in m_nowTasks at the task's own index, then kills are fed in
 * through CheckTaskKill and progress is read back from the copy.
 */
using Xunit;

public class KillTaskTests
{
    private static IcTaskManager ManagerWithKillTask(int type, out IcTask task)
    {
        IcTask table = new IcTask();
        table.m_id = 5;
        table.m_category = 1;
        table.m_type = type;
        table.m_killTasks[0].m_killId = 100;
        table.m_killTasks[0].m_killCount = 2;

        IcTaskManager manager = new IcTaskManager();
        task = new IcTask();
        // The copy, not the table, goes into the manager and out to the caller, so the asserts
        // read the object that CheckTaskKill updates.
        task.Copy(table);
        manager.m_nowTasks[(int)task.GetTaskIndex()] = task;
        return manager;
    }

    [Fact]
    public void KillTaskFinishesWhenItsMonstersAreKilled()
    {
        IcTask task;
        IcTaskManager manager = ManagerWithKillTask(CIcStoryTask.TASK_TYPE_KILL, out task);

        manager.CheckTaskKill(100, 1);
        Assert.False(task.CheckFinished());
        manager.CheckTaskKill(100, 1);
        Assert.True(task.CheckFinished());
        Assert.Equal(2, task.m_killTasks[0].m_killNow);
    }

    [Fact]
    public void KillsCountOnlyForKillTasksAndTheirMonsters()
    {
        IcTask gather;
        IcTaskManager manager = ManagerWithKillTask(CIcStoryTask.TASK_TYPE_CAIJI, out gather);
        // A gather task ignores kills, even of its own target monster.
        manager.CheckTaskKill(100, 5);
        Assert.Equal(0, gather.m_killTasks[0].m_killNow);

        IcTask kill;
        manager = ManagerWithKillTask(CIcStoryTask.TASK_TYPE_KILL, out kill);
        // Kills of another monster, and a zero count of the right one, leave the task unfinished.
        manager.CheckTaskKill(101, 5);
        manager.CheckTaskKill(100, 0);
        Assert.False(kill.CheckFinished());
    }
}
