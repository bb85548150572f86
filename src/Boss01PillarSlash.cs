/*
 * Runs a scripted lava-pillar attack for Boss01 as a per-frame coroutine that moves through a
 * fixed sequence. It waits 60 frames, then raises three spout effects whose height grows over 60
 * frames. Next it spawns three lava splashes with explosions lasting 120 frames, then spawns three
 * block objects and destroys every effect it created. The constructor registers the object with
 * the player's field object manager and sets the boss's WaitAI, and only the Stop step clears it,
 * so the boss is held for the whole sequence. The spawn helpers fill both effect lists, and Stop
 * destroys their contents.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static UnityEngine.Object;

public class Boss01PillarSlash : FieldObject
{
	private enum SequenceStep
	{
		Start, // 開始の初期化
		Wait, // 開始待ち
		Spout,// 溶岩噴出
		SpoutWait, // 溶岩噴出待ち
		LandHit, // 着弾処理
		LandWait, // 着弾待ち
		Stop, // 停止
		End,
	};
	private Boss01 enemy = null;
	/// <summary>
	/// Each case advances with ++, so the enum order is the run order; End has no case, so once it
	/// is reached the loop only yields.
	/// </summary>
	private SequenceStep sequenceStep = SequenceStep.Start;

	// 溶岩オブジェクトのリスト
	private List<GameObject> effectList = new List<GameObject>();
	private List<GameObject> spoutEffectList = new List<GameObject>();

	private Frame timer = new Frame(0);

	public Boss01PillarSlash(Boss01 shooter)
	{
		shooter.characterManager.Player.fieldObjectManager.Add(this);
		this.enemy = shooter;
		this.enemy.WaitAI = true;
	}

	protected override IEnumerator Update()
	{
		// ループ
		while ( true )
		{
			switch( sequenceStep )
			{
				// 開始
				case SequenceStep.Start:
					timer.Set(60);
					sequenceStep++;
					break;
				
				// 開始待ち
				case SequenceStep.Wait:
					if (--timer <= 0)
					{
						sequenceStep++;
					}
					break;
				// 溶岩噴出
				case SequenceStep.Spout:
					// 溶岩噴出
					SetSpoutLava(3);
					timer.Set(60);
					sequenceStep++;
					break;

				// 溶岩噴出終了
				case SequenceStep.SpoutWait:
					// The timer is passed before its decrement, so the height fraction runs from 0
					// at timer 60 up to 59/60 at timer 1.
					UpdateSpoutLavaScale(timer, 60);
					if (--timer <= 0)
					{
						sequenceStep++;
					}
					break;

				// 着弾
				case SequenceStep.LandHit:
					SetLava( 3, 120 );
					timer.Set(120);
					sequenceStep++;
					break;

				// 着弾待ち
				case SequenceStep.LandWait:
					if (--timer <= 0)
					{
						sequenceStep++;
					}
					break;

				// 停止
				case SequenceStep.Stop:
					SetBlock( 3 );

					foreach( GameObject effect in effectList )
					{
						Destroy(effect);
					}

					foreach( GameObject effect in spoutEffectList )
					{
						Destroy(effect);
					}

					enemy.WaitAI = false;
					sequenceStep++;
					break;
			}
			yield return null;
		}
	}

	private void SetSpoutLava(int count)
	{
		// posX steps through -50, 0 and 50 and is used as an angle, giving the three spouts z
		// rotations of 130, 180 and 230 degrees.
		float posX = -50;
		for (int i = 0; i < count; i++)
		{
			GameObject Lava = MainGamePersistData.Field.FieldEffectManager.GetEffect( "Prefabs/Effect/Gimmick/ge_lift_idle_o" );
			Lava.transform.position = new Vector3( 0, 6f, -0.5f );
			Lava.transform.rotation = Quaternion.Euler(0, 0, posX + 180);
			Lava.SetActive(false);
			Lava.GetComponent<Animator>().enabled = true;

			GameObject yScale = Lava.transform.FindChild("Yscale").gameObject;
			// The height child starts at zero Y scale while the effect is inactive, so the spout
			// shows nothing until UpdateSpoutLavaScale grows it.
			yScale.transform.localScale = new Vector3(1f, 0, 1f);
			Lava.SetActive( true );
			Lava.GetComponent<Animator>().Play("lift_model_on");
			spoutEffectList.Add( Lava );
			posX += 50;
		}
	}

	private void UpdateSpoutLavaScale(float time, float max)
	{

		float prcnt = (max - time) / max;
		int i = 0;
		foreach (GameObject effect in spoutEffectList)
		{
			GameObject yScale = effect.transform.FindChild("Yscale").gameObject;
			// Index 1 is the middle, upright spout, which grows to 1.1, while the two tilted outer
			// ones grow to 1.7; at timer 30 the fraction is 0.5, giving 0.55 and 0.85.
			yScale.transform.localScale = new Vector3(1f, prcnt * (i == 1 ? 1.1f : 1.7f), 1f);
			i++;
		}
	}

	private void SetLava(int count, int time)
	{
		// Centres count objects 8 units apart: for 3, posX starts at -8, so they sit at -8, 0 and
		// 8.
		float posX = -( count - 1 ) * 4;
		for (int i = 0; i < count; i++)
		{
			Vector3 pos = new Vector3(posX, -1, -1);
			GameObject Lava = MainGamePersistData.Field.FieldEffectManager.GetEffect("Prefabs/Effect/Gimmick/ge_lift_splash_base_o"
				, pos
				, Quaternion.identity);

			EnemyExplosion effect = new EnemyExplosion(enemy, pos, Stock.Size.S, time, false);

			effectList.Add(Lava);
			posX += 8;
		}
	}

	private void SetBlock(int count)
	{
		float posX = -( count - 1 ) * 4;
		for (int i = 0; i < count; i++)
		{
			Vector3 pos = new Vector3(posX, 0, 0);
			GameObject Lava = MainGamePersistData.Field.FieldEffectManager.GetEffect("Prefabs/Character/Boss01Block"
			 	, pos
			 	, Quaternion.identity);

			foreach( Transform LavaChild in Lava.transform )
			{
				// Each child's PhysicsObject is registered with the boss's physics manager before
				// PieceCombine.Initialize receives that same manager.
				enemy.physicsObjectManager.AddPhysicsObject( LavaChild.GetComponent<PhysicsObject>() );
			}

			PieceCombine combine = Lava.GetComponent<PieceCombine>();
			combine.Initialize( true, enemy.physicsObjectManager );

			posX += 8;
		}
	}
}
