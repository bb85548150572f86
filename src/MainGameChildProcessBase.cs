/*
 * Base for processes placed under the main game process. It keeps the SceneDecoder used to load
 * stage prefabs and offers an overridable hook for custom collision component types, which
 * defaults to none.
 */
using UnityEngine;

/// MainGameProcessの子として置かれるプロセスの規定
/// InitializeとUpdateは必ずMainGameProcessのInitializeとUpdate内で動かします
/// Pause中は動きません
public class MainGameChildProcessBase : ProcessBase
{
  /// コンストラクタ
  public MainGameChildProcessBase(string processName, SceneDecoder sceneDecoder)
    : base(processName)
  {
    this.SceneObjectDecoder = sceneDecoder;
  }

  /// ステージデータからのPrefabLoader
  protected SceneDecoder SceneObjectDecoder
  {
    get;
    private set;
  }

  /// 独自コリジョン用の型を作る。片方の型を使う。
  public virtual System.Type[] GetCollectinoComponentType()
  {
    /// nullの場合は最終的にGameObjectベースになる
    return null;
  }
}
