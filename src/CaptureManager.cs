/*
 * Takes JPEG snapshots of the main camera during a play session and later offers one of them. It
 * takes one shot at the start, up to five more on a time schedule, or one when the Insert key is
 * pressed. StartCaptureMode must run first and UpdateCapture once per frame. The Insert shot, or
 * the last scheduled shot, ends capturing.
 */
using UnityEngine;
using System.Collections.Generic;

public class CaptureManager {
    //==========================================
    //■ private
    //==========================================
    private bool isCaptureEnable;
    private int captureFrame;
    private int captureCount;
    /// <summary>
    /// These are cumulative thresholds in seconds, not intervals: 10, 30, 60, 180 and 300.
    /// </summary>
    private int[] CaptureTimeList = new int[] {
        10,     //10秒後
        20 + 10,//30秒
        30 + 30,//60
        60 + 120,   //3分
        60 + 240 }; //5分
    private byte[] firstCaptureImage { get; set; }    //開始時のキャプチャ
    private byte[] userCaptureImage { get; set; }    //ユーザのキャプチャ
    private List<byte[]> timeCaptureList { get; set; }  //一定時間のキャプチャ

    //==========================================
    //■ public function
    //==========================================
    public void StartCaptureMode() {
        isCaptureEnable = true;
        captureFrame = 0;
        captureCount = 0;
        userCaptureImage = null;
        firstCaptureImage = RTImage(Camera.main);
        timeCaptureList = new List<byte[]>();
    }

    public void UpdateCapture() {
        if(isCaptureEnable == false) return;

        if(UnityEngine.Input.GetKey(KeyCode.Insert)) {
            userCaptureImage = RTImage(Camera.main);
            isCaptureEnable = false;
            return;
        }

        // captureFrame is never reset, so each threshold counts from the start. At 60 FPS the
        // first shot is taken at frame 601 (600 < 601) and the second at frame 1801.
        if(Frame.FPS * CaptureTimeList[captureCount] < ++captureFrame) {
            timeCaptureList.Add(RTImage(Camera.main));
            captureCount++;
            if(CaptureTimeList.Length <= captureCount) {
                isCaptureEnable = false;
            }
        }
    }

    public void EndCaptureMode() {
        isCaptureEnable = false;
    }

    public byte[] SelectCaptureImage() {
        // The user's shot wins, else a random timed shot is picked (Range with int bounds excludes
        // the upper bound), else the starting shot is returned.
        if(userCaptureImage != null) return userCaptureImage;
        if(0 < timeCaptureList.Count) return timeCaptureList[UnityEngine.Random.Range(0, timeCaptureList.Count)];
        return firstCaptureImage;
    }

    private byte[] RTImage(Camera cam) {
        // レンダーテクスチャの作成
        RenderTexture rt = Resources.Load("Etc/Captcha") as RenderTexture;

        //RenderTextureをアクティヴに
        RenderTexture currentRT = RenderTexture.active;
        // ReadPixels copies from RenderTexture.active, so the target must be active before
        // reading; the previous active texture and camera target are restored afterwards.
        RenderTexture.active = rt;

        //カメラの描画先をRenderTextureに設定
        RenderTexture targetRT = cam.targetTexture;
        cam.targetTexture = rt;

        //カメラのレンダリング
        cam.Render();

        // レンダーテクスチャを Texture2D に変換
        var image = new Texture2D(rt.width, rt.height, TextureFormat.RGB24, false);
        image.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0);
        image.Apply();

        // 後始末
        RenderTexture.active = currentRT;
        cam.targetTexture = targetRT;

        return image.EncodeToJPG();
    }
}
