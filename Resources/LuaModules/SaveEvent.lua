-- Save point
function FieldSave()
	Save()
end
