/*
 * Button handlers for a debug screen: one loads a named scene, and the rest forward straight to
 * the DebugManager singleton.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BtnDebugController : MonoBehaviour
{
    private bool isSceneTransition;

    public void GoToScene(string sceneName)
    {
        // The flag is set before loading, so repeated clicks on this instance start only one scene
        // load.
        if (!this.isSceneTransition)
        {
            this.isSceneTransition = true;
            SceneManager.LoadScene(sceneName);
        }
    }

    public void ExecInitializeAll()
    {
        SingletonMonoBehaviour<DebugManager>.Instance.ExecInitializeAll();
    }

    public void ExecPointUpdate()
    {
        SingletonMonoBehaviour<DebugManager>.Instance.ExecPointUpdate();
    }

    public void ResetCheatConf()
    {
        SingletonMonoBehaviour<DebugManager>.Instance.ResetCheatConf();
    }

    public void ExecCheatConf()
    {
        SingletonMonoBehaviour<DebugManager>.Instance.ExecCheatConf();
    }

}
