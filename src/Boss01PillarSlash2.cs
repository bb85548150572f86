/*
 * Drops a series of lava blocks near the player for Boss01. After a 30-frame start wait it spawns
 * one EnemyLavaBlock, waits intervalTime frames, and loops back to spawn again until count reaches
 * zero, then calls the boss's LavaSpoutEnd. A powered-up boss drops 12 blocks every 9 frames
 * instead of 4 every 17. The constructor sets WaitAI, and it is cleared once the remaining count
 * is 5 or less, so the boss can act while later blocks still fall.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class Boss01PillarSlash2 : FieldObject
{
	private enum SequenceStep
	{
		Start, // 開始の初期化
		Wait, // 開始待ち
		Spout,// 溶岩噴出
		SpoutWait, // 溶岩噴出待ち
		Stop, // 停止
		End,
	};
	private Boss01 enemy = null;
	private SequenceStep sequenceStep = SequenceStep.Start;

	private Frame timer = new Frame(0);

	private float plPosX;

	int startWaitTime = 30;
	int intervalTime;
	int fallWaitTime;
	int count;
	bool isFirst;
	bool isAllNano;

	public Boss01PillarSlash2(Boss01 shooter, bool isFirst = false, bool isAllNano = false)
	{
		shooter.characterManager.Player.fieldObjectManager.Add(this);

		this.enemy = shooter;
		this.enemy.WaitAI = true;
		intervalTime = (enemy.IsPowerUp ? 9 : 17);
		count = (enemy.IsPowerUp ? 12 : 4);
		this.isAllNano = isAllNano;
		if (!isAllNano)
		{
			this.isFirst = isFirst;
		}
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
					timer.Set(startWaitTime);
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
					timer.Set( intervalTime );
					// The player's x is read again for each block, so later blocks follow the
					// player's movement.
					plPosX = enemy.PlayerInfo.GetPlayerPosition().x;
					SetSpoutLava(count);
					sequenceStep++;
					break;

				// 溶岩噴出終了
				case SequenceStep.SpoutWait:
					// With 4 blocks this holds on the first wait, so the boss is freed at once;
					// with 12 it holds only after seven decrements.
					if( count <= 5 )
					{
						enemy.WaitAI = false;
					}
					if (--timer <= 0)
					{
						if( --count > 0 )
						{
							sequenceStep--;
						}
						else
						{
							timer.Set( fallWaitTime );
							sequenceStep++;
						}
					}
					break;

				// 停止
				case SequenceStep.Stop:
					if (--timer <= 0)
					{
						enemy.WaitAI = false;
						enemy.LavaSpoutEnd();
						sequenceStep++;
					}
					break;
			}
			yield return null;
		}
	}

	private void SetSpoutLava(int count)
	{
		int range = 3;

		if (enemy.IsPowerUp)
		{
			// Only a powered-up boss alternates, widening the scatter to 6 on even counts.
			if (count % 2 == 0)
			{
				range = 6;
			}
			else
			{
				range = 3;
			}
		}

		// The int overload of Random.Range excludes its max, so a range of 3 gives offsets -3 to
		// 2; a player at x 6 with offset 2 gives 8, which is clamped to 7.5.
		new EnemyLavaBlock(enemy, new Vector3(0, 7f, 0.1f), Mathf.Clamp(plPosX + UnityEngine.Random.Range(-range, range), -7.5f, 7.5f), false);
	}
}
