/// <summary>
/// Task type bits of a task's m_type (IcTask.IsType tests a mask of them): a gathering task goes
/// back to its npc, a guide (UI) task opens a panel, a kill task enters the task's map; types 1
/// and 2 have no map of their own.
/// </summary>
public static class CIcStoryTask
{
    public const int TASK_TYPE_CAIJI = 1;
    public const int TASK_TYPE_UI = 2;
    public const int TASK_TYPE_KILL = 4;
}
