/*
 * Shows a stock ball by building, for each of the four sizes, an idle effect, a background and an
 * attack trail under one render root, then switching on only the set that matches the current
 * size. OnAdd and OnRemove refresh the visuals and update each object's nanomachine flag. Attack
 * start and end toggle the matching trail, and Destroy plays a sound when a non-empty ball is torn
 * down rather than changed.
 */
using UnityEngine;
using System;

/// <summary>
/// 通常のボール構造物
/// </summary>
public class StockBall : AttackableStock
{
	/// <summary>
	/// Indexed by EffectSize, whose values 0 to 3 match Stock.Size from SS to L.
	/// </summary>
	private GameObject[] idleEffect = new GameObject[(int)EffectSize.Count];
	private GameObject[] backGround = new GameObject[(int)EffectSize.Count];
	private ParticleSystem[] attackEffect = new ParticleSystem[(int)EffectSize.Count];
	private GameObject effectRoot;

	enum EffectSize
	{
		SS = 0,
		S = 1,
		M = 2,
		L = 3,
		Count = 4
	}

	/// <summary>
	/// Refilled with SetMax at the start of each attack.
	/// </summary>
	private AttackRecallPower recallPower = new AttackRecallPower(1);

	/// <summary>
	/// rootName and layer are ignored; the two-argument constructor always supplies its own.
	/// </summary>
	public StockBall(
	PhysicsObjectManager physicsObjectManager,
	Player player,
	string rootName,
	PhysicsObject.CollisionFilterType layer
	)
	: this(physicsObjectManager, player)
	{
	}

	public StockBall(
		PhysicsObjectManager physicsObjectManager,
		Player player
	)
		: base(physicsObjectManager, player, "StockBall", PhysicsObject.CollisionFilterType.FALL_OBJ_GRP)
	{
		IsControlPlayer = true;
	}

	protected override void CreateRootObject(PhysicsObjectManager physicsObjectManager, string rootName, PhysicsObject.CollisionFilterType layer)
	{
		base.CreateRootObject(physicsObjectManager, rootName, layer);

		effectRoot = new GameObject("RenderRoot");
		effectRoot.transform.parent = this.RootObject.transform;
		effectRoot.transform.position = Vector3.zero;

		string[] idleObjectName = { "pl_stock_s_o", "pl_stock_s_o", "pl_stock_m_o", "pl_stock_l_o" };

		string[] effectName = { "pl_attack_trail_o", "pl_attack_trail_s_o", "pl_attack_trail_m_o", "pl_attack_trail_l_o" };


		string[] backName = { "katamari_ss_00", "katamari_s_00", "katamari_m_00", "katamari_l_00" };

		for (int i = 0; i < (int)EffectSize.Count; i++)
		{
			idleEffect[i] = player.effect.Instantiate(idleObjectName[i], effectRoot.transform.position);
			idleEffect[i].transform.parent = effectRoot.transform;

			backGround[i] = player.effect.Instantiate(backName[i], effectRoot.transform.position);
			backGround[i].transform.parent = effectRoot.transform;
			// Each background is placed at z 1.2, behind the idle effect.
			backGround[i].transform.position = new Vector3(0.0f, 0.0f, 1.2f);

			attackEffect[i] = player.effect.InstantiateInChild(effectName[i], effectRoot.transform).GetComponentInChildren<ParticleSystem>();
		}

		// Everything starts hidden; RefleshEffectSize then shows the set for the current size.
		SetAttackEffectEnable(false);
		SetActiveAllBackGround(false);
		SetActiveAllEffect(false);

		RefleshEffectSize();
	}

	public override void Update()
	{
		base.Update();

		if (this.IsDestroyed == false)
		{
			var pos = effectRoot.transform.position;
			// The render root is pinned to z -1 every update while the body moves it in x and y.
			pos.z = -1.0f;

			effectRoot.transform.position = pos;
		}
	}

	public void ResetRecallPower()
	{
		recallPower.SetMax();
	}

