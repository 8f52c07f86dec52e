/*
 * While highlighting is on, makes the SpriteOutline on the first child pulse between transparent
 * and opaque; otherwise it keeps the outline hidden. The start and stop calls only flip a flag
 * that Update reads every frame.
 */
using UnityEngine;

public class GangsterHighlight : MonoBehaviour
{

    private bool fadeIn = true;
    /// <summary>
    /// Replaced in Start by the outline's own alpha, which is where the first pulse begins.
    /// </summary>
    private float myAlpha = 1;
    private SpriteOutline spriteGlow;
    private bool IsStartHighlight;
    Color tempColor;
	// Use this for initialization
	void Start () {
        spriteGlow = gameObject.transform.GetChild(0).GetComponent<SpriteOutline>();
        myAlpha = spriteGlow.color.a;   
        tempColor = spriteGlow.color;
	}

    public void StartHighlightGangster()
    {
        IsStartHighlight = true;
    }

    public void StopHighlightGangster()
    {
        IsStartHighlight = false;
    }
	
	// Update is called once per frame
	void Update () {
        if (IsStartHighlight)
        {
            if (fadeIn)
            {
                // The alpha moves 0.02 per frame, so one sweep from 0 to 1 takes 50 frames and its
                // speed follows the frame rate.
                myAlpha += 0.02f;
                if (myAlpha >= 1f)
                {
                    fadeIn = !fadeIn;
                }
            }
            else
            {
                myAlpha -= 0.02f;
                if (myAlpha <= 0)
                {
                    fadeIn = !fadeIn;
                }
            }
            tempColor.a = myAlpha;
        }
        else
        {
            // While off, the visible alpha is forced to 0, but myAlpha keeps its value, so the
            // next start resumes the pulse from there.
            tempColor.a = 0f;
        }
        spriteGlow.color = tempColor;

    }
}
