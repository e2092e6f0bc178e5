using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The shipped language table holds a text for every key that src/ passes to Language as a literal, and for every
// result code that a server reply can carry.
[Collection("engine")]
public class LanguageTests
{
	[Fact]
	public void EveryKeyTheCodeAsksForHasAText()
	{
		EngineLoop.Reset();
		new GameObject("GameWorld").AddComponent<CGameWorld>();
		EngineLoop.Frame(0.05f);

		DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
		while (!File.Exists(Path.Combine(dir.FullName, "Game.csproj")))
		{
			dir = dir.Parent;
		}
		Regex call = new Regex(@"Language\.(?:Get\s*\(\s*""(\w+)""\s*\)|(?:Get|Show)ToClientMsg\s*\(\s*EToClientMsg\.(\w+))");
		List<string> missing = new List<string>();
		foreach (string file in Directory.GetFiles(Path.Combine(dir.FullName, "src"), "*.cs", SearchOption.AllDirectories))
		{
			foreach (Match m in call.Matches(File.ReadAllText(file)))
			{
				string key = m.Groups[1].Success ? m.Groups[1].Value : Enum.Parse<EToClientMsg>(m.Groups[2].Value).ToString();
				if (Language.Get(key) == key)
				{
					missing.Add(key);
				}
			}
		}
		for (EToClientMsg code = EToClientMsg.Msg_OK; code < EToClientMsg.Msg_Err_Max; ++code)
		{
			if (Language.GetToClientMsg(code) == code.ToString())
			{
				missing.Add(code.ToString());
			}
		}
		Assert.Empty(missing);
	}
}
