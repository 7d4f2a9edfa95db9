/*
 * Plays the vertical Pong scenes: serving, scoring, wins and losses, paddle bounce angles, the
 * special ball's speed-up, and the layout of the playfield. The tests move the ball by setting its
 * Rigidbody2D position and velocity directly and then stepping frames. Play.Until fails the test
 * if the expected bounce or score does not come in time. A served ball always moves at speed 8.
 */
using UnityEngine;
using Xunit;

public class PongTests
{
    static float Speed(Rigidbody2D body)
    {
        // Speed is the length of the velocity vector, so angled shots can be compared with the
        // serve speed.
        return System.MathF.Sqrt(body.linearVelocity.x * body.linearVelocity.x + body.linearVelocity.y * body.linearVelocity.y);
    }

    // Sends the ball down onto the player's paddle, offset from its centre, until it bounces.
    static void HitPlayerPaddle(Rigidbody2D ball, float offset)
    {
        // The ball starts at y -2.5, just above the player's paddle at y -3. It moves at 8
        // straight down.
        ball.position = new Vector2(offset, -2.5f);
        ball.linearVelocity = new Vector2(0f, -8f);
        // The bounce is detected as the vertical velocity turning positive within 0.2 s.
        Play.Until(() => ball.linearVelocity.y > 0f, 0.2f);
    }

    [Fact]
    public void MatchServesScoresAndRestartsAfterALoss()
    {
        Play.Load("Gameplay001");
        // A win point of 2 keeps the match short.
        Object.FindObjectOfType<GameManagerVertical>().winPoint = 2;
        var ball = Play.Get<Rigidbody2D>("Ball");
        var ai = Play.Get<Transform>("AIPaddle");
        // The player holds right the whole time, so the AI scores.
        Player.axis = 1f;
        Play.Press(KeyCode.Space);
        Assert.Equal(8f, Speed(ball), 3);

        Play.Wait(0.3f);
        // The AI paddle must follow the ball's x to within 0.05.
        Assert.InRange(ai.position.x - ball.position.x, -0.05f, 0.05f);
        Play.Until(() => Play.Shown("AIScore") == "1");
        // The held paddle stops at x 2.5 and goes no further.
        Assert.Equal(2.5f, Play.Get<Transform>("PlayerPaddle").position.x, 3);
        // After a goal the ball is served again, moving up.
        Assert.True(ball.linearVelocity.y > 0f);

        Play.Until(() => Play.Shown("AIScore") == "2");
        // The loss stops time. Return reloads the scene, and Space then starts again from 0-0 at
        // full time scale.
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("リトライする？（SPACEキー）", Play.Shown("StartText"));
        Play.Press(KeyCode.Return);
        Assert.Equal("Gameplay001", Play.Scene);
        Play.Press(KeyCode.Space);
        Assert.Equal(("0", "0", 1f), (Play.Shown("PlayerScore"), Play.Shown("AIScore"), Time.timeScale));
        Assert.Equal(8f, Speed(ball), 3);
    }

    [Fact]
    public void PlayerWinWaitsForEnterAndGoalsOutsidePlayDoNotCount()
    {
        Play.Load("Gameplay001");
        var manager = Object.FindObjectOfType<GameManagerVertical>();
        manager.winPoint = 1;
        // A goal before the serve does not count.
        manager.OnGoalScored(true);
        Assert.Equal("0", Play.Shown("PlayerScore"));

        Play.Press(KeyCode.Space);
        // The ball is placed at y 5.2, near the top goal at y 5.5.
        Play.Get<Rigidbody2D>("Ball").position = new Vector2(0f, 5.2f);
        Play.Wait(0.05f);
        Assert.Equal(("1", 0f), (Play.Shown("PlayerScore"), Time.timeScale));
        Assert.StartsWith("君の勝ち", Play.Shown("StartText"));
        // A goal after the match is decided is not counted.
        manager.OnGoalScored(false);
        Assert.Equal("0", Play.Shown("AIScore"));

        // After a win, Space does not restart. Only Return moves on, and it restores the time
        // scale.
        Play.Press(KeyCode.Space);
        Assert.Equal(("1", 0f), (Play.Shown("PlayerScore"), Time.timeScale));
        Play.Press(KeyCode.Return);
        Assert.Equal(("Dialogue002", 1f), (Play.Scene, Time.timeScale));
    }

