/*
 * Drives one drill shot fired by a player. The constructor builds a sensor box ahead of and above
 * the shooter and launches it horizontally. Once physics is initialised it registers for contacts
 * and attack events. The first solid contact slows it to digging speed and starts a frame
 * countdown that piece hits and attacks refresh. The Update coroutine waits for initialisation,
 * then for a hit or recall, then for the countdown to end or a recall, and finally plays the break
 * sound and effect, fades the particles and destroys the physics object.
 */
using UnityEngine;
using System.Collections;
using Box2D;

/// <summary>
/// ドリル発射用バレット
/// </summary>
public class DrillBullet : FieldObject, IBeginContactB2D {

	// ドリルの物理演算関連Obj
	private GameObject			gameObject;

	// 物理演算コンポ    
	private PhysicsObject		physicsObject;

	// 物理演算はじめのフラグ
	private bool isInitializedPhysics = false;

	// 障害物に当たったフラグ
	private bool isHit = false;


    /// <summary>
    /// 撃ったプレイヤー
    /// </summary>
    private Player player;

	// バレットの名前
    private string bulletName = "DrillBullet";


    // ドリルの長さ
	private static readonly Vector2 bulletSize	= new Vector2(2.0f, 1.5f);

    // 射出スピード
	private static readonly float shootSpeed	= 20.0f;

    // 掘削スピード
    private static readonly float digSpeed = 6.0f;

	// 攻撃継続フレーム
    private Frame AttackContinueFrame = new Frame(0);

    // 攻撃継続フレーム最大値
	private static readonly 
        int AttackContinueFrameMax = 15;

    // ドリルの手持ち部分の高さ(初位置)
    private static readonly float ShootHeight = 1.0f;


    ///　ドリルのパーティクル
    private ParticleSystem trailEffect;

    ///　ドリルのパーティクルのRootオブジェクト
    private GameObject trailEffectRoot;


    /// <summary>
    /// ドリルエフェクト
    /// </summary>
    private ParticleSystem diggingEffect;

    /// <summary>
    /// ドリルエフェクトRootオブジェクト
    /// </summary>
    private GameObject diggingEffectRoot;



    private Vector2 frontDir;
    public Vector2 FrontDir
    {
        get { return frontDir;}
        private set { frontDir = value; }
    }

	private bool isFirstAttack = true;

    /// <summary>
    /// リコールされたか
    /// </summary>
    private bool isRecalled = false;



	/// <summary>
	/// ドリルバレット作成
	/// </summary>
	/// <param name="shooter">射出したエンティティのオブジェクト</param>
	/// <param name="physicsObjectManager">物理演算のManager</param>
    /// <param name="shooterPos">射出したエンティティのPosition</param>
    /// <param name="dir">射出方向</param>
    public DrillBullet(Player shooter, 
		PhysicsObjectManager physicsObjectManager, 
		Vector3 shooterPos, 
		Vector2 dir)
    {
        // frontDir is stored before Create because the effect rotations and the left-facing flip
        // read it.
        this.frontDir = dir;

        this.player	= shooter;
        
        // After creation the shot moves at 20 times dir.x along x with no vertical speed, since
        // dir.y never affects velocity.
        Create(physicsObjectManager, ref shooterPos, ref this.frontDir);

        // 弾を飛ばす
        this.physicsObject.LinearVelocity = new b2Vec2(frontDir.x * shootSpeed, 0);
    }
        
