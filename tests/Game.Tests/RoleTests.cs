using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The role's action runs as a coroutine of the engine loop, shared with the other engine tests.
[Collection("engine")]
public class RoleTests
{
	[Fact]
	public void RoleActionTranslateMovesTheRoleOverItsDurationThenCallsBackOnce()
	{
		EngineLoop.Reset();
		GameObject role = new GameObject("role");
		List<object> ended = new List<object>();
		role.AddComponent<IcRoleAction>().Translate(Vector3.zero, new Vector3(4, 0, 8), 0.5f, ended.Add, "done");

		EngineLoop.Frame(0.125f);
		EngineLoop.Frame(0.125f);
		Assert.True((role.transform.position - new Vector3(2, 0, 4)).magnitude < 1e-3f);
		Assert.Empty(ended);
		EngineLoop.Frame(0.125f);
		EngineLoop.Frame(0.125f);
		EngineLoop.Frame(0.125f);
		Assert.Equal(new Vector3(4, 0, 8), role.transform.position);
		Assert.Equal(new object[] { "done" }, ended.ToArray());
	}

	[Fact]
	public void SkillLevelValueGrowsByItsGrowthColumn()
	{
		CSkillInfo info = new CSkillInfo();
		info.m_newAttr[(int)EDynamicActorAttriType.DAMAGE_LOW] = 100;
		info.m_newAttr[(int)EDynamicActorAttriType.DAMAGE_LOW_TMP] = 12;
		info.m_newAttr[(int)eBufferAttr.BUFFER_DURATION] = 3000;
		info.InitTmpAttr();

		Assert.Equal(148, info.GetLevelInfo(5, (int)EDynamicActorAttriType.DAMAGE_LOW));
		// A column without a growth column keeps its base value at every level.
		Assert.Equal(3000, info.GetLevelInfo(5, (int)eBufferAttr.BUFFER_DURATION));
		Assert.Equal(-1, info.GetLevelInfo(0, (int)EDynamicActorAttriType.DAMAGE_LOW));
	}

	[Fact]
	public void AnimatorPlaysTheStateAskedLastWhenAskedBackBeforeTheFrameReadsIt()
	{
		EngineLoop.Reset();
		GameObject knight = (GameObject)Object.Instantiate(Resources.Load("role/knight"));
		IcAnimator animator = knight.AddComponent<IcAnimator>();
		Assert.True(animator.InitAnimator());
		EngineLoop.Frame(0.05f);
		Assert.Equal(eAnimatorState.await, animator.GetState());

		// An attack asked and called off in one frame leaves the role idle.
		animator.SetState(eAnimatorState.atk0);
		animator.SetState(eAnimatorState.await);
		EngineLoop.Frame(0.05f);
		Assert.Equal(eAnimatorState.await, animator.GetState());
	}

	[Fact]
	public void RoleStateChangesOnlyIntoRegisteredStates()
	{
		IcRole role = new IcRole();
		IcRoleStateMachine machine = new IcRoleStateMachine(role);
		machine.AddState(eAnimatorState.await, new IcRoleStateAwait(role));
		machine.AddState(eAnimatorState.atk0, new IcRoleStateAtk0(role));
		machine.SetCurrentState(eAnimatorState.await);
		IcStateParam param = new IcStateParam();

		Assert.True(machine.ChangeState(eAnimatorState.atk0, param));
		Assert.True(machine.IsInState(eAnimatorState.atk0));
		Assert.Equal(eAnimatorState.await, machine.PreviousState().GetState());
		Assert.Same(param, machine.CurrentState().GetOrCreateParam());

		// die was never registered: the change fails and the role stays in atk0.
		Assert.False(machine.ChangeState(eAnimatorState.die, null));
		Assert.True(machine.IsInState(eAnimatorState.atk0));
	}

	[Fact]
	public void LoadedTrapKeepsTheSightRangeOfItsRow()
	{
		EngineLoop.Reset();
		new GameObject("GameWorld").AddComponent<CGameWorld>();
		EngineLoop.Frame(0.05f);
		Assert.True(CGameWorld.GetItemManager().InitAll());
		Assert.True(CGameWorld.GetRoleManager().InitAll());
		// A trap made as CRoleManager makes one for a trap's row, here the goblin's (0 outside its view cone).
		IcRoleInfo info = CGameWorld.GetRoleManager().FindCreatureTP(2001);
		IcTrap trap = new IcTrap();
		trap.Init(info);
		trap.SetExtraData(new IcEntityData());
		trap.CreateRole();
		for (int i = 0; i < 100 && !trap.IsLoaded(); i++)
		{
			EngineLoop.Frame(0.05f);
		}
		Assert.True(trap.IsLoaded());
		Assert.Equal(info.GetTmpAttr(CRoleDefine.ATTR_SIGHT_RANGE), trap.GetTmpAttr(CRoleDefine.ATTR_SIGHT_RANGE));
	}
}
