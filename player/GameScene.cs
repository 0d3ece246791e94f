using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>A world box of the given layer: a solid collider, or a trigger.</summary>
        private static GameObject Box(string name, string layer, Vector3 center, Vector3 size, bool trigger = false, GameObject parent = null)
        {
            GameObject go = Build.Obj(name, parent, typeof(BoxCollider));
            go.layer = LayerMask.NameToLayer(layer);
            go.transform.localPosition = center;
            BoxCollider box = go.GetComponent<BoxCollider>();
            box.size = size;
            box.isTrigger = trigger;
            return go;
        }

        private static GameObject Animated(string name, GameObject parent, float length)
        {
            Image image = Build.Image(name, parent);
            image.gameObject.AddComponent<Animator>().stateLength = length;
            return image.gameObject;
        }

        /// <summary>
        /// The throwing game. The pad is at z = −11; the bucket sits about x = 0 inside the miss-zone
        /// trigger, whose faces are where Bullet classifies an exit (x = ±0.4, z = −1.5, y = 0.1);
        /// the targets' spots lie behind it, and the floor and walls catch every other throw.
        /// </summary>
        private static void Game()
        {
            Managers();
            CameraAndCanvas("CanvasPlay");
            GameObject play = GameObject.Find("CanvasPlay");

            // World.
            GameObject launchPad = Build.Obj("LaunchPad");
            launchPad.transform.localPosition = new Vector3(0, -0.5f, -11f);
            GameObject rubber = Build.Obj("Rubber", null, typeof(Animator));
            GameObject bullets = Build.Obj("Bullet");
            GameObject targets = Build.Obj("Targets");
            GameObject targetShadows = Build.Obj("TargetShadow");
            GameObject missZone = Box("MissZone", "MissZone", new Vector3(0, 0.8f, -2.75f), new Vector3(0.8f, 1.4f, 2.5f), true);
            Box("Bucket", "Bucket", new Vector3(0, 0.3f, -2.75f), new Vector3(0.6f, 0.4f, 2.1f));
            Box("Floor", "BackGround", new Vector3(0, -2.3f, 10f), new Vector3(20f, 2f, 40f));
            Box("WallLeft", "BackGround", new Vector3(-5f, 5f, 10f), new Vector3(2f, 20f, 40f));
            Box("WallRight", "BackGround", new Vector3(5f, 5f, 10f), new Vector3(2f, 20f, 40f));
            Box("WallBack", "BackGround", new Vector3(0, 5f, 31f), new Vector3(20f, 20f, 2f));
            GameObject shadowBullet = Host.MakePrefab(() =>
            {
                GameObject go = Build.Obj("ShadowBullet", null, typeof(SpriteRenderer));
                go.tag = "Shadow";
                go.GetComponent<SpriteRenderer>().sprite = Build.Sprite("ShadowBullet");
                return go;
            });

            // Heads-up display.
            TextManager text = Build.Obj("TextManager").AddComponent<TextManager>();
            text.scoreTextComp = Build.Text("Score", play);
            text.cutinBonusTextComp = Build.Text("CutinBonus", play);
            text.comboCountTextComp = Build.Text("ComboCount", play);
            text.comboBonusTextComp = Build.Text("ComboBonus", play);
            text.bestScoreTextComp = Build.Text("BestScore", play);
            text.windTextComp = Build.Text("WindText", play);
            GameObject feed = Build.Inactive(Build.Image("ComboFeed", play).gameObject);
            Life life = Build.Image("Life", play).gameObject.AddComponent<Life>();
            life.life00 = Build.Sprite("Life0");
            life.life01 = Build.Sprite("Life1");
            life.life02 = Build.Sprite("Life2");
            life.life03 = Build.Sprite("Life3");
            GameObject arrow = Build.Image("Arrow", play).gameObject;
            GameObject gauge = Build.Image("Gauge", play).gameObject;
            ((RectTransform)gauge.transform).sizeDelta = new Vector2(60, 300);
            GameObject cursor = Build.Image("Cursor", play).gameObject;
            ((RectTransform)cursor.transform).sizeDelta = new Vector2(60, 20);
            cursor.transform.localPosition = new Vector3(0, -140, 0);
            GameObject nextImage = Build.Image("NextImage", play).gameObject;

            WindManager wind = Build.Obj("WindManager").AddComponent<WindManager>();
            wind.windmillObj = Build.Image("Windmill", play).gameObject;
            wind.windArrowObj = Build.Image("WindArrow", play).gameObject;
            wind.windArrow01 = Build.Sprite("WindArrow1");
            wind.windArrow02 = Build.Sprite("WindArrow2");
            wind.windArrow03 = Build.Sprite("WindArrow3");
            wind.windArrow04 = Build.Sprite("WindArrow4");
            wind.windArrow05 = Build.Sprite("WindArrow5");

            GameObject tips = Build.Canvas("CanvasTips");
            text.chokeTextComp = Build.Text("Tips", tips);

            // Pause.
            PauseManager pause = Build.Obj("PauseManager").AddComponent<PauseManager>();
            Build.Button("BtnPause", play, pause.DispPauseView);
            GameObject pauseCanvas = Build.Canvas("CanvasPause");
            pause.pauseObj = Build.Inactive(Build.Image("PauseView", pauseCanvas).gameObject);
            Build.Button("BtnResume", pause.pauseObj, pause.HiddenPauseView);
            Build.Button("BtnPauseTitle", pause.pauseObj, pause.GotoTitle);

            // Fever.
            FeverManager fever = Build.Obj("FeverManager").AddComponent<FeverManager>();
            fever.tvChanceObj = Build.Inactive(Build.Image("TvChance", play).gameObject);
            fever.tvFeverObj = Build.Inactive(Build.Image("TvFever", play).gameObject);
            fever.btnTvObj = Build.Inactive(Build.Button("BtnTv", play, fever.DispFeverChance));
            fever.feverObj = Build.Inactive(Build.Image("Fever", play).gameObject);
            fever.feverCountStartObj = Build.Inactive(Animated("FeverCountStart", play, 3f));
            fever.feverTextStartObj = Build.Inactive(Animated("FeverTextStart", play, 1f));
            fever.feverCountEndObj = Build.Inactive(Animated("FeverCountEnd", play, 3f));
            fever.feverTextEndObj = Build.Inactive(Animated("FeverTextEnd", play, 1f));
            fever.tipsCanvas = tips.GetComponent<Canvas>();
            fever.canvasFeverChanceObj = Build.Canvas("CanvasFeverChance", null, false);
            Build.Button("BtnFeverPlay", fever.canvasFeverChanceObj, fever.PlayMovieFeverChance);
            Build.Button("BtnFeverCancel", fever.canvasFeverChanceObj, fever.HiddenCanvasFeverChance);
            fever.feverChanceRate = 10;
            fever.feverDuration = 20;
            fever.feverBonusRate = 2;

            // Cut-ins.
            GameObject cutinCanvas = Build.Canvas("CanvasCutin");
            CutinManager cutin = Build.Obj("CutinManager").AddComponent<CutinManager>();
            cutin.parentObj = Build.Ui("CutinParent", cutinCanvas);
            cutin.appearanceEffectObj = GameData.UiPrefab("AppearanceEffect", null);
            cutin.coverEffectObj = GameData.UiPrefab("CoverEffect", null);
            cutin.cutinMissObj = GameData.UiPrefab("CutinMiss", null);
            cutin.cutinMissObj.GetComponent<Image>().color = new Color(1, 1, 1, 0);
            cutin.nearMissObj = GameData.UiPrefab("NearMiss", null);
            cutin.scoreTextObj = Build.Text("AddScore", cutinCanvas).gameObject;
            cutin.bonusTextObj = Build.Text("AddBonus", cutinCanvas).gameObject;
            cutin.scoreTextObj.GetComponent<Text>().color = new Color(1, 1, 1, 0);
            cutin.bonusTextObj.GetComponent<Text>().color = new Color(1, 1, 1, 0);
            cutin.tutorialCutinObj = Build.Inactive(Build.Image("TutorialCutin", cutinCanvas).gameObject);

            // Reward chances: the combo-recover and bonus-point offers.
            RewardChanceManager reward = Build.Obj("RewardChanceManager").AddComponent<RewardChanceManager>();
            reward.canvasRewardChanceObj = Build.Canvas("CanvasRewardChance", null, false);
            Build.Image("RewardBack1", reward.canvasRewardChanceObj);
            Build.Image("RewardBack2", reward.canvasRewardChanceObj);
            reward.cutinSuccessObj = GameData.UiPrefab("RewardCutinSuccess", null, typeof(Animator));
            reward.cutinNearMissObj = GameData.UiPrefab("RewardCutinNearMiss", null, typeof(Animator));
            reward.comboRecoverSuccessObj = Build.Inactive(Build.Ui("ComboRecoverOffer", reward.canvasRewardChanceObj));
            text.comboRecoverTextComp = Build.Text("ComboRecoverText", reward.comboRecoverSuccessObj);
            Build.Button("BtnComboRecoverPlay", reward.comboRecoverSuccessObj, reward.PlayMovieComboRecover);
            Build.Button("BtnComboRecoverCancel", reward.comboRecoverSuccessObj, reward.CancelMovieComboRecover);
            reward.bonusPointSuccessObj = Build.Inactive(Build.Ui("BonusPointOffer", reward.canvasRewardChanceObj));
            text.bonusPointTextComp = Build.Text("BonusPointText", reward.bonusPointSuccessObj);
            Build.Button("BtnBonusPointPlay", reward.bonusPointSuccessObj, reward.PlayMovieBonusPoint);
            Build.Button("BtnBonusPointCancel", reward.bonusPointSuccessObj, reward.CancelMovieBonusPoint);
            reward.rateComboRecoverSuccess = 30;
            reward.rateComboRecoverNearMiss = 30;
            reward.rateBonusPointSuccess = 30;
            reward.rateBonusPointNearMiss = 30;

            // Result.
            GameObject result = Build.Canvas("CanvasResult", null, false);
            text.resultScoreTextComp = Build.Text("ResultScore", result);
            text.playCountTextComp = Build.Text("PlayCount", result);
            text.finalScoreTextComp = Build.Text("FinalScore", result);
            text.gotPointTextComp = Build.Text("GotPoint", result);
            text.remainPointTextComp = Build.Text("RemainPoint", result);
            GameObject stamp = Build.Image("Stamp", result).gameObject;
            GameObject alertUnlock = Build.Inactive(Build.Image("AlertUnlock", result).gameObject);
            alertUnlock.AddComponent<LoopJumpAlert>();

            UserStateManager user = Build.Obj("UserStateManager").AddComponent<UserStateManager>();
            user.comboFeedObj = feed;

            Main main = Build.Obj("Main").AddComponent<Main>();
            main.canvasPlay = play.GetComponent<Canvas>();
            main.canvasResult = result.GetComponent<Canvas>();
            main.resultBtnObj = Build.Ui("ResultButtons", result);
            Build.Button("BtnRetry", main.resultBtnObj, main.Retry);
            Build.Button("BtnResultTitle", main.resultBtnObj, main.GoToTitle);
            Build.Button("BtnResultCollection", main.resultBtnObj, main.GotoUserCollectionScene);
            Build.Button("BtnResultTweet", main.resultBtnObj, main.Tweet);
            main.arrowObj = arrow;
            main.cursorObj = cursor;
            main.gaugeObj = gauge;
            main.launchPadObj = launchPad;
            main.targetObj = targets;
            main.bulletObj = bullets;
            main.stampObj = stamp;
            main.shadowBulletObj = shadowBullet;
            main.shadowTargetObj = targetShadows;
            main.nextImageObj = nextImage;
            main.alertUnlockObj = alertUnlock;
            main.rubberAnime = rubber.GetComponent<Animator>();

            GameObject tutorial = Build.Canvas("CanvasTutorial");
            main.tutorialWindObj = Build.Inactive(Build.Image("TutorialWind", tutorial).gameObject);
            main.tutorialDragObj = Build.Inactive(Build.Image("TutorialDrag", tutorial).gameObject);
            main.tutorialGaugeObj = Build.Inactive(Build.Image("TutorialGauge", tutorial).gameObject);
            main.tutorialScoreObj = Build.Inactive(Build.Image("TutorialScore", tutorial).gameObject);
            main.btnTutorialSkipObj = Build.Inactive(Build.Button("BtnTutorialSkip", tutorial, main.SkipStartTutorial));
            main.tutorialFinalScoreObj = Build.Inactive(Build.Image("TutorialFinalScore", result).gameObject);
            main.tutorialUnlockObj = Build.Inactive(Build.Image("TutorialUnlock", result).gameObject);

            main.maxDeg = 60;
            main.launchAngleX = 40;
            main.angleCorrect = 10;
            main.speed = 400;
            main.speedCorrect = 350;
            main.guageSpeed = 2;
            main.gravityCorrected = -9.81f;
            main.mimDrag = 30;
            main.targetNum = 3;
            main.ratePrimarySelection = 70;
        }
    }
}
