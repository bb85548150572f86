-- Common module: put in front of every event script.
function Wait(frame)
	for i = 1, frame do coroutine.yield() end
end

function WaitFade()
	while not IsFadeEnd() do coroutine.yield() end
end

function Talk(face, label)
	TalkStartCore(face, label)
	while not IsTalkEnd() do coroutine.yield() end
end

function SysMsg(label)
	SysMsgStartCore(label)
	while not IsTalkEnd() do coroutine.yield() end
end

function CloseMsg()
	CloseMessageWindowRequest()
	while not IsExitsMessageWindow() do coroutine.yield() end
end

function YesNo()
	CallYesNoWindow()
	while not IsEndYesno() do coroutine.yield() end
	return GetYesNoResult()
end
