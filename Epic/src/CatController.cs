/*
 * Runs the visible cat's behaviour as a small state machine over CatState, driven by a countdown
 * timer and by input. ChangeState plays body and tail loops on tracks 0 and 1. One-shot reactions
 * such as purring, swatting, startling and paw licking play on track 2 and return through
 * RevertToIdle to the state saved in currentIdleState. Look poses go on track 5. Update moves a
 * walking cat, watches the pointer for swats, steers the head through Cat.UpdateLookTowards and
 * calls PerformAction when timeToAction runs out.
 */
using UnityEngine;
using Spine.Unity;
using Spine;
using Steamworks;

public class CatController : MonoBehaviour
{
    public GameObject cursorPrefab;
    private GameObject tempCursor;

    int direction = 1;

    /// <summary>
    /// Added to x every frame while walking, scaled by speedMultiplier; at the top multiplier of
    /// 2.5 that is about 0.033 units a frame.
    /// </summary>
    float walkSpeed = 0.013f;

    /// <summary>
    /// Bounds for speedMultiplier, which also sets the skeleton's playback rate.
    /// </summary>
    float minSpeed = 1f;
    float maxSpeed = 2.5f;
    float speedMultiplier = 1;

    public Cat cat_Shelves;
    public Cat cat_Counter;

    /// <summary>
    /// Seconds the pointer has stayed inside the swat bounds while the cat sits; reset when the
    /// pointer leaves or a swat fires.
    /// </summary>
    private float timeInSwatBounds = 0;
    /// <summary>
    /// Set by a swat and cleared when the pointer leaves, so a pointer held still inside gets only
    /// one swat.
    /// </summary>
    private bool waitingForOutOfSwatBounds = false;

    Cat activeCat;

    CatState currentState;
    /// <summary>
    /// The state that a one-shot reaction returns to.
    /// </summary>
    CatState currentIdleState;

    /// <summary>
    /// Seconds until PerformAction runs; ResetTime rolls a new value for each state.
    /// </summary>
    float timeToAction = 0;
    /// <summary>
    /// Last choice made by LookInRandomDirection: 0 for straight, 1 to 4 for right, left, up and
    /// down.
    /// </summary>
    int lookDirection = 0;

    // Start is called before the first frame update
    void Start()
    {
        RandomActiveCat();

        //choose a random start point
        var startState = UnityEngine.Random.Range(1, 3);
        if (startState == 0)
        {
            Walk();
        }
        else if (startState == 1)
        {
            Sit();
            // ChangeState has already enabled the matching touch area, so flipping after it
            // mirrors that area along with the skeleton.
            RandomiseDirection();
            activeCat.RandomiseStartPos();
        }
        else if (startState == 2)
        {
            Sleep();
            RandomiseDirection();
            activeCat.RandomiseStartPos();
        }

        ResetTime();
    }

    private void RandomActiveCat()
    {
        // Always picks the counter cat; the shelves cat is switched off.
        SetActiveCat(cat_Counter);
    }

    private void SetActiveCat(Cat cat)
    {
        cat_Shelves.gameObject.SetActive(cat == cat_Shelves);
        cat_Counter.gameObject.SetActive(cat == cat_Counter);

        activeCat = cat;

        // While off screen, the cat is parked at x -3000 until Walk moves it to an edge.
        if (currentState == CatState.OffScreen)
        {
            var pos = activeCat.transform.position;
            pos.x = -3000;
            activeCat.transform.position = pos;
        }
    }

    private void ResetTime()
    {
        if (currentState == CatState.Walking)
        {
            // The float overload gives 0.8 to 4 seconds. The branches below use the int overload,
            // which excludes its max, so idle states wait 20 to 59 whole seconds, off screen waits
            // 5 to 59, and everything else waits 5 to 19.
            timeToAction = UnityEngine.Random.Range(0.8f, 4);
        }
        else if (currentState == CatState.Sitting || currentState == CatState.LickingPaw || currentState == CatState.Sleeping)
        {
            timeToAction = UnityEngine.Random.Range(20, 60);
        }
        else if (currentState == CatState.OffScreen)
        {
            timeToAction = UnityEngine.Random.Range(5, 60);
        }
        else
        {
            timeToAction = UnityEngine.Random.Range(5, 20);
        }
    }

