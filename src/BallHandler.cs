/*
 * Removes a launched ball in one of three ways: it stalls, it collides with something tagged
 * "Beam" or "Reciever", or it is clicked. Launch starts a coroutine that polls the ball's speed.
 * If the ball stalls while still launched, it is removed exactly like a beam hit: death particle,
 * removal through SenderScript, beamHitValue score, power-up spawn and sound. Every removal path
 * clears isLaunched first, so the stall check cannot remove a ball a second time after a collision
 * or click has handled it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BallHandler : MonoBehaviour
{
    public bool bounce;
    public bool joker;

    public Transform deathParticle;
    public int percentage;
    public AudioClip sound;

    AudioSource source;
    Rigidbody2D rigid2d;
    bool isLaunched;
    /// <summary>
    /// Holds the stall-check coroutine so the collision and click handlers can stop it before
    /// removing the ball.
    /// </summary>
    Coroutine checkVel;

    public int surviveValue = 1;
    public int beamHitValue = -1;
    public float speed = 1;
    int layeredBall = 4;
    private void Awake()
    {
        source = PlayerHandler.instance.GetComponent<AudioSource>();
        rigid2d = GetComponent<Rigidbody2D>();
    }
    public void Launch()
    {
        isLaunched = true;
        checkVel = StartCoroutine(checkVelocity());
    }
    IEnumerator checkVelocity()
    {
        // The first half-second wait gives a newly launched ball time to gain speed; without it, a
        // ball still near zero velocity when Launch runs would be removed at once.
        yield return new WaitForSecondsRealtime(0.5f);
        // Polls every 0.3 s of real time, unaffected by timeScale, until the speed falls to 0.1 or
        // below.
        while (rigid2d.velocity.magnitude > 0.1f)
        {
            yield return new WaitForSecondsRealtime(0.3f);
        }
        if (isLaunched)
        {
            isLaunched = false;
            Instantiate(deathParticle, transform.position, Quaternion.identity);
            SenderScript.removeBall(percentage, gameObject);
            // A stalled ball costs the same as a beam hit, beamHitValue, which defaults to -1.
            PlayerHandler.instance.UpdateScore(beamHitValue);
            PlayerHandler.instance.powerHandler.spawnPowerUp(transform.position);
            source.PlayOneShot(sound, 2);
        }
    }
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.transform.tag == "Beam")
        {
            isLaunched = false;
            StopCoroutine(checkVel);
            Instantiate(deathParticle, transform.position, Quaternion.identity);
            SenderScript.removeBall(percentage, gameObject);
            PlayerHandler.instance.UpdateScore(beamHitValue);
            PlayerHandler.instance.powerHandler.spawnPowerUp(transform.position);
            source.PlayOneShot(sound, 2);
        }
        else if (collision.transform.tag == "Reciever")
        {
            // Reaching a "Reciever" adds surviveValue (default 1) and removes the ball without a
            // death particle or sound.
            isLaunched = false;
            StopCoroutine(checkVel);
            PlayerHandler.instance.UpdateScore(surviveValue);
            SenderScript.removeBall(percentage, gameObject);
            PlayerHandler.instance.powerHandler.spawnPowerUp(transform.position);
        }
    }
    private void OnMouseDown()
    {
        // A click removal changes no score and spawns no power-up.
        if (PlayerHandler.instance.powerHandler.allowBallRemoval)
        {
            isLaunched = false;
            StopCoroutine(checkVel);
            Instantiate(deathParticle, transform.position, Quaternion.identity);
            SenderScript.removeBall(percentage, gameObject);
            source.PlayOneShot(sound, 2);
        }
    }
}