	/// <summary>
	/// ドリルバレット作成
	/// </summary>
	/// <param name="physicsObjectManager">物理演算のManager</param>
	/// <param name="shooterPos">射出したエンティティの位置(参照)</param>
	/// <param name="dir">射出方向(参照)</param>
	private void Create(PhysicsObjectManager physicsObjectManager, 
						ref Vector3 shooterPos, 
						ref Vector2 dir) {
		// 物理演算用Objectを作成
		CreatePhysicsObject(physicsObjectManager);

		// 当たり判定の長さ
		SetFixtureParam(this.gameObject, bulletSize);

		// 物体のパラメータ指定
		this.SetBodyParam();

		// 実際に物理演算させる座標指定
		InitializePosition(shooterPos, ref dir);

        
        // The object is registered with the manager only after its size, gravity and position are
        // set.
        physicsObjectManager.AddPhysicsObject(this.physicsObject);

		// ドリル回転音再生
		SoundManager.PosEvent(AK.EVENTS.PLAY_SE_PLAYER_DRILL_SPIN, this.physicsObject.gameObject);

        // ドリル着火エフェクト
        this.trailEffectRoot = this.player.effect.InstantiateInChild("pl_drill_fire_o", this.gameObject.transform, Quaternion.Euler(0, (this.frontDir.x > 0)? 0:180, 0));
        // The trail and shoot effects are turned 180 degrees about y when firing left.
        this.trailEffect = this.trailEffectRoot.GetComponentInChildren<ParticleSystem>();

        this.player.effect.Instantiate("pl_drill_shoot_o", this.gameObject.transform.position, Quaternion.Euler(0, (this.frontDir.x > 0) ? 0 : 180, 0));

		// 進行方向が左なら半回転
        if(0 > this.frontDir.x) {
			// A negative y scale mirrors the drill for leftward shots, together with the body
			// angle of PI set in InitializePosition.
			this.gameObject.transform.localScale = new Vector3(1, -1, 1);
        }
	}


	/// <summary>
	/// ドリル物理演算Obj作成
	/// </summary>
	/// <param name="physicsObjectManager">物理演算Manager</param>
    private void CreatePhysicsObject(PhysicsObjectManager physicsObjectManager)
    {
        // The bullet owns this new GameObject, and the rendering prefab is attached as a child at
        // its origin.
        this.gameObject = new GameObject(this.bulletName);

        var child = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Busou/DrillRender")) as GameObject;
        child.transform.parent = this.gameObject.transform;
        child.transform.localPosition = Vector3.zero;

		// ドリルとの接触判定Objを作成 BoxFixture
        this.physicsObject = physicsObjectManager.CreatePhysicsObject<BoxFixtureB2D>
            (this.gameObject, PhysicsObject.CollisionFilterType.PLAYER_BULLET);

		// 物理演算用Objの初期化ハンドラ取得
        physicsObject.OnInitialized += this.OnInitializedPhysicsObject;

        var rcv = physicsObject.gameObject.AddComponent<DrillBulletReceiver>();
        rcv.SetDrillBullet(this);
    }



	/// <summary>
	/// 座標セット
	/// </summary>
    /// <param name="shooterPos">射出したエンティティの乗せる(参照)</param>
    /// <param name="dir">射出方向(参照)</param>
    private void InitializePosition(Vector3 shooterPos, ref Vector2 dir)
    {
        // Example: a shooter at (3, 0) firing right with dir.x 1 places the drill at (4, 1).
        Vector3 pos = shooterPos; // キャストするエンティティの場所を基準に

		// 手持ち位置分上に
		pos.y += DrillBullet.ShootHeight;

		// 前方位置に
        pos.x += dir.x;

        // 物理演算用Objブロックに位置を適用
        this.physicsObject.transform.position = pos;


		// x方向が進む方向ならそのまま
        //物理演算用ドリルの角度補正
        if(dir.x < 0) {
            this.physicsObject.Angle = Mathf.PI;	// 180度回転
        }

    }

	/// <summary>
	/// BodyParamセット
	/// </summary>
    private void SetBodyParam()
    {
        // Bodyの設定
        var body = this.physicsObject.GetComponent<BodyB2D>();
        // A gravity scale of zero keeps the shot level in flight.
        body.GravityScale = 0;
    }


