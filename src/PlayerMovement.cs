using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PlayerMovement : MonoBehaviour
{
    [SerializeField] GameObject mLevelSpriteShape;
    [SerializeField] ParticleSystem mSnowScrapingBack;
    [SerializeField] ParticleSystem mSnowScrapingMiddle;
    [SerializeField] ParticleSystem mFinalEffect;
    [SerializeField] ParticleSystem mSpinEffect;
    [SerializeField] AudioSource mSnowScrapingSound;
    [SerializeField] AudioSource mSpinSound;
    [SerializeField] AudioSource mFinalSound;
    [SerializeField]
    internal float mTorque = 1f;

    private Rigidbody2D mRigidBody;
    private Quaternion mPlayerStartRot;
    private Quaternion mPlayerCurrentRot;
    private float mCurRotZ;
    private float mStartRotZ;
    /// <summary>
    /// Holds "left", "right", or null when no rotation input is held.
    /// </summary>
    private string mRotDir = "";
    private int mSpinsCount;
    private int mOldSpinsCount;
    /// <summary>
    /// Game states: "" before start, "Play" while riding, "End" after the finish trigger.
    /// </summary>
    private string mGameState = "";
    private bool mRotateLeftButtonDown;
    private bool mRotateRightButtonDown;

    #region GameState
    public string GameState
    {
        get
        {
            return mGameState;
        }
        private set
        {
            mGameState = value;
        }
    }
    #endregion

    #region SpinsCount
    public int SpinsCount
    {
        get
        {
            return mSpinsCount;
        }
        private set
        {
            mSpinsCount = value;
        }
    }
    #endregion

    // Start is called before the first frame update
    void Start()
    {
        mRigidBody = GetComponent<Rigidbody2D>();
        // Gravity stays off until Play, so the rider waits at the top.
        mRigidBody.gravityScale = 0f;
        mGameState = "";
    }

    // Update is called once per frame
    void Update()
    {
        if (GameState == "Play")
        {
            GetRotationData();
            CheckForASpin();
        }
    }
    private void FixedUpdate()
    {
        if (GameState == "Play")
        {
            RotatePlayer();
        }
        else
        {
            //Restart from the beginning
            if (Input.GetButton("Jump"))
            {
                if (GameState == "End")
                {
                    ReloadScene();
                }
                //Start the game
                if (GameState == "")
                {
                    Play();
                }
            }
        }
    }

    public void RotateLeftButtonDown()
    {
        mRotateLeftButtonDown = true;
        // Pressing an on-screen button marks the current angle as the start of a new spin, as the
        // arrow keys do.
        mPlayerStartRot = mPlayerCurrentRot;
    }
    public void RotateRightButtonDown()
    {
        mRotateRightButtonDown = true;
        mPlayerStartRot = mPlayerCurrentRot;
    }
    public void RotateLeftButtonUp()
    {
        mRotateLeftButtonDown = false;
    }
    public void RotateRightButtonUp()
    {
        mRotateRightButtonDown = false;
    }

    public void Play()
    {
        mGameState = "Play";
        // Turns on gravity, so the rider only starts sliding here.
        mRigidBody.gravityScale = 1.3f;
        GameObject[] arrayUI = GameObject.FindGameObjectsWithTag("ControlButtons");
        foreach (GameObject curButton in arrayUI)
        {
            curButton.GetComponent<Image>().enabled = true;
        }
        // Find only returns active objects, so calling Play a second time throws once the button
        // is hidden.
        GameObject.Find("Start Button").SetActive(false);
    }

    private void GetRotationData()
    {
        mPlayerCurrentRot = this.transform.rotation;
        mCurRotZ = mPlayerCurrentRot.eulerAngles.z;

        //Get when we have pressed left or right
        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            // The start angle is only reset on the frame a key goes down, so one long hold counts
            // against one start angle.
            mPlayerStartRot = mPlayerCurrentRot;
        }
        else if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            mPlayerStartRot = mPlayerCurrentRot;
        }

        // Determine the direction of rotation
        if (Input.GetKey(KeyCode.LeftArrow) || mRotateLeftButtonDown == true)
        {
            if (mRotDir != "left")
                mRotDir = "left";
        }
        else if (Input.GetKey(KeyCode.RightArrow) || mRotateRightButtonDown == true)
        {
            if (mRotDir != "right")
                mRotDir = "right";
        }
        else
        {
            // Null here means no rotation, which fails both spin checks.
            mRotDir = null;
        }
    }

    //Function to see if we started & ended in the right range of angles for a spin
    private bool YouMadeARightSpin()
    {
        mStartRotZ = mPlayerStartRot.eulerAngles.z;

        //Make sure the start rotation is at the beginning of the rotation
        if ((mStartRotZ > 0 && mStartRotZ < 90) || (mStartRotZ > 270))
        {
            // Right turns lower z, so from near upright a right spin crosses 270 and 180 before
            // reaching the 100 to 180 window.
            if ((mCurRotZ > 100 && mCurRotZ < 180) && (mRotDir == "right"))
            {
                return true;
            }
            return false;
        }
        return false;
    }
    //Function to see if we started & ended in the right range of angles for a spin
    private bool YouMadeALeftSpin()
    {
        mStartRotZ = mPlayerStartRot.eulerAngles.z;
        
        //Make sure the start rotation is at the beginning of the rotation
        if ((mStartRotZ > 0 && mStartRotZ < 90) || (mStartRotZ > 270))
        {
            // Left turns raise z, so a left spin passes 90 and 180 on its way to the 200 to 250
            // window.
            if ((mCurRotZ > 200 && mCurRotZ < 250))
            {
                if (mRotDir == "left")
                {
                    return true;
                }
                return false;
            }
            return false;
        }
        return false;
    }

    //Function to see if we have finnished a spin
    private void CheckForASpin()
    {
        //Both a left and a right spin will get you a point
        if (YouMadeARightSpin() || YouMadeALeftSpin())
        {
            //Count the spin, but make sure you don't count the same one multiple times
            if (mOldSpinsCount > SpinsCount)
            {
                SpinsCount = mOldSpinsCount;
                mSpinSound.Play();
                mSpinEffect.Play();
            }
        }
        else
        {
            mOldSpinsCount = SpinsCount + 1;
        }
    }

    private void RotatePlayer()
    {
        //Any torque you put on at a certain time will stay until you put more on at a different time, so just rotate when you go one way or andother
        if (Input.GetKey(KeyCode.LeftArrow) || mRotateLeftButtonDown == true)
            mRigidBody.AddTorque(mTorque * Time.deltaTime);
        else if (Input.GetKey(KeyCode.RightArrow) || mRotateRightButtonDown == true)
            mRigidBody.AddTorque(-mTorque * Time.deltaTime);
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        // Scraping effects only start during play, but the exit handler stops them in any state.
        if (other.collider.tag == "Ground" && GameState == "Play")
        {
            //grass scraping at the beginning
            mSnowScrapingBack.Play();
            mSnowScrapingMiddle.Play();
        }
    }

    private void OnCollisionExit2D(Collision2D other)
    {
        if (other.collider.tag == "Ground")
        {
            mSnowScrapingBack.Stop();
            mSnowScrapingMiddle.Stop();
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Finish")
        {           
            // The finish effect replays on every entry, while the sound plays only on the first.
            mFinalEffect.Play();
            if (GameState != "End")
            {
                mFinalSound.Play();
            }
            GameState = "End";
            // Make the level wiggle after the game is over
            mLevelSpriteShape.GetComponent<SurfaceEffector2D>().speed = 1f;
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.tag == "Finish")
        {
            // Stop the level from wiggling
            mLevelSpriteShape.GetComponent<SurfaceEffector2D>().speed = 0f;
        }
    }

    // Retry button
    public void ReloadScene()
    {
        // Reloading the active scene resets every score, state and effect to its starting value.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
}
