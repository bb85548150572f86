-- Called on entering each area (scr_area_change_<area name>).
function scr_area_change_Area0()
	SetFactoryBGMLevel(1)
end

function scr_area_change_Area1()
	SetFactoryBGMLevel(2)
end