	/// <summary>
	/// 当たり判定Param指定
	/// </summary>
	/// <param name="rootObject">対象物理演算Obj</param>
	/// <param name="size">サイズ</param>
	private void SetFixtureParam(GameObject rootObject, Vector2 size)
    {
		// コライダーにフック
        var collider = rootObject.GetComponent<BoxFixtureB2D>();

		// 判定パラメータ
        collider.Size		= size;
        collider.Restitution	= 0;
        // The fixture is also made a sensor, so it passes through pieces and only reports
        // overlaps.
        collider.Friction		= 1f;

		// 当たり判定に際しピースを貫通させオーバーラップのみ検出するように
        collider.IsSensor		= true;
    }


	/// <summary>
	/// 物理演算用Objの初期化完了後のコールバック
	/// </summary>
	private void OnInitializedPhysicsObject(PhysicsObject obj)
    {
        // This flag releases WaitPhysicsInitialize. The contact and attack hooks are added only
        // once physics is ready.
        this.isInitializedPhysics = true;

        // 当たり判定のコールバックを登録
        this.physicsObject.AddBeginContact(this);

        //攻撃判定に反応する処理適用の処理に移る
        var attacker = physicsObject.gameObject.AddComponent<AttackerObject>();
        attacker.OnAttackEvent += this.OnAttackEvent;

        attacker.Initialize();
    }



	public void BeginContact(b2Contact contact) {

		// 衝突相手のpiziオブジェクト取得
		var otherFix				= 
            this.physicsObject.GetOtherFixture(contact);

		// 相手を探る(targetPiece)
		PhysicsObject targetPiece	= otherFix.PhysicsObject;

        //貫通は掘削判定に入らない(あたり判定無視している相手なら)
        if(otherFix.IsSensor) {
            // Overlaps with sensor fixtures are ignored and change neither the hit flag nor the
            // speed.
            return;
        }

		//攻撃継続F初期化
        PieceCombine pieceCombine = targetPiece.GetComponent<PieceCombine>();
        // Only contacts with a PieceCombine reset the countdown to 15. Any other solid contact
        // still sets isHit and drops the speed to 6 times dir.x.
        if(pieceCombine) {
            AttackContinueFrame.Set(AttackContinueFrameMax);
        }

		// 横向きに速度適用
        physicsObject.LinearVelocity = new b2Vec2(FrontDir.x * digSpeed, 0);

        // 何かしらにあたったフラグオン
		this.isHit = true;
    }    
    
    private void OnAttackEvent(b2Contact contact, IDamageResponder responder) {
        // ダメージ作成
        var damage = new Damage();
        damage.Contact			= contact;
        damage.LinearVelocity	= physicsObject.LinearVelocity;
        damage.Size				= Stock.Size.SS;
        damage.AttackType		= Damage.Type.Drill;
        damage.Attacker			= this.player;

        // 攻撃実行
        Damage.Response response;
        responder.SetDamage(damage, out response);
         
        // 攻撃継続F設定
        AttackContinueFrame.Set(AttackContinueFrameMax);

        // ドリル系効果実行
        if(response.PieceBreakData != null) {
            ApplyDrillEffect(response.PieceBreakData, this.FrontDir);
        }

	    // The digging sound and effect start on the first attack event only, and the effect is
	    // parented to the bullet so it follows it.
	    if(this.isFirstAttack == true)
	    {
		    SoundManager.PosEvent(AK.EVENTS.PLAY_SE_PLAYER_DRILL_DIGGING, this.physicsObject.gameObject);

            // 掘削エフェクト再生
            this.diggingEffectRoot = this.player.effect.InstantiateInChild("pl_drill_digging_o", this.gameObject.transform, Quaternion.Euler(0, (this.frontDir.x > 0) ? 0 : 180, 0));

            this.diggingEffect = this.diggingEffectRoot.GetComponentInChildren<ParticleSystem>();

            this.isFirstAttack = false;
	    }


    }
    
