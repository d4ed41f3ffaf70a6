/*
 * Controls a beam across one screen column, held between two particle stones. Start sizes and
 * places the beam from its position index, then hides it. setPosition sends the stones either to
 * the beam's ends or to random points below the screen, and moveBeam eases them there each frame,
 * then reports BeamReady and opens the beam or hides it. The stone colour shows the state: teal
 * when open, black when closed, red while moving or at the open limit.
 */
using UnityEngine;

public class BeamHandlerNew : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;
    public BoxCollider2D boxCollider;

    public int beam = 0;
    public int position;
    public int enterStage = 0;
    public int maxOpenBeams;

    public Transform beamStoneLeft;
    public Transform beamStoneRight;

    public ParticleSystem.MinMaxGradient red;
    public ParticleSystem.MinMaxGradient teal;
    public ParticleSystem.MinMaxGradient black;

    Vector2 velRefLeft, velRefRight;
    float currentMoveSpeed;
    static float moveSpeed = 30;
    bool move;
    Vector2 movePositionLeft;
    Vector2 movePositionRight;
    float moveDownPosition;
    int openBeamNumber = 0;

    private void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        boxCollider = GetComponent<BoxCollider2D>();
    }
    // Start is called before the first frame update
    void Start()
    {
        float screenWidth = GameChecker.instance.screenWidth;

        transform.localScale = new Vector3(screenWidth / GameChecker.lengthDivisible, transform.localScale.y, transform.localScale.z);
        // Column width w = screenWidth / positionDivisible; x = w*position - w/2 - screenWidth/2,
        // the centre of column number position counted from 1 at the left. Example: width 10,
        // divisor 5, position 1 gives 2-1-5 = -4.
        transform.position = new Vector3(screenWidth / GameChecker.positionDivisible * position - screenWidth / GameChecker.positionDivisible / 2 - screenWidth / 2, transform.position.y, transform.position.z);

        // Two units below the bottom edge; moveBeam compares against this plus 1 to tell whether
        // the stones were sent off-screen.
        moveDownPosition = -GameChecker.instance.screenHeight / 2 - 2;
        DeactivateBeam();

        // For any enterStage of 0 or more, stage -1 sends the stones below the screen;
        // deactivating afterwards stops Update until setPosition is called again.
        setPosition(-1);
        gameObject.SetActive(false);
    }

    // Update is called once per frame
    public void Update()
    {
        if (move)
        {
            moveBeam();
        }

    }

    public void BeamPressed()
    {
        // Whether the sprite is enabled is the beam's open/closed state.
        if (spriteRenderer.enabled)
        {
            DeactivateBeam();
            GameChecker.instance.CheckBeams(beam, -1);
        }
        else
        {
            // Captured before ActivateBeam resets the counter to 0, so GameChecker receives the
            // count the beam had while closed.
            int openBeamNumberTemp = openBeamNumber;
            ActivateBeam();

            GameChecker.instance.CheckBeams(beam, openBeamNumberTemp);
        }
    }

    /// <summary>
    /// Only closed beams count. A positive removedBeam lowers the counter only when it is above
    /// that value; zero or negative raises it. Example with maxOpenBeams 2: counter 2 turns the
    /// stones red, and the next raise to 3 resets it and forces the beam open.
    /// </summary>
    public void CheckBeams(int removedBeam)
    {
        if (!spriteRenderer.enabled)
        {
            if (removedBeam > 0)
            {
                if (openBeamNumber > removedBeam)
                {
                    openBeamNumber--;
                }
            }
            else
            {
                openBeamNumber++;
            }

            if (openBeamNumber > maxOpenBeams)
            {
                openBeamNumber = 0;
                ActivateBeam();
            }
            else if (openBeamNumber == maxOpenBeams)
            {
                ColorStone(red);
            }
            else
            {
                ColorStone(black);
            }
        }
    }
    public void ColorStone(ParticleSystem.MinMaxGradient color)
    {
        // MainModule writes through to its particle system, so setting startColor on these locals
        // recolours the stones.
        ParticleSystem.MainModule left = beamStoneLeft.GetComponent<ParticleSystem>().main;
        ParticleSystem.MainModule right = beamStoneRight.GetComponent<ParticleSystem>().main;

        left.startColor = color;
        right.startColor = color;

        // Clearing and pre-simulating one full duration shows the new colour at once instead of
        // waiting for old particles to die out.
        beamStoneLeft.GetComponent<ParticleSystem>().Clear();
        beamStoneLeft.GetComponent<ParticleSystem>().Simulate(left.duration);
        beamStoneLeft.GetComponent<ParticleSystem>().Play();
        beamStoneRight.GetComponent<ParticleSystem>().Clear();
        beamStoneRight.GetComponent<ParticleSystem>().Simulate(right.duration);
        beamStoneRight.GetComponent<ParticleSystem>().Play();
    }
    public void setPosition(int currentStage)
    {
        gameObject.SetActive(true);
        // Once the current stage reaches enterStage, the stones go to the beam's left and right
        // ends; otherwise they go to random x positions below the screen.
        if (currentStage >= enterStage)
        {
            movePositionLeft = new Vector2(transform.position.x - transform.localScale.x / 2, transform.position.y);
            movePositionRight = new Vector2(transform.position.x + transform.localScale.x / 2, transform.position.y);
        }
        else
        {
            movePositionLeft = new Vector2(Random.Range(-GameChecker.instance.screenWidth / 2, GameChecker.instance.screenWidth / 2), moveDownPosition);
            movePositionRight = new Vector2(Random.Range(-GameChecker.instance.screenWidth / 2, GameChecker.instance.screenWidth / 2), moveDownPosition);
        }

        move = true;
        // This value is SmoothDamp's smooth time (times deltaTime), so a larger random factor in
        // 0.8–1.2 makes a slower approach.
        currentMoveSpeed = moveSpeed * Random.Range(0.8f, 1.2f);
        DeactivateBeam();
        ColorStone(red);
    }
    void moveBeam()
    {

        beamStoneLeft.transform.position = Vector2.SmoothDamp(beamStoneLeft.transform.position, movePositionLeft, ref velRefLeft, currentMoveSpeed * Time.deltaTime);
        beamStoneRight.transform.position = Vector2.SmoothDamp(beamStoneRight.transform.position, movePositionRight, ref velRefRight, currentMoveSpeed * Time.deltaTime);

        // Both stones must be within 0.02 before they snap into place; BeamReady is then reported
        // once per move.
        if (Vector2.Distance(beamStoneLeft.transform.position, movePositionLeft) < 0.02f && Vector2.Distance(beamStoneRight.transform.position, movePositionRight) < 0.02f)
        {
            move = false;
            beamStoneLeft.transform.position = movePositionLeft;
            beamStoneRight.transform.position = movePositionRight;
            GameChecker.instance.BeamReady();
            if (beamStoneLeft.transform.position.y >= moveDownPosition + 1)
            {
                ActivateBeam();
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }

    void ActivateBeam()
    {
        // Opening always clears the count of changes the beam saw while closed.
        openBeamNumber = 0;
        spriteRenderer.enabled = true;
        boxCollider.enabled = true;
        ColorStone(teal);
    }
    void DeactivateBeam()
    {
        spriteRenderer.enabled = false;
        boxCollider.enabled = false;
        ColorStone(black);
    }
}
