/*
 * Until PlayerMovement reports "End", each physics step rewrites the score text as spins minus
 * crashes, read from the two cached scripts. Once the state is "End", the text stops changing and
 * the restart button is shown. LateUpdate moves this object to the followed object's position, 20
 * units back on z.
 */
using UnityEngine;
using UnityEngine.UI;

public class FollowScript : MonoBehaviour
{
    [SerializeField] GameObject mThingToFollow;
    [SerializeField] GameObject mPlayersHead;
    [SerializeField] Text mResultCalc;
    [SerializeField] Button mRestartButton;

    private PlayerMovement mPlayerMovementScript;
    private CrashDetection mCrashDetectionScript;

    private int mPointsSum;

    // Start is called before the first frame update
    void Start()
    {
        mPlayerMovementScript = mThingToFollow.GetComponent<PlayerMovement>();
        mCrashDetectionScript = mPlayersHead.GetComponent<CrashDetection>();
        mRestartButton.gameObject.SetActive(false);
    }

    void FixedUpdate()
    {
        if (mPlayerMovementScript.GameState != "End")
        {
            // Points can go below zero: 3 spins and 5 crashes give -2.
            mPointsSum = mPlayerMovementScript.SpinsCount - mCrashDetectionScript.CrashesCount;
            mResultCalc.text = mPlayerMovementScript.SpinsCount.ToString() + " Spins  - " 
                + mCrashDetectionScript.CrashesCount.ToString() + " Damage  = " 
                + mPointsSum.ToString() + " Points";
        }
        else
        {
            mRestartButton.gameObject.SetActive(true);
        }
    }

    void LateUpdate()
    {
        transform.position = mThingToFollow.transform.position + new Vector3(0f, 0f, -20f);
    }
}
