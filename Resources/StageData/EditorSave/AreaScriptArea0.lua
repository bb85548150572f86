function sign_00()
	SysMsg("EV_SIGN_00")
	CloseMsg()
end

function event_00()
	Talk("DR", "EV_TALK_00")
	if YesNo() then
		SetFlag("EVENT_00", 1)
		PlayWwiseEvent("PLAY_SE_SWITCH_PUSH")
	end
	CloseMsg()
end

function data_00()
	SysMsg("EV_DATA_00")
	CloseMsg()
	GetSkill("SKILL_ATTACK_00")
	GetSkill("SKILL_RECALL_00")
	GetSkill("SKILL_LOCK_00")
	GetSkill("SKILL_BLADE_00")
	GetSkill("SKILL_JAVELIN_00")
	GetSkill("SKILL_DRILL_00")
	GetSkill("SKILL_TIMEWARP_00")
	SetFlag("DATA_00", 1)
end

function eventMain_FactoryBossWin()
	SetFlag("BOSS01_WIN", 1)
end
