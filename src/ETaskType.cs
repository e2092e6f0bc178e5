/// <summary>任务类型</summary>
public enum ETaskType
{
    /// <summary>
    /// -1 means no task type.
    /// </summary>
    ETT_None = -1,  // 无
    ETT_Main = 0,   // 主线
    ETT_FuMo = 1,   // 伏魔
};
