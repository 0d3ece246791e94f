using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// Loads the game data file into the assets ItemManager's lists hold: items, targets, cut-ins
    /// and bucket cut-ins, with their entities built as prefabs and blank placeholder art.
    /// </summary>
    public static class GameData
    {
        public static List<ItemDataStruct> Items;
        public static List<TargetDataStruct> Targets;
        public static List<CutinDataStruct> Cutins;
        public static List<BucketCutinDataStruct> BucketCutins;

        public static string DefaultPath { get { return Path.Combine(AppContext.BaseDirectory, "Data", "gamedata.json"); } }

        public static void Load(string path)
        {
            JsonObject root = JsonNode.Parse(File.ReadAllText(path)).AsObject();
            Items = Make<ItemDataStruct>(root["items"], "Item");
            Targets = Make<TargetDataStruct>(root["targets"], "Target");
            Cutins = Make<CutinDataStruct>(root["cutins"], "Cutin");
            BucketCutins = Make<BucketCutinDataStruct>(root["bucketCutins"], "BucketCutin");
            Fill(Items, root["items"]);
            Fill(Targets, root["targets"]);
            Fill(Cutins, root["cutins"]);
            Fill(BucketCutins, root["bucketCutins"]);
            foreach (ItemDataStruct item in Items) item.entity = BulletPrefab(item, Tag(root["items"], item.id));
            for (int i = 0; i < Targets.Count; i++) Targets[i].entity = TargetPrefab(Targets[i], Tag(root["targets"], Targets[i].id), i);
            foreach (CutinDataStruct cutin in Cutins) cutin.entity = UiPrefab(cutin.name, cutin.mainImage);
            foreach (BucketCutinDataStruct bucket in BucketCutins)
            {
                bucket.successCutin = UiPrefab(bucket.name + ".Success", null);
                bucket.missCutinB = UiPrefab(bucket.name + ".MissBack", null);
                bucket.missCutinF = UiPrefab(bucket.name + ".MissFront", null);
                bucket.missCutinL = UiPrefab(bucket.name + ".MissLeft", null);
                bucket.missCutinR = UiPrefab(bucket.name + ".MissRight", null);
            }
        }

        private static string Tag(JsonNode list, int id)
        {
            return list.AsArray().First(n => (int)n["id"] == id)["tag"].GetValue<string>();
        }

        private static List<T> Make<T>(JsonNode list, string kind) where T : ScriptableObject, new()
        {
            List<T> assets = new List<T>();
            foreach (JsonNode node in list.AsArray())
            {
                T asset = ScriptableObject.CreateInstance<T>();
                int id = node["id"] != null ? (int)node["id"] : assets.Count + 1;
                // Ids are set first, so references between the lists can be resolved in any order.
                typeof(T).GetField("id")?.SetValue(asset, id);
                asset.name = kind + id.ToString("D2");
                Build.Placeholders<Sprite>(asset, asset.name + ".", n => Build.Sprite(n));
                assets.Add(asset);
            }
            return assets;
        }

        /// <summary>Sets each field the file names; a reference field holds the id of the asset it points at.</summary>
        private static void Fill<T>(List<T> assets, JsonNode list)
        {
            JsonArray nodes = list.AsArray();
            for (int i = 0; i < assets.Count; i++)
            {
                foreach (KeyValuePair<string, JsonNode> pair in nodes[i].AsObject())
                {
                    FieldInfo f = typeof(T).GetField(pair.Key);
                    if (f == null) continue;
                    f.SetValue(assets[i], Value(f.FieldType, pair.Value));
                }
            }
        }

        private static object Value(Type type, JsonNode node)
        {
            if (type == typeof(ItemDataStruct)) return Items.First(x => x.id == (int)node);
            if (type == typeof(TargetDataStruct)) return Targets.First(x => x.id == (int)node);
            if (type == typeof(CutinDataStruct)) return Cutins.First(x => x.id == (int)node);
            if (type.IsEnum) return Enum.Parse(type, node.GetValue<string>());
            if (type == typeof(float)) return (float)node;
            if (type == typeof(int)) return (int)node;
            if (type == typeof(bool)) return (bool)node;
            return node.GetValue<string>();
        }

        private static GameObject BulletPrefab(ItemDataStruct item, string tag)
        {
            return Host.MakePrefab(() =>
            {
                GameObject go = Build.Obj(item.name, null, typeof(SpriteRenderer), typeof(Rigidbody), typeof(BoxCollider), typeof(Bullet));
                go.tag = tag;
                go.layer = LayerMask.NameToLayer("BulletIdle");
                go.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                go.GetComponent<SpriteRenderer>().sprite = item.mainImage;
                go.GetComponent<Rigidbody>().useGravity = false;
                go.GetComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.3f);
                go.GetComponent<Bullet>().hitEffectObj = HitEffect;
                return go;
            });
        }

        /// <summary>Each target stands on its own spot behind the bucket: five across, four rows deep.</summary>
        private static GameObject TargetPrefab(TargetDataStruct target, string tag, int index)
        {
            return Host.MakePrefab(() =>
            {
                GameObject go = Build.Obj(target.name, null, typeof(SpriteRenderer), typeof(BoxCollider));
                go.tag = tag;
                go.layer = LayerMask.NameToLayer("Target");
                go.transform.localPosition = new Vector3(-1.6f + (index % 5) * 0.8f, 0.2f + (index / 5) * 0.4f, 1f + (index / 5) * 2f);
                go.GetComponent<SpriteRenderer>().sprite = target.mainImage;
                go.GetComponent<BoxCollider>().size = new Vector3(0.6f, 1f, 0.6f);
                GameObject shadow = Build.Obj("ShadowTarget", go, typeof(SpriteRenderer));
                shadow.tag = "ShadowTarget";
                shadow.transform.localPosition = new Vector3(0, -0.5f, 0);
                shadow.GetComponent<SpriteRenderer>().sprite = Build.Sprite(target.name + ".shadow");
                return go;
            });
        }

        public static GameObject UiPrefab(string name, Sprite sprite, params Type[] extra)
        {
            return Host.MakePrefab(() =>
            {
                Image image = Build.Image(name, null);
                if (sprite != null) image.sprite = sprite;
                foreach (Type t in extra) image.gameObject.AddComponent(t);
                return image.gameObject;
            });
        }

        private static GameObject hitEffect;

        public static GameObject HitEffect
        {
            get
            {
                return hitEffect ?? (hitEffect = Host.MakePrefab(() =>
                {
                    GameObject go = Build.Obj("HitEffect", null, typeof(SpriteRenderer));
                    go.GetComponent<SpriteRenderer>().sprite = Build.Sprite("HitEffect");
                    return go;
                }));
            }
        }
    }
}
