/*
 * Fades an ending panel in through a CanvasGroup, holds it on screen, then loads the title scene.
 * All timing uses unscaled real time, so it still runs with Time.timeScale at zero.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// Demo終了時にエンディング画像をフェードインさせて一定時間保持し、
/// その後 Title に戻るだけの軽量コンポーネント。
public class DemoEnding : MonoBehaviour
{
    [Header("UI")]
    public GameObject endingImage;   // 表示したいエンディングパネル(Canvas配下)
    public float fadeDuration = 2f;  // フェードイン秒
    public float holdDuration = 3f;  // フェード完了後の表示秒
    public string titleSceneName = "Title";

    private bool playing;

    /// 外部から呼ぶ（アニメイベントからも呼べる）
    public void PlayEnding()
    {
        // A second call while the ending plays, or after it, does nothing, because playing is
        // never set back to false.
        if (playing) return;
        StartCoroutine(EndingRoutine());
    }

    private IEnumerator EndingRoutine()
    {
        playing = true;

        // With no panel assigned, the routine stops here with playing already set and no scene
        // load.
        if (!endingImage) yield break;

        // CanvasGroupで滑らかにフェード
        var cg = endingImage.GetComponent<CanvasGroup>();
        if (!cg) cg = endingImage.AddComponent<CanvasGroup>();
        cg.alpha = 0f;
        endingImage.SetActive(true);

        float t = 0f;
        while (t < fadeDuration)
        {
            t += Time.unscaledDeltaTime;
            cg.alpha = Mathf.Clamp01(t / fadeDuration);
            yield return null;
        }
        cg.alpha = 1f;

        // 少し見せる
        yield return new WaitForSecondsRealtime(holdDuration);

        // Titleへ戻る
        SceneManager.LoadScene(titleSceneName);
    }
}
