using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Loading : MonoBehaviour
{
    public Image load;
    AsyncOperation async;
    public string level;

    void Start()
    {
        Time.timeScale = 1;
        // Activation is held back so the scene cannot switch before the fill bar has reached full.
        async = SceneManager.LoadSceneAsync(level);
        async.allowSceneActivation = false;
        if (load) _Loading();
        else
        {
            startDialog();
            async.allowSceneActivation = true;
        }
    }

    public static void startDialog()
    {
        Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Large);
        Handheld.StartActivityIndicator();
    }

    public void _Loading()
    {
        // Unity reports progress stopping at 0.9 while activation is disallowed, so 0.9 is treated
        // as loaded.
        if (async.progress >= 0.9f)
        {
            load.DOFillAmount(1, 5).OnComplete(() => { async.allowSceneActivation = true; }).WaitForCompletion();
        }
        else
        {
            // Re-checks every half second after each one-second fill step until progress reaches
            // 0.9.
            load.DOFillAmount(async.progress, 1).OnComplete(() => { Invoke("_Loading", 0.5f); }).WaitForCompletion();
        }
    }

    public void OnClick(string level)
    {
        Time.timeScale = 1;
        load.fillAmount = 0;
        // Start's load holds its switch until the bar is full, and a second load would wait behind
        // it, so the held one is let through; another level loads after it.
        async.allowSceneActivation = true;
        if (level != this.level)
            async = SceneManager.LoadSceneAsync(level);
    }
}
