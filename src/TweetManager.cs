/*
 * Builds share messages for several game moments and posts them to Twitter through
 * SocialConnector, logging an analytics event before each post. The title post sends text only,
 * while the other posts go through Shoot. Shoot captures a screenshot at the end of the frame,
 * waits frame by frame until the PNG exists in the screenshot folder, then posts the text with
 * that image. The isShoot flag ignores any Shoot request made while a capture is still pending.
 * Awake keeps a single persistent instance and clears old PNGs from the folder.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Collections.Generic;

public class TweetManager : SingletonMonoBehaviour<TweetManager>
{
    // スクリーンショットディレクトリ
    const string SCREENSHOTS = "screenshots/";
    /// <summary>
    /// Set by Shoot and cleared only at the end of the capture coroutine, so at most one capture
    /// runs at a time and extra requests are dropped.
    /// </summary>
    bool isShoot;
    /// <summary>
    /// Shared between Shoot and the coroutine, and not overwritten during a capture because new
    /// Shoot calls are blocked until the flag clears.
    /// </summary>
    string fileName = string.Empty;

    static  string baseText   = "【ダウンロード】";
    static  string linkURL_ios = "http://ios.app.example/download";
    static  string linkURL_Android = "http://android.app.example/download";

    /// <summary>
    /// スクリーンショットファイルパス取得
    /// </summary>
    string GetImgPath
    {
        // The coroutine checks this folder for the file it asked to capture, and passes the same
        // full path to the post call.
        get { return Application.persistentDataPath + "/" + SCREENSHOTS; }
    }
    /// <summary>
    /// 初期化処理
    /// </summary>
    void Awake()
    {
        // シングルトン処理
        if (this != Instance)
        {
            // A duplicate removes itself and returns before touching the folder, so only the
            // surviving instance clears screenshots.
            Destroy(this);
            Destroy(gameObject);
            return;
        }
        // 永続ディレクトリに連結してスクリーンショットのディレクトリを作成 & 削除
        DirectoryUtils.SafeCreateDirectory(GetImgPath);
        // Removes PNGs left over from earlier runs, since each shot gets a new timestamped name.
        DirectoryUtils.DeleteDirectoryFiles(GetImgPath, "*.png");

        DontDestroyOnLoad(gameObject);
    }
    /// <summary>
    /// タイトルからツイートポスト処理
    /// </summary>
    public void postFromTitle()
    {
        GAUtility.logEventAtTweet(GAUtility.TweetScene.TITLE);
        string tweetText = "最高スコア【" + StorageManager.Instance.loadHighscore() + "】" + "\n" +
                           "遊んでるうちに目的が変わる不思議なゲーム!!" + "\n" +
                           "#輪ゴムでシュート！"  + getBaseText();
          // This post has no image, so it calls PostMessage directly and does not wait on isShoot.
          SocialConnector.PostMessage(SocialConnector.ServiceType.Twitter, tweetText);
    }
    /// <summary>
    /// リザルトからツイートポスト処理
    /// </summary>
    public void postFromResult(long _getScore)
    {
        GAUtility.logEventAtTweet(GAUtility.TweetScene.RESULT);
        string tweetText = "リアクションが激しすぎｗ" + "\n" +
                           "#輪ゴムでシュート！" + getBaseText();
        Shoot(tweetText);
    }
    /// <summary>
    /// カットインからツイートポスト処理
    /// </summary>
    public void postFromUserCollection(string _text)
    {
        GAUtility.logEventAtTweet(GAUtility.TweetScene.CUTIN);
        string tweetText = _text + getBaseText();
        Shoot(tweetText);
    }
    /// <summary>
    /// 進化ツイートポスト
    /// </summary>
    /// <param name="_id"></param>
    public void postFromEvolution(int _id)
    {
        GAUtility.logEventAtTweet(GAUtility.TweetScene.EVOLUTION);
        // The evolution message comes from the tweetEVText field of the target found by this id.
        TargetDataStruct _data = ItemManager.Instance.getTargetDataById(_id);
        string tweetText = _data.tweetEVText + getBaseText();
        Shoot(tweetText);
    }
    /// <summary>
    /// ターゲットアンロックのツイート
    /// </summary>
    /// <param name="_text"></param>
    public void postFromUnlock(string _text)
    {
        GAUtility.logEventAtTweet(GAUtility.TweetScene.UNLOCK);
        string tweetText = _text + getBaseText();
        Shoot(tweetText);
    }
    
    public void postFromLoginBonus(string _text )
    {
        GAUtility.logEventAtTweet(GAUtility.TweetScene.LOGINBONUS);
        string tweetText = _text + getBaseText();
        Shoot(tweetText);    }

    //==============================================================================================================
    /// <summary>
    /// ショット処理
    /// </summary>
    /// <param name="_text"> ポストするメッセージ </param>
    public void Shoot(string _text)
    {
        // スクリーンショットの保存中を示すフラグが立っていない時
        if (!isShoot)
        {
            // スクリーンショットの保存中を示すフラグを立てる
            isShoot = true;

            // 画像ファイル名（タイムスタンプ）をセットする
            fileName = System.DateTime.Now.ToString("yyyyMMddhhmmssfff") + ".png";

            // コルーチン開始
            StartCoroutine(CaptureImageWriteWaiting(_text));
        }
    }

    /// <summary>
    /// スクリーンショットファイルの書き込み待ち
    /// </summary>
    /// <param name="_text"> ポストするメッセージ </param>
    IEnumerator CaptureImageWriteWaiting(string _text)
    {
        // 1フレーム処理待
        yield return new WaitForEndOfFrame();
        // スクリーンショットを撮影
        Application.CaptureScreenshot(SCREENSHOTS + "/" + fileName);

        // 撮影完了チェック
        do
            yield return new WaitForEndOfFrame();
        while (!File.Exists(GetImgPath + fileName));
        // Waits one more frame after the file is first seen, before it is handed to the post call.
        yield return new WaitForEndOfFrame();

        // メッセージ投稿
        SocialConnector.PostMessage(SocialConnector.ServiceType.Twitter, _text, string.Empty, GetImgPath + fileName);

        // スクリーンショットの保存中を示すフラグを解除する
        isShoot = false;
    }

    /// <summary>
    /// Appended to every message: a newline, the base text, then the iOS and Android links with
    /// their labels, separated by a space.
    /// </summary>
    string getBaseText()
    {
        string linkURL = "[iOS]" + linkURL_ios + " " +
                         "[Android]" + linkURL_Android;
        return "\n" + baseText + linkURL;
    }
}
