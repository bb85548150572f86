/*
 * Base for per-enemy modules: it holds the owning enemy and a one-way initialize-done flag, and
 * provides no-op initialize (returns true) and update hooks.
 */
using UnityEngine;

public class EnemyModuleBase : ICharacterModule
{
	public EnemyModuleBase( EnemyBase enemy )
	{
		Enemy				= enemy;
	}
	
	protected EnemyBase Enemy
	{
		get;
		private set;
	}
	public bool			IsEndInitialize		{ get; private set; }

	//初期化終了フラグを立てる
	public void SetInitializeEndFlag()
	{
		IsEndInitialize	= true;
	}

	//モジュールの初期化
	public virtual bool InitializeModule()
	{
		return true;
	}

	public virtual void UpdateModule()
	{
	}
}