    [Fact]
    public void PaddleHitAngleFollowsWhereItHitAndWallsBounce()
    {
        Play.Load("Gameplay001");
        Play.Press(KeyCode.Space);
        var ball = Play.Get<Rigidbody2D>("Ball");

        // A centre hit sends the ball straight up at speed 8.
        HitPlayerPaddle(ball, 0f);
        Assert.Equal(0f, ball.linearVelocity.x, 3);
        Assert.Equal(8f, ball.linearVelocity.y, 3);

        HitPlayerPaddle(ball, 0.75f);
        // An offset of 0.75 gives 60° from vertical: x = 8·sin 60° ≈ 6.928, while the speed stays
        // 8.
        Assert.Equal(8f * Mathf.Sin(60f * Mathf.Deg2Rad), ball.linearVelocity.x, 3);
        Assert.Equal(8f, Speed(ball), 3);

        // The ball is sent right toward the wall. After 0.1 s it must be moving left and still
        // inside the field.
        ball.position = new Vector2(2.2f, 0f);
        ball.linearVelocity = new Vector2(8f, 1f);
        Play.Wait(0.1f);
        Assert.True(ball.linearVelocity.x < 0f);
        Assert.InRange(ball.position.x, 0f, 2.8125f - 0.3f - 0.15f);
    }

    [Fact]
    public void SpecialBallSpeedsUpEachHitUpToMaxAndResetsOnServe()
    {
        Play.Load("Gameplay003");
        var special = Object.FindObjectOfType<BallVerticalSpecial>();
        special.maxSpeed = 9f;
        Play.Press(KeyCode.Space);
        var ball = Play.Get<Rigidbody2D>("Ball");
        Assert.Equal(8f, Speed(ball), 3);

        HitPlayerPaddle(ball, 0f);
        // Each hit adds 0.6: 8 becomes 8.6, then 9.2 capped to the max of 9, and it stays at 9.
        Assert.Equal(8.6f, Speed(ball), 3);
        HitPlayerPaddle(ball, 0f);
        Assert.Equal(9f, Speed(ball), 3);
        HitPlayerPaddle(ball, 0f);
        Assert.Equal(9f, Speed(ball), 3);

        // A ball past the bottom scores for the AI, and the new serve is back at 8.
        ball.position = new Vector2(0f, -5.2f);
        Play.Wait(0.05f);
        Assert.Equal("1", Play.Shown("AIScore"));
        Assert.Equal(8f, Speed(ball), 3);
    }

    [Fact]
    public void PlayfieldIsPlacedFromTheCameraSize()
    {
        Play.Load("Gameplay001");
        var left = Play.Get<BoxCollider2D>("LeftWall");
        var top = Play.Get<BoxCollider2D>("TopGoal");
        // The left wall sits 0.15 inside the edge at -2.8125 and is solid. The top goal is a
        // trigger at y 5.5, 5.625 wide, which is twice 2.8125.
        Assert.Equal((-2.8125f + 0.15f, 10f, false), (left.transform.position.x, left.size.y, left.isTrigger));
        Assert.Equal((5.5f, 5.625f, true), (top.transform.position.y, top.size.x, top.isTrigger));
        // The paddles start at y -3 and 3, with the ball midway between them.
        Assert.Equal(-3f, Play.Get<Transform>("PlayerPaddle").position.y);
        Assert.Equal(3f, Play.Get<Transform>("AIPaddle").position.y);
        Assert.Equal(0f, Play.Get<Transform>("Ball").position.y);
    }
}
