/*
 * Runs scripted commands as coroutines on a singleton MonoBehaviour, one statement at a time.
 * Starting a command turns off role AI, turns off the map window and stops the fight role. It then
 * walks the statement list, waiting for delay statements or calling Excecute each frame until it
 * returns true. pause holds the walk for up to five seconds, and stop ends it at the next loop
 * check. runningCount holds back the final restore while counted delays are still waiting. Single
 * statements can also run by themselves without touching command state.
 */
using UnityEngine;
using System.Collections;

public class IcCmdParser : MonoBehaviour
{
	// 对话暂停后，自动恢复时间(秒)
	private const float			DIALOG_PAUSE_LIMIT	= 5f;

	private static IcCmdParser mInstance = null;
	
	public bool			running { get; private set; }
	
	private bool		mPause = false;
	public bool			pause { 
		get { return mPause; } 
		// Every assignment restarts the pause timer, even setting false.
		set { 
			mPause 		= value;
			mPauseStart	= Time.time; 
		} 
	}

	private bool 		mStop  = false;
	public bool stop {
		get { return mStop; }
		// Setting false does nothing; the coroutine clears mStop itself when it acts on it.
		set {
			if (value)
			{
				running = false;
				mStop = true;
				ResetRunningCount();
			}
		}
	}
	
	private float		mPauseStart;

	private int runningCount = 0;
	
	public void IncreaseRunningCount()
	{
		// Counts only while a command is running; calls made at other times are ignored.
		if (running)
		{
			runningCount++;
		}
	}

	public void DecreaseRunningCount()
	{
		// Decrements, then clamps, so 0 gives -1 and then 0.
		runningCount = Mathf.Max(0, --runningCount);
	}

	private void ResetRunningCount()
	{
		runningCount = 0;
	}

	public  IcCommand 	currentCmd = null;
	public  IcStatement	currentStatement = null;

	public static IcCmdParser instance
	{
		get
		{
			return mInstance;
		}
	}
	
	private void Awake()
	{
		if (mInstance == null)
		{
			mInstance = this;
		}
		else
		{
			// Later instances are handed to CUtil.Destroy with a 0.1 second delay, and the first
			// one stays as instance.
			CUtil.Destroy(this, 0.1f);
		}
	}
	
	public void Excecute(int commandId)
	{
		// Unknown ids are ignored without a log.
		IcCommand cmd = IcCmdDatabase.instance.QueryCmd(commandId);
		if (cmd != null)
		{
			Excecute(cmd);
		}
	}
	
	public void Excecute(IcCommand cmd)
	{
		// Only one command may run at a time. currentCmd stays set until its last statement
		// completes or a stop ends it.
		if (currentCmd != null)
		{
			IcLog.LogError("Another command is running!");
			return;
		}
		
		StartCoroutine(ExecCoroutine(cmd));
	}
	
	public void Excecute(IcStatement.Semantic semantic, string[] parameters)
	{
		// This path never checks or sets currentCmd, so it can run alongside a command.
		if (parameters == null)
		{
			return;
		}
		
		IcStatement statement = new IcStatement();
		statement.semantic = semantic;
		// Copies at most ParameterIndex.Num values: extra parameters are dropped, and a statement
		// that fails Parse is dropped without a log.
		int limit = Mathf.Min(parameters.Length, (int)IcStatement.ParameterIndex.Num);
		int cnt;
		for (cnt=0;cnt<limit;cnt++)
		{
			statement.parameter[cnt] = parameters[cnt];
		}
		if (!statement.Parse())
		{
			return;
		}
		StartCoroutine(ExecCoroutine(statement));
	}
	

	private IEnumerator ExecCoroutine(IcStatement statement)
	{
		if (statement == null)
		{
			yield break;
		}
		
		if (statement.semantic == IcStatement.Semantic.DelayEvent)
		{
			float delayTime = (float)statement.parameter[(int)IcStatement.ParameterIndex.WaitTime];
			yield return new WaitForSeconds(delayTime);
		}
		else
		{
			while (!statement.Excecute())
			{
				yield return null;
			}			
		}
	}

	private IEnumerator ExecCoroutine(IcCommand cmd)
	{
		if (cmd == null)
		{
			yield break;
		}
	
		// Set before the first yield, so a second Excecute in the same frame already sees
		// currentCmd and is refused.
		currentCmd 	  = cmd;
		running 	  = true;
		pause 		  = false;
		// Cleared directly because the stop setter only acts on true.
		mStop		  = false;
	
		// The role AI flag is saved here and restored when the command ends.
		bool globalAI = CGameWorld.GetApp().m_updateRoleAI;
		CGameWorld.GetApp().m_updateRoleAI = false;

		IcCommonUIManager.Instance.SetWindow (IcCommonUIManager.Instance.GetMapType (), false);

		IcRole role= CGameWorld.FightRole();
		if(role  != null)
		{
			role.StopMove();
		}

		IcStatement cur = cmd.firstStatement;
		// A dialog that ends the command keeps the loop until its pause runs out.
		while(cur != null || mPause)
		{
			// Stop is checked first, so it also ends a command that is waiting in a pause.
			if (mStop)
			{
				mStop = false;
				ResetRunningCount();
				break;
			}

			bool bNext = true;
			if (mPause)
			{
				// Inside the five-second limit the loop yields a frame without advancing.
				if (Time.time - mPauseStart < DIALOG_PAUSE_LIMIT)
				{
					bNext = false;
					yield return null;
				}
				else
				{
					// 超过5秒，自动暂停结束
					pause = false;
					// 开启对白框点击后自动销毁
					if (currentStatement == null || currentStatement.next == null
					    	|| currentStatement.next.semantic != IcStatement.Semantic.Dialog)
					{
						// The dialog box closes unless the next statement is another Dialog, so
						// Dialog followed by Dialog keeps it open.
						IcDemoUIManage.Instance.Close();
					}
				}
			}
			
			// After a pause times out bNext stays true, so the next statement runs in that same
			// frame.
			if (bNext && cur != null)
			{ 
				currentStatement = cur;
				if (cur.semantic == IcStatement.Semantic.DelayEvent)
				{
					IncreaseRunningCount();
					float delayTime = (float)cur.parameter[(int)IcStatement.ParameterIndex.WaitTime];
					yield return new WaitForSeconds(delayTime);
					DecreaseRunningCount();
				}
				else
				{
					while (!cur.Excecute())
					{
						yield return null;
					}			
				}
				cur = cur.next;
			}
		}

		// Cleared before the wait below, so a new command can be accepted while this one's counted
		// delays finish.
		currentCmd 		 = null;
		currentStatement = null;

		// A stop resets the count to zero, which ends this wait at once.
		while (runningCount > 0)
		{
			yield return null;
		}

		running = false;
		CGameWorld.GetApp().m_updateRoleAI = globalAI;

		// The map window comes back only when not paused; a pause set during the final wait leaves
		// it off.
		if (! pause)
		{
			IcCommonUIManager.Instance.SetWindow (IcCommonUIManager.Instance.GetMapType (), true);

		}



	}
}
