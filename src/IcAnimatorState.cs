/*
 * Converts between eAnimatorState values and Animator hashes of their names, using two
 * dictionaries built lazily on first use, and groups states by range checks. The range checks rely
 * on declaration order in eAnimatorState, so states added between atk0 and atk3 or between skl0
 * and skl6 join those groups.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public static class IcAnimatorState
{
	public static readonly int state = Animator.StringToHash("state");
	public static readonly int dead = Animator.StringToHash("dead");

	private static Dictionary<int, eAnimatorState> s_tagToState;
	private static Dictionary<eAnimatorState, int> s_stateToHash;

	private static void Init()
	{
		// Both maps are built together, so one null check guards both.
		if (s_tagToState != null)
			return;
		s_tagToState = new Dictionary<int, eAnimatorState>();
		s_stateToHash = new Dictionary<eAnimatorState, int>();
		foreach (eAnimatorState e in Enum.GetValues(typeof(eAnimatorState)))
		{
			int hash = Animator.StringToHash(e.ToString());
			s_tagToState[hash] = e;
			s_stateToHash[e] = hash;
		}
	}

	public static int GetHash(eAnimatorState eState)
	{
		Init();
		// Every enum member is in the map, so this indexer throws only for integers cast to the
		// enum that match no member.
		return s_stateToHash[eState];
	}

	public static int GetState(int tagHash)
	{
		Init();
		eAnimatorState e;
		if (s_tagToState.TryGetValue(tagHash, out e))
			return (int)e;
		return (int)eAnimatorState.none;
	}

	public static bool IsAtkState(eAnimatorState eState)
	{
		return eState >= eAnimatorState.atk0 && eState <= eAnimatorState.atk3;
	}

	public static bool IsSklState(eAnimatorState eState)
	{
		return eState >= eAnimatorState.skl0 && eState <= eAnimatorState.skl6;
	}

	public static bool IsFallState(eAnimatorState eState)
	{
		return eState == eAnimatorState.fall_s || eState == eAnimatorState.fall || eState == eAnimatorState.fall_e;
	}

	/// <summary>
	/// States a role plays when struck, after which it takes up what it was doing.
	/// </summary>
	public static bool IsHitEndState(eAnimatorState eState)
	{
		return eState == eAnimatorState.beaten || eState == eAnimatorState.parry || eState == eAnimatorState.up;
	}
}
