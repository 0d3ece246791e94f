/*
 * Builds each scene's objects in code and registers those builders with Host under their scene
 * names. Every builder calls Managers first, so the persistent managers exist before any scene
 * script looks them up through Instance. It then makes the camera and a scaled canvas, then the
 * scene's own objects. Controllers are created before the buttons that call them, because each
 * handler is a method of that controller instance.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// The scene builders: each makes the objects that scene's scripts use, with the names they
    /// look for, sets their serialized fields and wires each button's onClick to its handler.
    /// </summary>
    public static partial class Scenes
    {
        /// <summary>
        /// Each scene name is paired with its builder; these strings must match the ones the debug
        /// scene's buttons pass to GoToScene.
        /// </summary>
        public static void Register()
        {
            Host.RegisterScene("title_scene", Title);
            Host.RegisterScene("game_scene", Game);
            Host.RegisterScene("user_collection_scene", Collection);
            Host.RegisterScene("debug_scene", Debug);
        }

        /// <summary>
        /// The persistent managers, made first in every scene; the ones already kept from an
        /// earlier scene remove their duplicates in Awake.
        /// </summary>
        private static void Managers()
        {
            // Build.Placeholders receives a factory that makes a bare AudioClip carrying the name
            // it is given.
            AudioManager audio = Build.Obj("AudioManager").AddComponent<AudioManager>();
            Build.Placeholders<AudioClip>(audio, string.Empty, n => new AudioClip { name = n });
            Build.Obj("LoginManager").AddComponent<LoginManager>();
            Build.Obj("TweetManager").AddComponent<TweetManager>();
            Build.Obj("StorageManager").AddComponent<StorageManager>();
            ItemManager items = Build.Obj("ItemManager").AddComponent<ItemManager>();
            // Each GameData list is copied into a new List, so adding or removing entries in
            // ItemManager's lists leaves GameData's lists unchanged.
            Build.Set(items, "itemList", new List<ItemDataStruct>(GameData.Items));
            Build.Set(items, "targetList", new List<TargetDataStruct>(GameData.Targets));
            Build.Set(items, "cutinList", new List<CutinDataStruct>(GameData.Cutins));
            Build.Set(items, "bucketCutinList", new List<BucketCutinDataStruct>(GameData.BucketCutins));
            Build.Obj("AdfurikunManager").AddComponent<AdfurikunManager>();
        }

        /// <summary>The camera and a canvas that fit the 640×960 design to the screen.</summary>
        private static GameObject CameraAndCanvas(string canvasName)
        {
            Build.Obj("Main Camera", null, typeof(Camera), typeof(CameraSizeAdjuster));
            // Each AddComponent returns the component, so .gameObject steps back to the canvas.
            // This puts CanvasScaler and CanvasScalerSwitcher on the same object, which is what
            // the caller gets back.
            return Build.Canvas(canvasName).AddComponent<CanvasScaler>().gameObject.AddComponent<CanvasScalerSwitcher>().gameObject;
        }

        private static void Title()
        {
            Managers();
            GameObject canvas = CameraAndCanvas("TitleCanvas");

            // Background: the usable targets' pictures, and the fever background.
            GameObject back = Build.Obj("BackGround", canvas);
            BackGroundController backController = back.AddComponent<BackGroundController>();
            GameObject targets = Build.Ui("BackTargets", back);
            // Each target gets one child of BackTargets, named "Back" plus the target's name. Its
            // Image shows the thumbnail and its TargetController carries the id;
            // BackGroundController later holds the parent of all of them.
            foreach (TargetDataStruct target in GameData.Targets)
            {
                GameObject t = Build.Ui("Back" + target.name, targets, typeof(Image), typeof(TargetController));
                t.GetComponent<Image>().sprite = target.thumb;
                t.GetComponent<TargetController>().id = target.id;
            }
            backController.targetObj = targets;
            backController.backFeverObj = Build.Image("BackFever", back).gameObject;

            TitleSceneController controller = Build.Obj("TitleSceneController", canvas).AddComponent<TitleSceneController>();
            Build.Set(controller, "highScoreText", Build.Text("HighScoreText", canvas));
            Build.Button("BtnStart", canvas, controller.gotoGameScene);
            Build.Button("BtnCollection", canvas, controller.gotoUserCollectionScene);
            Build.Button("BtnTweet", canvas, controller.tweet);
            Build.Button("BtnRanking", canvas, controller.showLeaderboard);
            Build.Button("BtnMoreGames", canvas, controller.LinkToTortelioGames);
            // BtnMute gets no handler on creation because SwitchMute belongs to a
            // BtnMuteController added to the button itself; the listener can only be attached once
            // that component exists.
            GameObject mute = Build.Button("BtnMute", canvas, null);
            BtnMuteController muteController = mute.AddComponent<BtnMuteController>();
            muteController.MuteOn = Build.Sprite("MuteOn");
            muteController.MuteOff = Build.Sprite("MuteOff");
            mute.GetComponent<Button>().onClick.AddListener(muteController.SwitchMute);

            // Help: three pages side by side, one page width apart, so that the view placed for page n
            // brings that page to x = 0; each page carries its own buttons.
            HelpController help = Build.Obj("HelpController", canvas).AddComponent<HelpController>();
            // The help view starts inactive and is handed to HelpController, whose methods the
            // page buttons below call.
            GameObject helpView = Build.Inactive(Build.Ui("Help", canvas));
            help.helpObj = helpView;
            for (int page = 1; page <= 3; page++)
            {
                GameObject helpPage = Build.Image("HelpPage" + page, helpView).gameObject;
                // At 740 per page, page 1 sits at -740, page 2 at 0 and page 3 at 740. Next goes
                // on pages 1 and 2, Back on pages 2 and 3, and Close on all three.
                helpPage.transform.localPosition = new Vector3(740f * (page - 2), 0f, 0f);
                if (page < 3) Build.Button("BtnHelpNext", helpPage, help.MoveRight);
                if (page > 1) Build.Button("BtnHelpBack", helpPage, help.MoveLeft);
                Build.Button("BtnHelpClose", helpPage, help.CloseHelpView);
            }
            Build.Button("BtnHelp", canvas, help.DispHelpView);

            // Login bonus window: one thumbnail per day, named by its day number.
            GameObject window = Build.Canvas("LoginBonusWindow");
            LBWindowController lbwc = window.AddComponent<LBWindowController>();
            lbwc.thumbnails = Build.Ui("Thumbnails", window);
            // Day d shows the thumbnail of the target whose id is ids[d - 1], so the window gets
            // one child per entry, named "1", "2" and "3".
            int[] ids = { 33, 34, 35 };
            for (int day = 1; day <= ids.Length; day++)
            {
                Image thumb = Build.Image(day.ToString(), lbwc.thumbnails);
                thumb.sprite = GameData.Targets.Find(t => t.id == ids[day - 1]).thumb;
                Build.Text("GetText", thumb.gameObject, "GET!", false);
                Build.Image("CheckMark", thumb.gameObject, false);
            }
            lbwc.TodayText = Build.Text("TodayText", window);
            lbwc.NextText = Build.Text("NextText", window);
            Build.Button("BtnLBClose", window, lbwc.close);
            // TitleSceneController receives the window controller and the tweet-unlock button;
            // that button is made inside the login bonus window with no handler of its own.
            Build.Set(controller, "lbwc", lbwc);
            Build.Set(controller, "btnTweetUnlockObj", Build.Button("BtnTweetUnlock", window, null));
        }

        private static void Debug()
        {
            Managers();
            GameObject canvas = CameraAndCanvas("DebugCanvas");
            BtnDebugController controller = Build.Obj("BtnDebugController", canvas).AddComponent<BtnDebugController>();
            DebugManager debug = Build.Obj("DebugManager").AddComponent<DebugManager>();
            // DebugManager's point is 100000, the amount its ExecPointUpdate writes as the total
            // point.
            Build.Set(debug, "point", 100000L);
            // Each lambda fixes one of the scene names that Register uses.
            Build.Button("BtnGoTitle", canvas, () => controller.GoToScene("title_scene"));
            Build.Button("BtnGoGame", canvas, () => controller.GoToScene("game_scene"));
            Build.Button("BtnGoCollection", canvas, () => controller.GoToScene("user_collection_scene"));
            Build.Button("BtnInitializeAll", canvas, controller.ExecInitializeAll);
            Build.Button("BtnPointUpdate", canvas, controller.ExecPointUpdate);
            Build.Button("BtnCheat", canvas, controller.ExecCheatConf);
            Build.Button("BtnResetCheat", canvas, controller.ResetCheatConf);
        }
    }
}
