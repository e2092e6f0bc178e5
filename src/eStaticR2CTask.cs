/// <summary>
/// Sub-command byte of a server reply, read by CNetReceiver.net_r2c_update_task, CNetReceiver.net_r2c_task.
/// </summary>
public enum eStaticR2CTask
{
    er2c_task_notify_give_up,
    er2c_task_notify_have,
    er2c_task_notify_have_over_time,
    er2c_task_all,
    er2c_task_num,
    er2c_task_ret_normal_task,
    eR2C_TASK_DAILY_AUTO_ADD,
    eR2C_TASK_LOGIN_TIME,
    er2c_task_access_enough,
    er2c_task_reject,
    er2c_task_cancel,
    er2c_task_finish,
    er2c_task_full_reference_exp,
    er2c_task_rand_status,
    er2c_task_retury_ready,
}
