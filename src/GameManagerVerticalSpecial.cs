/*
 * Keeps score for a player-versus-AI match played with a BallVerticalSpecial and ends it when
 * either side reaches winPoint. Space starts the first round toward a random side. Each goal
 * reported through OnGoalScored updates the score labels and then either reserves the ball or
 * freezes the game by setting Time.timeScale to 0. While frozen, a player win advances the scene
 * flow on Enter or left click, and an AI win resets both scores and restarts on Space without
 * reloading the scene.
 */
using UnityEngine;
using TMPro;

/*  SPECIAL用コード  */
public class GameManagerVerticalSpecial : MonoBehaviour
{
    [Header("Core")]
    public BallVerticalSpecial ball;

    [Header("UI")]
    public TextMeshProUGUI playerScoreText;
    public TextMeshProUGUI aiScoreText;
    public TextMeshProUGUI startText;

    int playerScore = 0;
    int aiScore = 0;
    bool isPlaying = false;

    //  対戦用追加
    public int winPoint = 5;

    bool gameOver = false;
    bool aiWon = false;

    void Start()
    {
        // Because Time.timeScale persists across scene loads, it is forced back to 1 so this scene
        // never opens frozen.
        Time.timeScale = 1f;        // 初期化は安全に動かす
        isPlaying = false;
        gameOver = false;
        aiWon = false;

        if (startText)
        {
            startText.gameObject.SetActive(true);
            startText.text = "SPACEキーでスタート！";
        }
        if (ball) ball.Pause();
        UpdateScoreUI();
    }

    void Update()
    {
        // ==== 終了演出中の入力 ====
        if (gameOver)
        {
            // 君の勝ち：クリック or Enter で次へ
            if (!aiWon)
            {
                // timeScale goes back to 1 before FlowManager loads the next scene, since the
                // frozen value would otherwise carry into it.
                if (Input.GetKeyDown(KeyCode.Return) || Input.GetMouseButtonDown(0))
                {
                    Time.timeScale = 1f;              // ★必ず戻す
                    FlowManager.LoadNext();   // ★次はFlowが決める
                    return;
                }
            }

            // AIの勝ち：Space でリトライ（このシーン内で再開）
            if (aiWon && Input.GetKeyDown(KeyCode.Space))
            {
                // スコアリセット＆テキスト戻し
                playerScore = 0;
                aiScore = 0;
                UpdateScoreUI();

                // State goes straight back to playing, skipping the start prompt, so the retry
                // serves at once.
                gameOver = false;
                aiWon = false;
                isPlaying = true;

                if (startText) startText.gameObject.SetActive(false);

                Time.timeScale = 1f;                  // 動き出す前に必ず戻す
                if (ball)
                {
                    int side = (Random.value < 0.5f) ? 1 : -1; // 新規ラウンド開始
                    ball.StartRound(side);
                }
                return;
            }

            return; // それ以外の入力は受けない
        }

        // ==== 通常時：SPACEでスタート ====
        if (!isPlaying && Input.GetKeyDown(KeyCode.Space))
        {
            isPlaying = true;
            if (startText) startText.gameObject.SetActive(false);

            int side = (Random.value < 0.5f) ? 1 : -1;
            if (ball) ball.StartRound(side);
        }
    }


    // ====== 得点処理（引数で統一）======
    // isTopGoal == true  : 上ゴール（画面上側）= プレイヤーの得点
    // isTopGoal == false : 下ゴール（画面下側）= AIの得点
    public void OnGoalScored(bool isTopGoal)
    {
        // Nothing counts unless a round is in progress, which blocks goals before the first Space
        // and after the match ends.
        if (!isPlaying || gameOver) return;

        if (isTopGoal)
        {
            // プレイヤー得点 → toward=-1 で再開
            playerScore++;
            UpdateScoreUI();
            CheckWinOrProceed(-1);
        }
        else
        {
            // AI得点 → toward=+1 で再開
            aiScore++;
            UpdateScoreUI();
            CheckWinOrProceed(+1);
        }
    }

    // ====== 勝敗判定→継続時はリセットしてサーブ ======
    void CheckWinOrProceed(int toward)
    {
        // The player's total is checked before the AI's; a continuing round serves toward -1 after
        // the player's point and +1 after the AI's.
        if (playerScore >= winPoint)
        {
            // プレイヤー勝利
            ShowMessage("君の勝ち！\n（Enter または 左クリック）");
            EnterGameOver(playerWon: true);
            return;
        }

        if (aiScore >= winPoint)
        {
            // AI勝利
            ShowMessage("リトライする？（SPACEキー）");
            EnterGameOver(playerWon: false);
            return;
        }

        // 継続：toward の向きにサーブし直す
        if (ball) ball.ResetAndServe(toward);
    }

    // ====== 終了状態へ ======
    void EnterGameOver(bool playerWon)
    {
        isPlaying = false;
        gameOver = true;
        aiWon = !playerWon;

        if (ball) ball.Pause();
        // Freezing timeScale stops scaled time while Update keeps running, which is how the
        // end-of-match input above is still read.
        Time.timeScale = 0f;                      // ★停止
    }

    // ====== UI ======
    void ShowMessage(string msg)
    {
        if (!startText) return;
        startText.text = msg;
        startText.gameObject.SetActive(true);
    }

    void UpdateScoreUI()
    {
        if (playerScoreText) playerScoreText.text = playerScore.ToString();
        if (aiScoreText) aiScoreText.text = aiScore.ToString();
    }
}
