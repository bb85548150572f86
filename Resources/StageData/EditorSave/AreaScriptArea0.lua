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
end

function eventMain_FactoryBossWin()
	SetFlag("BOSS01_WIN", 1)
end
