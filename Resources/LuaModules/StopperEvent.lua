-- Stopper
function StopperMes()
	SysMsg("EV_STOPPER")
	CloseMsg()
end
