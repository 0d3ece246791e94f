// Stand-in for the ad service's manager (banners, interstitials, reward movies). Each call prints
// one line; the ad settings come from adsettings.json beside this file.
using System;
using System.Collections;
using System.IO;
using System.Text.Json;
using UnityEngine;
using UnityEngine.Events;

public class AdfurikunManager : SingletonMonoBehaviour<AdfurikunManager>
{
    /// <summary>Whether a reward movie is ready to play.</summary>
    public bool movieReady = true;

    public UnityEvent onMovieFinishedPlaying;
    public UnityEvent onMovieClose;

    void Awake()
    {
        if (this != Instance)
        {
            Destroy(this);
            Destroy(this.gameObject);
            return;
        }
        DontDestroyOnLoad(this.gameObject);
    }

    public void showHeaderBanner() { Debug.Log("[ad] header banner shown"); }
    public void showFooterBanner() { Debug.Log("[ad] footer banner shown"); }
    public void hideFooterBanner() { Debug.Log("[ad] footer banner hidden"); }
    public void showRectBanner() { Debug.Log("[ad] rect banner shown"); }
    public void hideRectBanner() { Debug.Log("[ad] rect banner hidden"); }
    public void showAdfurikunIntersAd(int index) { Debug.Log("[ad] interstitial " + index + " shown"); }

    public bool isPreparedMovieReward()
    {
        Debug.Log("[ad] reward movie " + (movieReady ? "ready" : "not ready"));
        return movieReady;
    }

    /// <summary>Plays the reward movie through to its end and closes it on the next frame.</summary>
    public void moviePlay()
    {
        Debug.Log("[ad] reward movie playing");
        StartCoroutine(PlayMovie());
    }

    private IEnumerator PlayMovie()
    {
        yield return null;
        Debug.Log("[ad] reward movie finished and closed");
        onMovieFinishedPlaying.Invoke();
        onMovieClose.Invoke();
    }

    /// <summary>A coroutine whose last yielded value is the ad settings.</summary>
    public IEnumerator asyncLoadjson()
    {
        string path = Path.Combine(AppContext.BaseDirectory, "adsettings.json");
        JsonData settings = JsonSerializer.Deserialize<JsonData>(File.ReadAllText(path), new JsonSerializerOptions { IncludeFields = true });
        Debug.Log("[ad] settings loaded");
        yield return null;
        yield return settings;
    }
}
