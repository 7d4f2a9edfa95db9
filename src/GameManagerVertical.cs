/*
 * Referees a first-to-winPoint match between the player and an AI, driving a BallVertical through
 * Pause, StartRound and ResetAndServe. It moves through three states: waiting for Space, playing,
 * and game over, where Time.timeScale is 0. OnGoalScored is called from outside; it adds a point,
 * updates the score texts and either serves again or ends the match. A player win then waits for
 * Enter or click to reach the next scene via FlowManager, while an AI win waits for Space to
 * restart in place.
 */
using UnityEngine;
using TMPro;

/*  サンプルコード  */
public class GameManagerVertical : MonoBehaviour
{
    [Header("Core")]
    public BallVertical ball;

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
        // Time.timeScale is global and survives scene loads, so it is reset here in case a
        // previous scene left it at 0.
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
                // Only a player win reacts to Enter or click; timeScale must be restored before
                // the load because it carries over to the next scene.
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

                gameOver = false;
                aiWon = false;
                isPlaying = true;

                if (startText) startText.gameObject.SetActive(false);

                Time.timeScale = 1f;                  // 動き出す前に必ず戻す
                if (ball)
                {
                    // The serve direction, 1 or -1, is picked at random with equal odds.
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
        // Goals before the first Space or after the match ends are ignored, so the scores stay
        // frozen.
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
        // The player is checked first; with winPoint 5, the fifth goal ends the match instead of
        // serving again.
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
