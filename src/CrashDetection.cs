/*
 * Reacts to the collider this script sits on touching or leaving objects tagged "Ground", unless
 * the PlayerMovement state is "End". On touch it plays the snow effect and crash sound, adds one
 * to CrashesCount (which FollowScript reads for the score) and pushes the player's Rigidbody2D
 * against its turning direction. On leaving it stops the snow and plays the blood effect. Start
 * must first find "PLAYER_SnowFlier" and cache its components.
 */
using UnityEngine;
using UnityEngine.UI;

public class CrashDetection : MonoBehaviour
{
    [SerializeField] private ParticleSystem mSnowEffect;
    [SerializeField] private ParticleSystem mBloodEffect;
    [SerializeField] private AudioSource mCrashSound;

    #region CrashesCount
    private int mCrashesCount;
    public int CrashesCount
    {
        get
        {
            return mCrashesCount;
        }
        private set
        {
            mCrashesCount = value;
        }
    }
    #endregion

    private PlayerMovement mPlayerMovementScript;
    private Rigidbody2D mRigidBody;


    // Start is called before the first frame update
    void Start()
    {
        GameObject player = GameObject.Find("PLAYER_SnowFlier");
        mPlayerMovementScript = player.GetComponent<PlayerMovement>();
        mRigidBody = player.GetComponent<Rigidbody2D>();
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        if (other.collider.tag == "Ground")
        {
            if (mPlayerMovementScript.GameState != "End")
            {
                mSnowEffect.Play();
                mCrashSound.Play();
                CrashesCount += 1;

                // The push is ten times the per-frame turning torque, reversed: with mTorque 1 and
                // deltaTime 0.02 each call adds -0.02, so -0.2 in all.
                float torqueOpp = -mPlayerMovementScript.mTorque * Time.deltaTime;
                for (int i = 0; i < 10; i++)
                {
                    mRigidBody.AddTorque(torqueOpp);
                }
            }
        }
    }

    private void OnCollisionExit2D(Collision2D other)
    {
        if (other.collider.tag == "Ground")
        {
            mSnowEffect.Stop();
            //the blood sprayage after the snow goes away
            if (mPlayerMovementScript.GameState != "End")
            {
                mBloodEffect.Play();
            }
        }
    }
}
