/*
 * Drives a fixed linear sequence of scenes by index. LoadNext loads the entry after currentIndex
 * and wraps to Title after the last one. A sceneLoaded handler resets currentIndex from each
 * loaded scene's name, so the index stays right even when a scene is opened some other way. The
 * handler is hooked in the static constructor, which runs on the first use of the class.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// タイトル→会話X→対戦ゲームX→会話X→...→会話4（デモ終了） の順でシーンを遷移させる。
/// 最後の会話終了後は自動でタイトルへ戻る。
/// </summary>
public static class FlowManager
{
    // タイトル → Dialogue001 → Gameplay001 → Dialogue002 → Gameplay002 → Dialogue003 → Gameplay003 → Dialogue004（Final）
    public static readonly string[] sequence = new string[]
    {
        "Title",
        "Dialogue001",
        "Gameplay001",
        "Dialogue002",
        "Gameplay002",
        "Dialogue003",
        "Gameplay003",
        "Dialogue004_Demo"
    };

    /// <summary>
    /// Public and written from several places; loading a scene outside the sequence leaves it
    /// unchanged.
    /// </summary>
    public static int currentIndex = 0;

    static FlowManager()
    {
        // どのシーンからでも、ロード完了を常に拾う
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // シーン名から currentIndex を同期
        var name = scene.name;
        int index = System.Array.IndexOf(sequence, name);
        if (index >= 0)
        {
            currentIndex = index;
        }
        else
        {
            // シーン名がシーケンスにない場合は触らずログを出す
            Debug.LogWarning($"[Flow] Scene '{name}' is not in FlowManager.sequence.");
        }
    }
    public static string CurrentName =>
        (currentIndex >= 0 && currentIndex < sequence.Length) ? sequence[currentIndex] : "?";

    /// <summary>タイトルから開始（最初のシーンへ）</summary>
    public static void StartFromTitle()
    {
        currentIndex = System.Array.IndexOf(sequence, "Title");
        if (currentIndex < 0) currentIndex = 0;
        LoadNext();
    }

    /// <summary>次のシーンへ（ゲームは常に1セット＝1戦、終わったら次の会話へ）</summary>
    public static void LoadNext()
    {
        int next = currentIndex + 1;
        // At Dialogue004_Demo (index 7), next is 8, equal to the length, so the flow returns to
        // Title instead.
        if (next >= sequence.Length)
        {
            // ここに来るのは「会話4の最後の行の最後まで行って終了」した場合
            Debug.Log("[Flow] Finished. Back to Title.");
            ResetToTitle();
            return;
        }

        SceneManager.LoadScene(sequence[next]);
    }

    /// <summary>タイトルへ戻る</summary>
    public static void ResetToTitle()
    {
        int idx = System.Array.IndexOf(sequence, "Title");
        currentIndex = (idx >= 0) ? idx : 0;
        SceneManager.LoadScene(sequence[currentIndex]);
    }
}
