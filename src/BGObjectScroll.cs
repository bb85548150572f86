/*
 * Places a background object on screen from its stored PutPosition and the camera position,
 * scaling it by depth. WorldToLocalPosition does the forward mapping and LocalToWorldPosition
 * undoes it, and GetObjectScale supplies the matching sprite scale. InitializeParam takes the
 * camera manager and registers the object with the field object manager. After that, every
 * MoveNext advances the endless Action loop one frame. InitializeParam must run before the first
 * MoveNext, because Action reads CameraManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 背景クラス
/// </summary>
public class BGObjectScroll : MonoBehaviour, IFieldObject, IInitializableObject
{
    /// <summary>
    /// カメラ管理
    /// </summary>
    internal CameraManager CameraManager { get; set; }
    /// <summary>
    /// 回転率
    /// </summary>
    public float ZoomRate = 10;
    /// <summary>
    /// Y軸回転率
    /// </summary>
    float yRate = 3;
    /// <summary>
    /// カメラ初期配置場所
    /// </summary>
    float camBaseZ = 5.0f;
    /// <summary>
    ///固定ズーム
    /// </summary>
    public bool IsFixZoom = false;
    /// <summary>
    /// フィールドオブジェクト管理クラス
    /// </summary>
    FieldObjectManager fieldObjectManager;
    /// <summary>
    /// 配置されている位置を返す
    /// </summary>
    public Vector3 PutPosition
    {
        get { return putPosition; }
        set { putPosition = value; }
    }
    /// <summary>
    /// 配置場所情報
    /// </summary>
    Vector3 putPosition;

    /// <summary>
    /// objectPosを基準カメラで見れば、どこに描画されるか
    /// camPos : カメラの中央地点が返ってくる
    /// </summary>
    public Vector3 WorldToLocalPosition(Vector3 position, Vector3 cameraPosition)
    {
        Vector3 ret = position - cameraPosition;
        //ゼットの値が近いほど拡大表示され、遠いほど縮小表示される
        float zoomRate = Mathf.Abs(position.z) + 1.0f;
        // zoomRate is (|z|+1) divided by the camera factor; with z = 2, camera z = 5 and ZoomRate
        // 10, that is 3 / (1 - 0) = 3, and with camera z = 0 it is 3 / 0.5 = 6. The divisor is
        // positive only while camera z stays above camBaseZ - ZoomRate.
        zoomRate = (zoomRate / (1 - (camBaseZ - cameraPosition.z) / ZoomRate));

        //カメラの初期配置地点よりも手前のオブジェクトは当たり判定を大きく取る
        if (position.z > 0)
        {
            //カメラの初期配置値よりもZが大きければ大きく見える
            ret.x /= zoomRate;
            // Objects in front are pulled toward the camera centre; with zoomRate 3, x shrinks by
            // 3 and y by 9 (3 × yRate).
            ret.y /= zoomRate * yRate;
        }
        else
        {
            ret.x *= zoomRate;
            // Objects at z ≤ 0 are pushed outward; with zoomRate 3, x grows by 3 and y by 1 (3 /
            // yRate).
            ret.y *= zoomRate / yRate;
        }

        //カメラ位置そのうえに位置を足す
        ret = ret + cameraPosition;

        //Zの値が基準カメラよりも遠いものであれば、地面を足し場にあるか計算する
        if (position.z < 0)
        {
            // Behind the base plane the stored y is kept as is, so the y scaling above has no
            // effect for z < 0.
            ret.y = position.y;
        }
        ret.z = position.z;
        return ret;
    }

    /// <summary>
    /// 背景のローカル座標からワールド座標に変換する
    /// </summary>
    /// <param name="position">割当てたいワールド座標</param>
    /// <param name="cameraPosition">カメラの視点座標</param>
    /// <returns></returns>
    public Vector3 LocalToWorldPosition(Vector3 position, Vector3 cameraPosition)
    {
        Vector3 ret = position - cameraPosition;
        //ゼットの値が近いほど拡大表示され、遠いほど縮小表示される
        float zoomRate = Mathf.Abs(position.z) + 1.0f;
        // Uses the same rate as WorldToLocalPosition, so for the same z and camera position the x
        // and y steps below exactly reverse it (y only when z ≥ 0).
        zoomRate = (zoomRate / (1 - (camBaseZ - cameraPosition.z) / ZoomRate));

        //カメラの初期配置地点よりも手前のオブジェクトは当たり判定を大きく取る
        if (position.z > 0)
        {
            //カメラの初期配置値よりもZが大きければ大きく見える
            ret.x *= zoomRate;
            ret.y *= zoomRate * yRate;
        }
        else
        {
            ret.x /= zoomRate;
            ret.y /= zoomRate / yRate;
        }

        //カメラ位置そのうえに位置を足す
        ret = ret + cameraPosition;

        //Zの値が基準カメラよりも遠いものであれば、地面を足し場にあるか計算する
        if (position.z < 0)
        {
            ret.y = position.y;
        }
        ret.z = position.z;
        return ret;
    }

    /// <summary>
    /// 現在の拡大表示率を取得
    /// </summary>
    /// <param name="cameraZ">カメラのZ軸の値</param>
    public Vector3 GetObjectScale(float cameraZ)
    {
        // With IsFixZoom the scale is cameraZ / 5. Otherwise it is 1 - (5 - cameraZ) / ZoomRate,
        // the same divisor used for positions; for example, cameraZ 0 gives 0.5.
        float rate = IsFixZoom ? cameraZ / camBaseZ : 1 - (camBaseZ - cameraZ) / ZoomRate;
        return Vector3.one * rate;
    }

    /// <summary>
    /// 包括されているUpdater
    /// </summary>
    protected IEnumerator Updater
    {
        set;
        private get;
    }

    public BGObjectScroll()
    {
        // Only creates the enumerator; Action's body does not run until the first MoveNext.
        Updater = Action();
    }

    /// <summary>
    /// 画面更新部分
    /// </summary>
    /// <returns></returns>
    protected IEnumerator Action()
    {
        // The loop never ends, so MoveNext always returns true and the object is repositioned once
        // per call.
        while (true)
        {
            //オブジェクトの位置の更新を行う
            transform.position = WorldToLocalPosition(putPosition, CameraManager.GetCameraPosition());
            transform.localScale = GetObjectScale(CameraManager.GetCameraPosition().z);
            yield return null;
        }
    }

    public bool IsEndInitialize
    {
        get;
        set;
    }

    public void InitializeParam(ObjectInitializeManager manager)
    {
        CameraManager = manager.FieldProcess.CameraManager;
        fieldObjectManager = manager.FieldObjectManager;
        // Registers this object so the field object manager can drive it.
        fieldObjectManager.Add(this);
    }

    public IEnumerator InitializeProcess()
    {
        // Initialization finishes after a single step; IsEndInitialize is not set here.
        yield return null;
    }

    public System.Collections.IEnumerator[] SequenceUpdater
    {
        get;
        set;
    }

    public bool MoveNext()
    {
        // Advances the Action loop by one frame.
        return Updater.MoveNext();
    }
}
