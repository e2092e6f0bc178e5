using UnityEngine;
using Xunit;

// The table test starts the engine loop, so these run with the other engine tests.
[Collection("engine")]
public class RoleTests
{
	[Fact]
	public void RoleTablesLoadThePlayerClasses()
	{
		EngineLoop.Reset();
		new GameObject("GameWorld").AddComponent<CGameWorld>();
		EngineLoop.Frame(0.05f);

		Assert.True(CGameWorld.GetSkillManager().InitAll());
		Assert.True(CGameWorld.GetItemManager().InitAll());
		Assert.True(CGameWorld.GetRoleManager().InitAll());
		IcRoleInfo knight = CGameWorld.GetRoleManager().FindCreatureTP(CRoleDefine.CONST_BASE_KNIGHT);
		Assert.Equal(ERoleType.EROLE_PLAYER, knight.GetPlayerType());
		Assert.Equal(CRoleDefine.METIER_KNIGHT, knight.GetAttr(CRoleDefine.ATTR_METIER_BASE));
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
}
