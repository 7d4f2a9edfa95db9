/*
 * Drives a vertically travelling ball whose speed builds up during play. Physics stays off until
 * StartRound. Each paddle hit bends the ball by where it struck and adds speedStep to
 * currentSpeed, up to maxSpeed. StartRound, ResetAndServe and Pause all put currentSpeed back to
 * speed.
 */
using UnityEngine;

public class BallVerticalSpecial : MonoBehaviour
{
    [Header("Speed")]
    public float speed = 8f;
    public float speedStep = 0.6f;
    public float maxSpeed = 18f;

    [Header("Serve / Bounce")]
    public Vector2 initialDir = new Vector2(0.2f, 1f);
    public float maxBounceAngleDeg = 60f;

    /// <summary>
    /// This is the speed used by Serve and by paddle bounces. With the defaults it goes 8, 8.6, 9.2
    /// and so on, and reaches the 18 cap on the 17th paddle hit.
    /// </summary>
    private float currentSpeed;
    private Rigidbody2D rb;
    private Vector3 startPos;
    private float maxBounceAngleRad;

    void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        startPos = transform.position;
        maxBounceAngleRad = maxBounceAngleDeg * Mathf.Deg2Rad;

        rb.simulated = false;
        rb.linearVelocity = Vector2.zero;
        transform.position = startPos;

        currentSpeed = speed;
    }

    public void StartRound(int toward)
    {
        transform.position = startPos;
        rb.linearVelocity = Vector2.zero;
        rb.simulated = true;

        currentSpeed = speed;

        Vector2 dir = (toward < 0) ? Vector2.down : Vector2.up;
        Serve(dir);
    }

    public void ResetAndServe(int toward)
    {
        transform.position = startPos;
        rb.linearVelocity = Vector2.zero;

        // 速度をリセットして再送
        currentSpeed = speed;

        Vector2 dir = (toward < 0) ? Vector2.down : Vector2.up;
        Serve(dir);
    }

    public void Pause()
    {
        rb.simulated = false;
        rb.linearVelocity = Vector2.zero;
        transform.position = startPos;

        currentSpeed = speed;
    }

    void Serve(Vector2 dir)
    {
        dir = (dir + initialDir.normalized * 0.3f).normalized;
        rb.linearVelocity = dir * currentSpeed;
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        // Contacts are ignored while physics is off, as after Pause.
        if (!rb.simulated) return;

        if (col.collider.CompareTag("Paddle"))
        {
            float paddleCenterX = col.collider.bounds.center.x;
            float hitPointX = col.GetContact(0).point.x;
            float halfWidth = col.collider.bounds.size.x * 0.5f;

            float relative = Mathf.Clamp((hitPointX - paddleCenterX) / halfWidth, -1f, 1f);
            float angle = relative * maxBounceAngleRad;

            // Mathf.Sign returns +1 for zero, so a ball with no vertical speed at contact leaves
            // upward.
            float dirY = Mathf.Sign(rb.linearVelocity.y);
            Vector2 newDir = new Vector2(Mathf.Sin(angle), Mathf.Cos(angle) * dirY);

            currentSpeed = Mathf.Min(currentSpeed + speedStep, maxSpeed);
            rb.linearVelocity = newDir.normalized * currentSpeed;
        }
    }
}