    private void Walk()
    {
        ChangeState(CatState.Walking);
    }

    private void Sit()
    {
        ChangeState(CatState.Sitting);
    }

    private void Sleep()
    {
        ChangeState(CatState.Sleeping);
    }

    private void RandomiseDirection()
    {
        // Range(0, 2) yields 0 or 1, and 0 becomes -1, so left and right are equally likely.
        direction = UnityEngine.Random.Range(0, 2);
        if (direction == 0)
        {
            direction = -1;
        }
        // ScaleX takes the opposite sign of direction, and the touch areas get the same sign so
        // they stay over the mirrored art; Cat.UpdateLookTowards reads this sign to swap its side
        // weights.
        activeCat.skeleton.Skeleton.ScaleX = -direction;

        activeCat.touchArea_Sitting.transform.localScale = new Vector3(-direction, 1, 1);
        activeCat.touchArea_Sleeping.transform.localScale = new Vector3(-direction, 1, 1);
    }

    private void RandomSpeed()
    {
        ChangeSpeed(UnityEngine.Random.Range(minSpeed, maxSpeed));
    }

    /// <summary>
    /// Slow speeds fall between 1 and 1.5, fast ones between 2 and 2.5.
    /// </summary>
    private void SlowSpeed()
    {
        ChangeSpeed(UnityEngine.Random.Range(minSpeed, (minSpeed + 0.5f)));
    }

    private void FastSpeed()
    {
        ChangeSpeed(UnityEngine.Random.Range(maxSpeed - 0.5f, maxSpeed));
    }

    private void ChangeSpeed(float newSpeed)
    {
        // The multiplier is clamped to 1 to 2.5, and the same value becomes the skeleton's
        // timeScale, so animation tempo follows walk speed.
        newSpeed = Mathf.Clamp(newSpeed, minSpeed, maxSpeed);
        speedMultiplier = newSpeed;
        activeCat.skeleton.timeScale = speedMultiplier;
    }

    private void StopWalking()
    {
        ChangeState(CatState.Sitting);
    }

    private string GetRandomAnim(string[] anims)
    {
        // The array must not be empty; with no entries, Range(0, 0) returns 0 and the indexing
        // throws.
        return anims[UnityEngine.Random.Range(0, anims.Length)];
    }

    private void ChangeState(CatState newState)
    {
        // Every state change starts at normal speed; a walk may then change it through
        // LookInRandomDirection.
        ChangeSpeed(1);
        // Set first, so the first look of a walk takes the walking draw.
        currentState = newState;

        if (newState == CatState.Sitting)
        {
            // Track 0 carries the body loop and track 1 the tail loop, with the body blended in
            // over half a second.
            activeCat.skeleton.AnimationState.SetAnimation(0, activeCat.anim_Sitting, true).MixDuration = 0.5f;
            activeCat.skeleton.AnimationState.SetAnimation(1, GetRandomAnim(activeCat.anims_Tail_Sitting), true);

        }
        else if (newState == CatState.Sleeping)
        {
            activeCat.skeleton.AnimationState.SetAnimation(0, activeCat.anim_Sleeping, true).MixDuration = 0.5f;
            activeCat.skeleton.AnimationState.SetAnimation(1, GetRandomAnim(activeCat.anims_Tail_Sleeping), true);
        }
        else if (newState == CatState.Walking)
        {
            RandomiseDirection();
            // A cat walking right starts at pos_Left and one walking left starts at pos_Right, so
            // each walk crosses the whole span before Update sends the cat off screen.
            if (direction == 1)
            {
                activeCat.transform.position = activeCat.pos_Left.position;
            }
            else
            {
                activeCat.transform.position = activeCat.pos_Right.position;
            }

            LookInRandomDirection();
            
            activeCat.skeleton.AnimationState.SetAnimation(0, activeCat.anim_Walk, true).MixDuration = 0.5f;
        }

        // Only the touch area for the new state takes clicks; every other state, walking included,
        // disables both areas.
        activeCat.touchArea_Sleeping.SetActive(newState == CatState.Sleeping);
        activeCat.touchArea_Sitting.SetActive(newState == CatState.Sitting);

        ResetTime();
    }

