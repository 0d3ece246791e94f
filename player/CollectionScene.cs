using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        private static GameObject Panel(string name, GameObject parent)
        {
            return Build.Inactive(Build.Image(name, parent).gameObject);
        }

        private static GameObject TextObj(string name, GameObject parent) { return Build.Text(name, parent).gameObject; }

        /// <summary>
        /// The collection: one thumbnail button per item, target and cut-in, and the detail, cut-in
        /// detail, unlock, evolution, hint and result panels.
        /// </summary>
        private static void Collection()
        {
            Managers();
            GameObject canvas = CameraAndCanvas("CanvasCollection");
            UCTextManager text = Build.Obj("UCTextManager").AddComponent<UCTextManager>();
            text.remainPointTextObj = TextObj("RemainPoint", canvas);
            text.alertUnlockTextObj = TextObj("AlertUnlockText", canvas);
            UserCollection collection = Build.Obj("UserCollection").AddComponent<UserCollection>();

            GameObject list = Build.Ui("Thumbnails", canvas);
            foreach (ItemDataStruct item in GameData.Items) Thumb(list, collection, item.name, Category.bullet, item.id);
            foreach (TargetDataStruct target in GameData.Targets) Thumb(list, collection, target.name, Category.target, target.id);
            foreach (CutinDataStruct cutin in GameData.Cutins) Thumb(list, collection, cutin.name, Category.cutin, cutin.id);
            Build.Button("BtnBack", canvas, collection.GoToTitle);

            GameObject detail = collection.detailObj = Panel("Detail", canvas);
            collection.bulletThumbObj = Build.Image("BulletThumb", detail).gameObject;
            collection.targetThumbObj = Build.Image("TargetThumb", detail).gameObject;
            text.detailIdObj = TextObj("DetailId", detail);
            text.detailLabelObj = TextObj("DetailLabel", detail);
            text.detailDataObj = TextObj("DetailData", detail);
            text.detailDescriptionObj = TextObj("DetailDescription", detail);
            collection.btnEvolutionObj = Build.Button("BtnEvolution", detail, null);
            Build.Button("BtnCloseDetail", detail, collection.CloseDetail);

            GameObject cutinDetail = collection.detailCutinObj = Panel("DetailCutin", canvas);
            collection.cutinThumbObj = Build.Image("CutinThumb", cutinDetail).gameObject;
            text.cutinIdObj = TextObj("CutinId", cutinDetail);
            text.cutinLabelObj = TextObj("CutinLabel", cutinDetail);
            text.cutinDescriptionObj = TextObj("CutinDescription", cutinDetail);
            Build.Button("BtnTweetCutin", cutinDetail, collection.TweetCutin);
            Build.Button("BtnCloseDetailCutin", cutinDetail, collection.CloseDetailCutin);

            GameObject unlock = collection.unlockObj = Panel("Unlock", canvas);
            collection.unlockThumbObj = Build.Image("UnlockThumb", unlock).gameObject;
            text.unlockTopicObj = TextObj("UnlockTopic", unlock);
            text.unlockMessageObj = TextObj("UnlockMessage", unlock);
            Build.Button("BtnUnlock", unlock, collection.ExecUnlock);
            Build.Button("BtnCloseUnlock", unlock, collection.CloseUnlock);

            GameObject evolution = collection.evolutionObj = Panel("Evolution", canvas);
            collection.beforeThumbObj = Build.Image("BeforeThumb", evolution).gameObject;
            collection.afterThumbObj = Build.Image("AfterThumb", evolution).gameObject;
            text.evolutionTopicObj = TextObj("EvolutionTopic", evolution);
            text.evolutionMessageObj = TextObj("EvolutionMessage", evolution);
            Build.Button("BtnEvolve", evolution, collection.ExecUnlock);
            Build.Button("BtnCloseEvolution", evolution, collection.CloseEvolution);

            GameObject hint = collection.hintObj = Panel("Hint", canvas);
            collection.hintThumbObj = Build.Image("HintThumb", hint).gameObject;
            text.hintTopicObj = TextObj("HintTopic", hint);
            text.hintMessageObj = TextObj("HintMessage", hint);
            Build.Button("BtnCloseHint", hint, collection.CloseHint);

            GameObject result = collection.resultObj = Panel("Result", canvas);
            collection.resultBulletThumbObj = Build.Image("ResultBulletThumb", result).gameObject;
            collection.resultTargetThumbObj = Build.Image("ResultTargetThumb", result).gameObject;
            text.resultTextObj = TextObj("ResultText", result);
            Build.Button("BtnTweetUnlock", result, collection.TweetUnlock);
            Build.Button("BtnCloseResult", result, collection.CloseResult);
        }

        private static void Thumb(GameObject list, UserCollection collection, string name, Category category, int id)
        {
            GameObject thumb = Build.Button("Thumb" + name, list, null);
            DataLoader loader = thumb.AddComponent<DataLoader>();
            loader.category = category;
            loader.id = id;
            loader.unlockAvailableObj = Build.Inactive(Build.Image("Finger", thumb).gameObject);
            thumb.GetComponent<Button>().onClick.AddListener(() => collection.SelectThumb(thumb));
        }
    }
}
