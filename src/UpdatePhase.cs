/// <summary>
/// 资源更新的阶段
/// </summary>
public enum UpdatePhase
{
	LoadIni,            // 读取版本与更新列表
	LoadZip,            // 下载更新包
	UnpackZip,          // 解压更新包
	Success,
	Failed,
	UnpackZipFailed,
}
