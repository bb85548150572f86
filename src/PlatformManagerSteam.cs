/*
 * Steam platform process in which PickupUser only sets a request flag, and the endless Update loop
 * consumes that flag on its next pass and raises onPickupEnd with success.
 */
using System.Collections;
using UnityEngine;

public class PlatformManagerSteam : PlatformManager {
	bool pickupRequest;	// ユーザー情報を取得するリクエストフラグ

	public PlatformManagerSteam(string processName) : base(processName) {
	}

    public override event OnPickupEnd onPickupEnd;

    public override void PickupUser() {
		pickupRequest = true;
	}

	protected override IEnumerator Update() {
		while(true) {
			// ユーザー情報をピックアップするリクエストを処理する
			if(pickupRequest) {
				// The flag is cleared before the callback, so several PickupUser calls made within
				// one frame produce a single event.
				pickupRequest = false;
				if (onPickupEnd != null) {
					onPickupEnd(true);
				}
			}

			yield return null;
		}
	}
}
