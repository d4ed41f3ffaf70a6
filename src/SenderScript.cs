/*
 * Drops balls from above the screen on a repeating coroutine, at an interval that shortens as the
 * speed multiplier rises. The prefab comes from a 100-slot key table filled by
 * UpdatePercentageList, and the pool queue for that key supplies the instance. Straight balls
 * start inside one of five lanes, while bouncing balls start from precomputed x positions with a
 * sideways direction. The pool and the launched list are static, so removeBall needs no instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Script is responsible for spawning balls and randomly choosing a prefab to use from the percentage list. Prefabs get enquequed and dequeued like a pool.
/// </summary>
public class SenderScript : MonoBehaviour
{
    public List<Transform> BallPrefabs;
    public int prefabPoolSize = 100;
    public static List<Transform> dequedBalls = new List<Transform>();
    private static Dictionary<int, Queue<Transform>> objectPool = new Dictionary<int, Queue<Transform>>();
    private Vector3 spawnPosition;
    private float spacing;

    private int[] keyList = new int[100];

    public float SendInterval = 2;

    private List<float> bouncePositions = new List<float>();
    private List<int> bounceDirections = new List<int>();

    void Start()
    {
        // spacing is the width of one spawn lane.
        spacing = GameChecker.instance.screenWidth / GameChecker.positionDivisible;
        spawnPosition = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 1, 0)) + Vector3.up;
        fillObjectPool();
        GetBouncePosition(0.4f);
    }

    public IEnumerator CustomUpdate()
    {
        while (true)
        {
            // Waits SendInterval/3 plus 2*SendInterval/(3*multiplier): with SendInterval 2 that is
            // 2 s at 1x and about 1.11 s at 3x. It loops until stopped, so it must be run with
            // StartCoroutine.
            yield return new WaitForSeconds(SendInterval / 3 + (2 * SendInterval) / (3 * PlayerHandler.instance.GetSpeedMultiplier()));

            SpawnBall();
        }
    }

    /// <summary>
    /// Spawn a ball with the correct size, position and a randomized key.
    /// </summary>
    void SpawnBall()
    {
        int randomPrefab = Random.Range(0, 100);
        // bouncePositions and bounceDirections are filled in pairs, so one index selects matching
        // entries.
        int available = Random.Range(0, bouncePositions.Count - 1);

        // Each prefab's queue holds prefabPoolSize balls, and Dequeue throws if more than that are
        // out at once.
        Transform ball = GetBall(keyList[randomPrefab]);

        if (!ball.GetComponent<BallHandler>().bounce)
        {
            ball.position = new Vector3(GetStraightPosition(ball.localScale.x), spawnPosition.y, transform.position.z);
        }
        else
        {
            ball.position = new Vector3(bouncePositions[available], spawnPosition.y, transform.position.z);
        }

        GameChecker.instance.CheckForNewBall(keyList[randomPrefab]);

        // Straight balls head straight down. Bouncing ones get a sideways part opposite to the
        // stored direction, so direction 1 gives (-1,-1), normalized to about (-0.71,-0.71).
        Vector3 direction = new Vector3(0, -1);

        if (ball.GetComponent<BallHandler>().bounce)
        {
            direction += new Vector3(-bounceDirections[available], 0);
        }
        direction.Normalize();

        // Launch strength is the ball's own speed times the speed multiplier, applied as a single
        // force push.
        ball.GetComponent<Rigidbody2D>().AddForce(direction * ball.GetComponent<BallHandler>().speed * PlayerHandler.instance.GetSpeedMultiplier());
        ball.GetComponent<BallHandler>().Launch();
    }

    /// <summary>
    /// Fills the object pool by filling a queue with the prefabs up to the size.
    /// </summary>
    void fillObjectPool()
    {
        for (int i = 0; i < BallPrefabs.Count; i++)
        {
            Queue<Transform> queue = new Queue<Transform>();
            for (int k = 0; k < prefabPoolSize; k++)
            {
                Transform temp = Instantiate(BallPrefabs[i], Vector3.zero, Quaternion.identity);
                temp.gameObject.SetActive(false);
                queue.Enqueue(temp);
            }
            // Pool keys are prefab indices. Dictionary.Add throws on an existing key, and the pool
            // is static, so filling can't repeat while these keys remain.
            objectPool.Add(i, queue);
        }
    }

    /// <summary>
    /// Updates the percentage list which is responsible for balls spawned.
    /// </summary>
    /// <param name="numBalls"></param>
    public void UpdatePercentageList(int numBalls)
    {
        numBalls = Mathf.Clamp(numBalls, 1, BallPrefabs.Count);

        int key = 99;

        // Each prefab above 0 takes 100/numBalls slots from the top of the table, and key 0 takes
        // the rest. For 3, slots 99-67 hold 2, 66-34 hold 1 and 33-0 hold 0, giving prefab 0 34
        // chances in 100. keyList[0] is never written and stays 0.
        int percentage = 100 / numBalls;
        for (int i = numBalls - 1; i > 0; i--)
        {
            for (int k = 0; k < percentage; k++)
            {
                keyList[key--] = i;
            }
        }

        while (key > 0)
        {
            keyList[key--] = 0;
        }
    }

    /// <summary>
    /// Dequeues the ball that gets sent out.
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    Transform GetBall(int key)
    {
        Transform ball = objectPool[key].Dequeue();
        ball.position = new Vector3(0, spawnPosition.y, 0);
        ball.gameObject.SetActive(true);
        // The ball carries the key of the queue it came from.
        ball.GetComponent<BallHandler>().percentage = key;
        dequedBalls.Add(ball);
        return ball;
    }

    float GetStraightPosition(float size)
    {
        // posSize is the lane width minus its usable width, so half of it plus the ball size is
        // kept clear at each lane edge. The result is shifted by half the screen width to centre x
        // on 0.
        float posSize = spacing - GameChecker.instance.screenWidth / GameChecker.lengthDivisible;
        int randomPos = Random.Range(0, 5);

        float spawnBPos = Random.Range(randomPos * spacing + posSize / 2 + size, (randomPos + 1) * spacing - posSize / 2 - size);
        return spawnBPos - GameChecker.instance.screenWidth / 2;
    }

    float GetBouncePosition(float size)
    {
        // Traces upward 45-degree paths from candidate x values at y -6, spaced 0.1 apart across
        // each lane's usable span, starting once toward each wall. While more than 2 from the wall
        // and below about -3, it takes a 2-unit diagonal step, but only if that step lands inside
        // some lane; otherwise the candidate is dropped. At a wall the path reflects and left
        // flips, for up to six steps. Once the path would rise past spawn height, the crossing x
        // and direction are stored.
        float halfWidth = GameChecker.instance.screenWidth / 2 - size / 2;
        float posSize = spacing - GameChecker.instance.screenWidth / GameChecker.lengthDivisible;

        Vector3 outForce = Vector3.zero;
        for (int x = 0; x < 5; x++)
        {
            for (float k = x * spacing + posSize / 2 + size; k < (x + 1) * spacing - posSize / 2 - size; k += 0.1f)
            {
                for (int i = 0; i < 2; i++)
                {
                    bool left = i != 0;

                    bool found = false;

                    outForce = new Vector3(k - GameChecker.instance.screenWidth / 2, -6f, 0f);
                    for (int ki = 0; ki < 6; ki++)
                    {
                        float dist = 0;
                        if (left)
                        {
                            dist = halfWidth - outForce.x;
                        }
                        else
                        {
                            dist = -halfWidth - outForce.x;
                        }
                        float distV = Mathf.Abs(dist);
                        float vertD = distV + outForce.y;

                        if (distV > 2 && outForce.y <= -2.99f)
                        {
                            float dN = left ? outForce.x + 2f : outForce.x - 2f;

                            for (int kF = 0; kF < 5; kF++)
                            {
                                if (dN <= (kF + 1) * spacing - posSize / 2 - size - GameChecker.instance.screenWidth / 2 && dN >= kF * spacing + posSize / 2 + size - GameChecker.instance.screenWidth / 2)
                                {
                                    outForce = new Vector3(dN, 2f + outForce.y, 0f);
                                    found = true;
                                    break;
                                }
                            }

                            if (!found)
                            {
                                break;
                            }
                        }
                        else
                        {
                            if (vertD > spawnPosition.y)
                            {
                                float dif = spawnPosition.y - outForce.y;
                                bouncePositions.Add(outForce.x + (left ? dif : -dif));
                                bounceDirections.Add(left ? 1 : -1);
                                found = true;
                                break;
                            }
                            else
                            {
                                if (left)
                                {
                                    outForce = new Vector3(halfWidth, outForce.y + distV, 0);
                                }
                                else
                                {
                                    outForce = new Vector3(-halfWidth, outForce.y + distV, 0);
                                }
                                left = !left;
                            }
                        }
                    }
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// Requeues the ball.
    /// </summary>
    /// <param name="key"></param>
    /// <param name="ball"></param>
    public static void removeBall(int key, GameObject ball)
    {
        // The key must be the queue the ball came from, which is its percentage value; otherwise
        // the ball joins another prefab's pool.
        objectPool[key].Enqueue(ball.transform);
        dequedBalls.Remove(ball.transform);
        ball.SetActive(false);
        GameChecker.instance.WaitForBalls();
    }
}
