/*
 * Drives a ball that travels mainly up or down the screen. It stays frozen at its spawn point
 * until StartRound turns physics on and serves it, and ResetAndServe re-serves it from that point
 * mid-round. Pause freezes it again. A hit on an object tagged Paddle sets a new direction from
 * where the ball struck, always at the fixed speed.
 */
using UnityEngine;

public class BallVertical : MonoBehaviour
{
    public float speed = 8f;
    public Vector2 initialDir = new Vector2(0.2f, 1f);
    public float maxBounceAngleDeg = 60f;

    Rigidbody2D rb;
    Vector3 startPos;
    float maxBounceAngleRad;

    void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        startPos = transform.position;
        maxBounceAngleRad = maxBounceAngleDeg * Mathf.Deg2Rad;

        rb.simulated = false;
        rb.linearVelocity = Vector2.zero;
        transform.position = startPos;
    }

    /// ラウンド開始：toward が -1:下ゴール向き / +1:上ゴール向き
    public void StartRound(int toward)
    {
        transform.position = startPos;
        rb.linearVelocity = Vector2.zero;
        rb.simulated = true;

        // A toward value below zero serves downward; zero or above serves upward.
        Vector2 dir = (toward < 0) ? Vector2.down : Vector2.up;
        Serve(dir);
    }

    /// ラウンド中：初期位置に戻して toward に再送
    public void ResetAndServe(int toward)
    {
        // Unlike StartRound, this leaves rb.simulated as it is.
        transform.position = startPos;
        rb.linearVelocity = Vector2.zero;

        Vector2 dir = (toward < 0) ? Vector2.down : Vector2.up;
        Serve(dir);
    }

    public void Pause()
    {
        rb.simulated = false;
        rb.linearVelocity = Vector2.zero;
        transform.position = startPos;
    }

    void Serve(Vector2 dir)
    {
        // The up or down direction gets a small sideways tilt from initialDir. With (0.2, 1), an
        // upward serve comes out at about (0.06, 1.29) before normalizing.
        dir = (dir + initialDir.normalized * 0.3f).normalized;
        rb.linearVelocity = dir * speed;
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        if (!col.collider.CompareTag("Paddle")) return;

        float paddleCenterX = col.collider.bounds.center.x;
        float hitPointX = col.GetContact(0).point.x;
        float halfWidth = col.collider.bounds.size.x * 0.5f;

        // relative runs from -1 at the paddle's left edge to +1 at its right. For example, a hit
        // halfway to the right edge gives 0.5, so with the 60° maximum the angle is 30° and newDir
        // is (0.5, 0.87 × dirY).
        float relative = Mathf.Clamp((hitPointX - paddleCenterX) / halfWidth, -1f, 1f);
        float angle = relative * maxBounceAngleRad;

        float dirY = Mathf.Sign(rb.linearVelocity.y);
        Vector2 newDir = new Vector2(Mathf.Sin(angle), Mathf.Cos(angle) * dirY);

        rb.linearVelocity = newDir.normalized * speed;
    }
}
