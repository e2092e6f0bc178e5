/*
 * Keeps a lazily created singleton table from integer ids to IcCommand objects. Load reads a CSV
 * from resources: after the keyword "yinku" it reads a row count, and then each row gives a
 * command id, a semantic number and a fixed number of parameter strings. Consecutive rows with the
 * same id become the statements of one command, in row order. InsertCmd refuses negative or
 * already present ids, and QueryCmd returns null for unknown ones.
 */
using System.Collections.Generic;

public class IcCmdDatabase
{
	private static IcCmdDatabase mInstance = null;
	
	private Dictionary<int, IcCommand> commands = new Dictionary<int, IcCommand>();
	
	public static IcCmdDatabase instance
	{
		get 
		{
			if (mInstance == null)
			{
				mInstance = new IcCmdDatabase();
			}
			return mInstance;
		}
	}
	
	public IcCommand QueryCmd(int cmdId)
	{
		IcCommand cmd;
		if (commands.TryGetValue(cmdId, out cmd))
		{
			return cmd;
		}
		return null;
	}
	
	public bool InsertCmd(int cmdId, IcCommand cmd)
	{
		if (cmdId < 0)
		{
			IcLog.LogError(string.Format("command id less than zero! id = {0}", cmdId));
			return false;
		}
		
		if (QueryCmd(cmdId) != null)
		{
			IcLog.LogError(string.Format("command id already exists! id = {0}", cmdId));
			return false;
		}
		
		commands.Add(cmdId, cmd);
		return true;
	}
		
	public bool Load(string fileName)
	{
		IcCSVFile fileCmd = CGameWorld.GetResources().GetCSVFile(fileName);
		
		if (fileCmd == null)
		{
			return false;
		}
		
		// Without the keyword, Load fails before reading any rows.
		if (!fileCmd.SkipToKeyWord("yinku", (int)IcCSVFile.NEXTWORD))
		{
			return false;
		}
		
		int num = 0;
		if (!fileCmd.TextGetInt(out num, (int)IcCSVFile.NEXTLINE))
		{
			return false;
		}
		
		// Starts at -1 because valid ids are at least 0, so the first row always creates a
		// command.
		int prevCmdId = -1;
		int cnt;
		IcCommand cmd = null;
		for (cnt=0;cnt<num;cnt++)
		{
			int cmdId;
			if (!fileCmd.TextGetInt(out cmdId, (int)IcCSVFile.NEXTWORD))
			{
				return false;
			}
			
			if (cmdId <0)
			{
				IcLog.LogError(string.Format("Command Id must greater than zero! Error occurs at line {0}", cnt+2));
				return false;
			}
			
			// A command's rows must be consecutive: ids 3, 3, 5 give command 3 two statements and
			// command 5 one.
			if (cmdId != prevCmdId)
			{
				cmd = new IcCommand();
				InsertCmd(cmdId, cmd);
				prevCmdId = cmdId;
			}
			
			int semantic;
			if (!fileCmd.TextGetInt(out semantic, (int)IcCSVFile.NEXTWORD))
			{
				return false;
			}
			
			// The semantic must lie in [0, Semantic.Num), or the whole load stops.
			if (semantic < 0 || semantic >= (int)IcStatement.Semantic.Num)
			{
				IcLog.LogError(string.Format("Statement semantic invalid! Error occurs at line {0}", cnt+1));
				return false;
			}
			
			IcStatement statement = new IcStatement();
			statement.semantic = (IcStatement.Semantic)semantic;

			int i;
			string str;
			// Every row must supply exactly ParameterIndex.Num strings, and they are read before
			// Parse checks them.
			for (i=0;i<(int)IcStatement.ParameterIndex.Num;i++)
			{
				if (!fileCmd.TextGetString(out str, (int)IcCSVFile.NEXTWORD))
				{
					return false;
				}
				statement.parameter[i] = str;
			}
			
			if (!statement.Parse())
			{
				IcLog.LogError(string.Format("Statement parameter parse error, cmdId = {0}", cmdId));
				return false;
			}
			
			cmd.AddStatement(statement);

			// Skips any remaining columns so the next read starts on the following row.
			fileCmd.NextLine();
		}

		// Any failed read returns false earlier; commands added before that failure stay in the
		// table.
		return cnt == num;
	}
}
