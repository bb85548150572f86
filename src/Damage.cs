/*
 * Carries the parameters of one hit: attack kind, strength, block-breaking size, attacker, contact
 * and velocity. The nested Response holds what the receiver reports back. GetImpactVelocity
 * derives a knockback vector from the attacker's facing.
 */
using UnityEngine;
using Box2D;

public class Damage {
    //ダメージタイプ
    public enum Type {
        Normal,
        Explosion,
        Sword,
        Gun,
        Drill,
    };

    //ダメージ強度
    public enum Power {
        /// <summary>
        /// None is -1, so SS through X take the values 0 to 4.
        /// </summary>
        None=-1,
        SS,
        S, 
        M,
        L,
        X
    }

    static readonly float defaultPower = 5;

    public Damage() {
        AttackType = Type.Normal;
        Size = Stock.Size.None;
        AttackPower = Power.None;
        Attacker = null;
    }

    // 攻撃タイプ
    public Type AttackType { get; set; }

    // 破壊力
    public Power AttackPower { get; set; }

    // ブロック破壊力
    public Stock.Size Size { get; set; }

    // 攻撃者
    public CharacterBase Attacker { get; set; }

    public b2Contact Contact { get; set; }
    public b2Vec2 LinearVelocity { get; set; }

    /// <summary>
    /// 攻撃者から受ける力。
    /// </summary>
    public b2Vec2 GetImpactVelocity(float powerScale = 1) {
        // Both components equal 5 × powerScale, and x takes the sign of the attacker's facing.
        // With scale 2 and a left-facing attacker the result is (-10, 10); with no attacker it is
        // (0, 0).
        float power = defaultPower * powerScale;
        if(Attacker)      
            return new b2Vec2(
                Attacker.FrontDir == CharacterBase.Dir.Left ? -power : power,
                power);
        else
            return new b2Vec2(0, 0);
    }

    public class Response {
        public Response() {
            IsBlock = false;
            IsTrialStrength = false;
            CrashSize = Stock.Size.None;
        } 

        /// <summary>
        /// 盾によるブロックの有無
        /// </summary>
        public bool IsBlock { get; set; }

        /// <summary>
        /// 試練の装備効果等により強度を増す必要があるか
        /// </summary>
        public bool IsTrialStrength { get; set; }

        /// <summary>
        /// 壊れた過去サイズ
        /// </summary>
        public Stock.Size CrashSize { get; set; }

        /// <summary>
        /// ブロック残骸用
        /// </summary>
        public PieceBreakData PieceBreakData { get; set; }
        
    }
}