	override public void StartAttack()
	{
		base.StartAttack();

		this.ResetRecallPower();

		// All trails are turned off, then only the one for the current size is turned on.
		this.SetAttackEffectEnable(false);
		this.SetAttackTraile();

		if (this.StockSize == Stock.Size.SS)
		{
			// The SS background is shown only during an attack, because RefleshEffectSize never
			// shows an SS set.
			backGround[0].SetActive(true);
		}
	}

	void SetAttackTraile()
	{
		switch (this.StockSize)
		{
			case Stock.Size.SS:
				this.attackEffect[(int)EffectSize.SS].enableEmission = true;
				break;
			case Stock.Size.S:
				this.attackEffect[(int)EffectSize.S].enableEmission = true;
				break;
			case Stock.Size.M:
				this.attackEffect[(int)EffectSize.M].enableEmission = true;
				break;
			case Stock.Size.L:
				this.attackEffect[(int)EffectSize.L].enableEmission = true;
				break;
			default:
				break;
		}
	}


	override public void EndAttack()
	{
		base.EndAttack();
		SetAttackEffectEnable(false);

		if (backGround[0])
		{
			backGround[0].SetActive(false);
		}
	}

	void SetAttackEffectEnable(bool isEnable)
	{
		for (int i = 0; i < (int)EffectSize.Count; ++i)
		{
			if (attackEffect[i])
			{
				this.attackEffect[i].enableEmission = isEnable;
			}
		}
	}

	override protected void OnAdd(PhysicsObject stock)
	{
		// Runs after the object is added, so a count of 1 means this is the first object and the
		// creation sound plays.
		if (IncludeObject.Count <= 1)
		{
			SoundManager.PosEvent(AK.EVENTS.PLAY_SE_PLAYER_STOCKCREATE, this.PhysicsObject.gameObject);
		}

		base.OnAdd(stock);

		RefleshEffectSize();

		// Every fourth object counted is flagged as a nanomachine: counts 4, 8, 12 and 16.
		stock.dropPieceParam.isNanomachine = this.StockCount % 4 == 0 ? true : false;
		CombineBase.SetNanoMachineTexture(stock.gameObject);
	}

	override protected void OnRemove(PhysicsObject stock)
	{
		base.OnRemove(stock);
		RefleshEffectSize();

		// On removal the flag reverts to whether the object itself has a nanomachine.
		stock.dropPieceParam.isNanomachine = stock.stockParam.nanomachine.IsHaveNanomachine;
		CombineBase.SetNanoMachineTexture(stock.gameObject);
	}

	void RefleshEffectSize()
	{
		SetActiveAllEffect(false);
		SetActiveAllBackGround(false);

		// SS and None show no idle effect or background.
		switch (StockSize)
		{
			case Size.S:
				idleEffect[(int)EffectSize.S].SetActive(true);
				backGround[(int)EffectSize.S].SetActive(true);
				break;
			case Size.M:
				idleEffect[(int)EffectSize.M].SetActive(true);
				backGround[(int)EffectSize.M].SetActive(true);
				break;
			case Size.L:
				idleEffect[(int)EffectSize.L].SetActive(true);
				backGround[(int)EffectSize.L].SetActive(true);
				break;
		}
	}

	void SetActiveAllEffect(bool isActive)
	{
		foreach (var ef in idleEffect)
		{
			ef.SetActive(isActive);
		}
	}

	void SetActiveAllBackGround(bool isActive)
	{
		foreach (var ef in backGround)
		{
			ef.SetActive(isActive);
		}
	}

	public override void Destroy(bool isChange = true)
	{
		// The disable sound plays only for a full teardown, such as DestroyAllStock's
		// Destroy(false), of a ball that still holds objects.
		if ((isChange == false) && (0 < IncludeObject.Count))
		{
			SoundManager.PosEvent(AK.EVENTS.PLAY_SE_PLAYER_STOCKDISABLE, this.PhysicsObject.gameObject);
		}

		base.Destroy(isChange);
	}
}
