function event_01()
	if GetFlag("EVENT_00") == 1 then
		PlayBGM("PLAY_BGM_BOSS01")
	end
end

function event_title()
	SysMsg("PS_MSG_TITLE")
	local yes = YesNo()
	CloseMsg()
	if yes then
		ReturnTitle()
	end
end

function eventMain_FactoryBossWin()
	SetFlag("BOSS01_WIN", 1)
end
