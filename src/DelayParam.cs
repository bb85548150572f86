/*
 * Holds a value and a flag that SetValue raises and only ClearTmp lowers; GetValue always returns
 * the latest value.
 */
using UnityEngine;
public class DelayParam<ParamType> {
	ParamType value;

	public DelayParam(ParamType value) {
		this.value = value;
	}

	public bool haveTmpValue {
		get; private set;
	}

	public void SetValue(ParamType value) {
		this.value = value;
		haveTmpValue = true;
	}

	public ParamType GetValue() {
		return value;
	}

	public void ClearTmp() {
		haveTmpValue = false;
	}
}
