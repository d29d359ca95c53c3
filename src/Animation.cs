using System;

using UnityEngine;


/// <summary>
/// Frame-strip animation: frames lie side by side along X at row YPosition, one
/// animationFrame.width apart.
/// </summary>
public class Animation
{
    #region Variables

    /// <summary>
    /// Are we currently animating?
    /// </summary>
    public bool Active;

    /// <summary>
    /// The rectangle of the initial frame
    /// </summary>
    public Rect animationFrame;
    
    private int Framerate;

    /// <summary>
    /// The amount of frames in this animation
    /// </summary>
    private int FramesNumber;

    /// <summary>
    /// The Y position of the frames in the texture
    /// </summary>
    private int YPosition;


    private float frameTimer;

    private Texture2D texture;

    private Animation revertAnim;
    private int PlayCount = 0;
    private int cycles = 0;

    #endregion

    #region Constructors
    /// <summary>
    /// Encapsulates animation information and manages it
    /// </summary>
    /// <param name="animFrame">A rectangle containing the initial frame of the animation</param>
    /// <param name="tex">The texture to animate</param>
    /// <param name="framerate">The framerate of the animation</param>
    /// <param name="numframes">The amount of frames in the animation</param>
    /// <param name="ypos">The Y position of the child rectangles in the source rectangle</param>
    public Animation(Rect animFrame, Texture2D tex, int framerate, int numframes, int ypos)
    {
        frameTimer = 0;
        animationFrame = animFrame;
        Framerate = framerate;
        FramesNumber = numframes;
        YPosition = ypos;

        texture = tex;

    }
    #endregion

    #region Methods

    /// <summary>
    /// Updates the amount of frames
    /// </summary>
    public void Update()
    {
        if (!Active)
            return;

        frameTimer += Time.deltaTime * CTMain.GT;

        
        animationFrame.y = YPosition;
        // The frame index is the time multiplied by the framerate, rounded down. For example, at
        // framerate 8 and width 64, 0.3 seconds gives frame 2, so x is 128.
        animationFrame.x = ((int)(frameTimer / (1.0f / (float)Framerate)) * animationFrame.width);


        // Wraps at the last frame or the texture's right edge, whichever comes first. Once PlayCount
        // cycles are exceeded the animation stops and the revert animation, if any, plays.
        if (animationFrame.x >= (animationFrame.width * FramesNumber) || animationFrame.x >= texture.width)
        {
            cycles += 1;
            if (PlayCount > 0)
            {
                if (cycles > PlayCount)
                {
                    cycles = 0;
                    PlayCount = 0;
                    Stop();
                    if (revertAnim != null)
                        revertAnim.Play();
                }
            }

            animationFrame.x = 0;
            frameTimer = 0;
        }
    }

    public void Play()
    {
        frameTimer = 0;
        Active = true;
    }

    public void Play(bool StartWithRandomFrame)
    {
        int variance = 0;
        // Starting on a random frame desynchronises identical animations. The editor always starts
        // at frame 0.
        if (StartWithRandomFrame && CTMain.GameState != GameState.LevelEditor)
        {
            if (XNAGame.Instance == null)
            {
                variance = UnityEngine.Random.Range(0, FramesNumber);
            }
            else
            {
                // When XNAGame.Instance exists, the value comes from the shared RandomValQueue
                // instead of Unity's generator. It is scaled by the frame count.
                variance = (int)(CTMain.Instance.RandomValQueue.Dequeue() * FramesNumber);
            }
            
        }

        // Converts the chosen frame back into elapsed time. For example, frame 3 at framerate 8
        // starts at 0.375 seconds.
        frameTimer = (float)variance / (float)Framerate;   

        Active = true;
    }

    public void Play(int Playcount, Animation RevertAnimation)
    {
        revertAnim = RevertAnimation;
        PlayCount = Playcount;
        cycles = 0;
        frameTimer = 0;
        Active = true;
    }
    
    public void Stop()
    {
        Active = false;
    }

    #endregion

}