    /// <summary>
    /// ドリル系の効果を与えます
    /// </summary>
    private static void ApplyDrillEffect(PieceBreakData breakData, Vector2 frontDir) {
        // Combined blocks get a DrillCombinePhysicsEffect, and dropped objects get a
        // DrillPiecePhysicsEffect aimed along the shot direction.
        foreach(PieceCombine pieceCombine in breakData.pieceCombineList) {
            pieceCombine.PhysicsObject.AddEffect(
                new DrillCombinePhysicsEffect());
        }
        foreach(PhysicsObject dropObj in breakData.dropObjectList) {
            dropObj.AddEffect(
                new DrillPiecePhysicsEffect(frontDir)); 
        }
    }

    // 更新
    protected override System.Collections.IEnumerator Update() {

        // まずは物理演算の初期化まで待機
        yield return new EnumerateUpdate(WaitPhysicsInitialize());

        // 物理演算され別の物に当たったらドリル演出にしていく
        yield return new EnumerateUpdate(Attack());
        
        yield return null;
    }

    // 物理演算待機処理
    private IEnumerator WaitPhysicsInitialize() {
        // Polls once per frame until OnInitializedPhysicsObject sets the flag.
        while(!this.isInitializedPhysics) {
            yield return null;
        }
    }

    //攻撃判定系
    private IEnumerator Attack() {
        
        // First phase: idle until the first solid contact or a recall.
        while(this.isRecalled == false && this.isHit == false) {
            yield return null;
        }

        // Second phase: the counter drops once per frame while it is positive. Contacts and
        // attacks reset it to 15, so digging goes on until 15 frames pass with none of them or a
        // recall happens.
        while(this.AttackContinueFrame.IsPositive && this.isRecalled == false) {
            this.AttackContinueFrame -= 1;
            yield return null;
		}

		// Both end sounds and the break effect play whether the countdown ran out or the drill was
		// recalled.
		SoundManager.PosEvent(AK.EVENTS.PLAY_SE_PLAYER_DRILL_STOP, this.physicsObject.gameObject);

        SoundManager.PosEvent(AK.EVENTS.PLAY_SE_PLAYER_DRILL_CORRUPT, this.physicsObject.gameObject);
        this.player.effect.Instantiate("pl_drill_corrupt_o", this.physicsObject.transform.position, Quaternion.Euler(0, (this.frontDir.x > 0) ? 0 : 180, 0));

        EndTrailEffect();
		this.physicsObject.DestroyPhysicsObject();
    }


    /// <summary>
    /// パーティクルエフェクト終了処理
    /// </summary>
    private void EndTrailEffect() {
        // Emission and looping stop on the trail's root particle system and its first child, which
        // must exist. The root is destroyed one second later so live particles can finish.
        if(this.trailEffectRoot) {
            //発生を止めて、1秒後に削除する
            this.trailEffect.enableEmission = false;
            this.trailEffect.loop = false;
            ParticleSystem loopEffect =  this.trailEffect.transform.GetChild(0).GetComponent<ParticleSystem>();
            loopEffect.enableEmission = false;
            loopEffect.loop = false;
            UnityEngine.Object.Destroy(this.trailEffectRoot, 1.0f);
            // Clearing the references makes a second call do nothing.
            this.trailEffectRoot = null;

        }

        if(this.diggingEffectRoot) {
            this.diggingEffect.enableEmission = false;
            // The digging effect is detached from the bullet before its delayed destroy, so it no
            // longer moves with it.
            this.diggingEffectRoot.transform.parent = null;
            UnityEngine.Object.Destroy(this.diggingEffectRoot, 1.0f);
            this.diggingEffectRoot = null;
        }
    }

    public void Recall()
    {
        // A recall takes effect only when the player's skill manager allows it, and the Attack
        // loops see the flag on their next frame.
        if(this.player.skillManager.IsEnableDrillRecall)
        {
            this.isRecalled = true;
        }
    }
}