    public void OnClick()
    {
        // A pet saves the idle state to return to, plays a one-shot purr on track 2 over the idle
        // loop and counts a catPets stat; clicks while walking, purring or in another reaction do
        // nothing.
        if (currentState == CatState.Sleeping)
        {
            currentIdleState = CatState.Sleeping;
            currentState = CatState.Purring;

            SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.catPurr1);

            var track = activeCat.skeleton.AnimationState.SetAnimation(2, activeCat.anim_SleepingPurr, false);
            track.MixDuration = 0.5f;
            track.Complete += RevertToIdle;
            SteamAchievements.IncrementStat("catPets");
        }
        else if (currentState == CatState.Sitting || currentState == CatState.LickingPaw)
        {
            SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.catPurr2);

            currentIdleState = CatState.Sitting;
            currentState = CatState.Purring;

            var track = activeCat.skeleton.AnimationState.SetAnimation(2, activeCat.anim_SittingPurr, false);
            track.MixDuration = 0.5f;
            track.Complete += RevertToIdle;
            SteamAchievements.IncrementStat("catPets");
        }
    }

    /// <summary>
    /// The head area responds only to a sitting or paw-licking cat; a sleeping cat ignores it.
    /// </summary>
    public void OnClickHead()
    {
        if (currentState == CatState.Sitting || currentState == CatState.LickingPaw)
        {
            currentIdleState = CatState.Sitting;
            currentState = CatState.Purring;

            SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.catPurr2);

            var track = activeCat.skeleton.AnimationState.SetAnimation(2, activeCat.anim_SittingPurr, false);
            track.MixDuration = 0.5f;
            track.Complete += RevertToIdle;
            SteamAchievements.IncrementStat("catPets");
        }
    }

    private void SwatMouse()
    {
        // Zeroing the timer and raising the wait flag mean the next swat needs the pointer to
        // leave the bounds and then stay back inside for over a second.
        timeInSwatBounds = 0;
        waitingForOutOfSwatBounds = true;

        // Update calls this only for a sitting cat, so the swat returns it to Sitting.
        currentIdleState = currentState;
        currentState = CatState.Swatting;

        var track = activeCat.skeleton.AnimationState.SetAnimation(2, activeCat.anim_SittingSwat, false);
        track.MixDuration = 0.5f;
        track.Complete += RevertToIdle;
    }

    private void OnFinishedSwat(TrackEntry trackEntry)
    {
        RevertToIdle(trackEntry);
    }

    public void OnLoudNoise()
    {
        // Only sleeping or sitting cats react, each with a randomly chosen startle clip.
        if (currentState == CatState.Sleeping)
        {
            currentIdleState = currentState;
            currentState = CatState.Startled;


            activeCat.skeleton.AnimationState.SetAnimation(2, GetRandomAnim(activeCat.anims_SleepingStartled), false).Complete += RevertToIdle;
        }
        else if (currentState == CatState.Sitting)
        {
            currentIdleState = currentState;
            currentState = CatState.Startled;

            activeCat.skeleton.AnimationState.SetAnimation(2, GetRandomAnim(activeCat.anims_SittingStartled), false).Complete += RevertToIdle;
        }
    }

    private void LickPaw()
    {
        if (currentState == CatState.Sitting)
        {
            currentIdleState = currentState;
            currentState = CatState.LickingPaw;

            var track = activeCat.skeleton.AnimationState.SetAnimation(2, activeCat.anim_PawLick, false);
            track.MixDuration = 0.3f;
            track.Complete += RevertToIdle;
        }
    }

    private void TailFlick()
    {
    }

    private void LookInRandomDirection()
    {
        var dir = 0;
        if (currentState == CatState.Walking)
        {
            // While walking, Range(-5, 5) yields -5 to 4, and the six values at or below 0 all
            // mean straight ahead, so a walking cat looks straight six times in ten; otherwise 0
            // to 4 gives straight one time in five.
            dir = UnityEngine.Random.Range(-5, 5);
        }
        else
        {
            dir = UnityEngine.Random.Range(0, 5);
        }

        var pose = activeCat.pose_LookStraight;

        if (dir <= 0)
        {
            dir = 0;
            pose = activeCat.pose_LookStraight;
            // The speed is rerolled from the full range only when turning back to straight;
            // staying straight keeps the current speed.
            if (lookDirection != dir)
            {
                RandomSpeed();
            }
        }
        else if (dir == 1)
        {
            pose = activeCat.pose_LookRight;
            // Looking aside slows the cat to between 1 and 1.5.
            SlowSpeed();
        }
        else if (dir == 2)
        {
            pose = activeCat.pose_LookLeft;
            SlowSpeed();
        }
        else if (dir == 3)
        {
            pose = activeCat.pose_LookUp;
            SlowSpeed();
        }
        else if (dir == 4)
        {
            pose = activeCat.pose_LookDown;
            SlowSpeed();
        }

        // A non-looping pose on track 5 with a random blend of 0.2 to 0.6 seconds.
        var track = activeCat.skeleton.AnimationState.SetAnimation(5, pose, false);

        track.MixDuration = UnityEngine.Random.Range(0.2f, 0.6f);
        

        lookDirection = dir;
    }

    private void ClearTailTrack(TrackEntry trackEntry)
    {
        // Fades track 10 out over one second; the signature fits a TrackEntry event handler.
        activeCat.skeleton.AnimationState.SetEmptyAnimation(10, 1f);
    }

    /// <summary>
    /// Shared Complete handler for every track 2 reaction: it fades track 2 out over 0.3 seconds
    /// and restores the saved idle state.
    /// </summary>
    private void RevertToIdle(TrackEntry trackEntry)
    {
        activeCat.skeleton.AnimationState.SetEmptyAnimation(2, 0.3f);
        currentState = currentIdleState;
    }

    // Update is called once per frame
    void Update()
    {
        if(currentState == CatState.Sitting)
        {
            // The pointer is taken into world space and then into the swat rect's local space, so
            // the strict bounds check works wherever the rect is placed.
            var localPos = activeCat.swatAreaBounds.InverseTransformPoint(Camera.main.ScreenToWorldPoint(GlobalReferences.GetMousePos()));

            if (localPos.x > activeCat.swatAreaBounds.rect.xMin && localPos.y > activeCat.swatAreaBounds.rect.yMin && localPos.x < activeCat.swatAreaBounds.rect.xMax && localPos.y < activeCat.swatAreaBounds.rect.yMax)
            {
                timeInSwatBounds += Time.deltaTime;
                // Time builds up only while the pointer stays inside; for example, a pointer
                // resting inside for 1.1 seconds fires one swat.
                if (timeInSwatBounds> 1 && waitingForOutOfSwatBounds == false)
                {
                    SwatMouse();
                }
            }
            else
            {
                timeInSwatBounds = 0;
                waitingForOutOfSwatBounds = false;
            }
        }

        if (currentState == CatState.Walking)
        {
            var pos = activeCat.transform.position;
            // Movement is applied per frame and is not scaled by deltaTime.
            pos.x += (walkSpeed * direction) * speedMultiplier;

            activeCat.transform.position = pos;

            // The state is set to OffScreen before RandomActiveCat so SetActiveCat parks the cat
            // at x -3000; ResetTime then gives 5 to 59 seconds before the next walk.
            if (activeCat.transform.position.x > activeCat.pos_Right.position.x || activeCat.transform.position.x < activeCat.pos_Left.position.x)
            {
                currentState = CatState.OffScreen;
                RandomActiveCat();
                ResetTime();
            }
        }

        activeCat.UpdateLookTowards(currentState);

        timeToAction -= Time.deltaTime;
        if (timeToAction <= 0)
        {
            PerformAction();
        }
    }

    /// <summary>
    /// Walking picks a new look, off screen starts a walk from an edge, and sitting licks its paw;
    /// other states only get a new timer.
    /// </summary>
    private void PerformAction()
    {
        if (currentState == CatState.Walking)
        {
            LookInRandomDirection();
        }
        else if (currentState == CatState.OffScreen)
        {
            Walk();
        }
        else if (currentState == CatState.Sitting)
        {
            LickPaw();
        }

        ResetTime();
    }
}
