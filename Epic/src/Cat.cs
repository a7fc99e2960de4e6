/*
 * Turns a Spine cat's head toward the mouse pointer. Start finds the face bone and parks four
 * looping look poses on tracks 5 to 8 at zero alpha. Each frame the controller passes in its
 * state, UpdateLookTowards turns the pointer's angle around the face bone into a weight per pose,
 * and GetDisplacement eases each track's alpha toward that weight. The public animation names,
 * touch areas, swat bounds and edge positions are read by the controller, which plays the cat's
 * body animations.
 */
using System;
using UnityEngine;
using Spine.Unity;
using Spine;

public class Cat : MonoBehaviour
{
    public Transform[] catPositions;
    public GameObject touchArea_Sleeping;
    public GameObject touchArea_Sitting;
    public RectTransform swatAreaBounds;
    public SkeletonGraphic skeleton;

    [SpineBone()]
    public string faceBone;

    private Bone bone;
    private Vector3 lookTargetPos;

    [SpineAnimation()]
    public string move_Sit;
    [SpineAnimation()]
    public string move_LayDown;
    [SpineAnimation()]
    public string anim_Sitting;
    [SpineAnimation()]
    public string anim_SittingPurr;

    [SpineAnimation()]
    public string anim_SittingSwat;

    [SpineAnimation()]
    public string[] anims_SittingStartled;
    [SpineAnimation()]
    public string anim_SittingScared;

    [SpineAnimation()]
    public string anim_PawLick;

    [SpineAnimation()]
    public string anim_Sleeping;
    [SpineAnimation()]
    public string anim_SleepingPurr;
    [SpineAnimation()]
    public string anim_SleepingPaw;
    [SpineAnimation()]
    public string anim_SleepyWake;
    [SpineAnimation()]
    public string[] anims_SleepingStartled;

    [SpineAnimation()]
    public string anim_Walk;

    [SpineAnimation()]
    public string[] anims_Tail_Sitting;
    [SpineAnimation()]
    public string[] anims_Tail_Sleeping;

    [SpineAnimation()]
    public string anim_Blink;

    [SpineAnimation()]
    public string pose_LookLeft;
    [SpineAnimation()]
    public string pose_LookRight;
    [SpineAnimation()]
    public string pose_LookStraight;
    [SpineAnimation()]
    public string pose_LookUp;
    [SpineAnimation()]
    public string pose_LookDown;

    /// <summary>
    /// Walk endpoints: a walk starts at one of these and ends once the cat's x passes beyond either
    /// of them.
    /// </summary>
    public Transform pos_Left;
    public Transform pos_Right;

    /// <summary>
    /// Alpha change per second for the look tracks; at 4, a pose fades fully in or out in a quarter
    /// of a second.
    /// </summary>
    private float lookSpeed = 4;

    /// <summary>
    /// Entries for the looping look poses, blended by changing Alpha rather than by replacing
    /// animations.
    /// </summary>
    private TrackEntry track_LookLeft;
    private TrackEntry track_LookRight;
    private TrackEntry track_LookUp;
    private TrackEntry track_LookDown;

    // Start is called before the first frame update
    void Start()
    {
        // FindBone gives null if the skeleton has no bone of that name, and then UpdateLookTowards
        // does nothing.
        bone = skeleton.Skeleton.FindBone(faceBone);

        // Each pose loops on its own track so all four can be weighted at once; alpha 0 keeps them
        // hidden until the pointer comes near.
        track_LookRight = skeleton.AnimationState.SetAnimation(5, pose_LookRight, true);
        track_LookLeft = skeleton.AnimationState.SetAnimation(6, pose_LookLeft, true);
        track_LookUp = skeleton.AnimationState.SetAnimation(7, pose_LookUp, true);
        track_LookDown = skeleton.AnimationState.SetAnimation(8, pose_LookDown, true);

        track_LookRight.Alpha = 0;
        track_LookLeft.Alpha = 0;
        track_LookUp.Alpha = 0;
        track_LookDown.Alpha = 0;
    }

    public void RandomiseStartPos()
    {
        if (catPositions.Length > 0)
        {
            // The integer Random.Range excludes its upper bound, so every index it returns is
            // valid.
            transform.position = catPositions[UnityEngine.Random.Range(0, catPositions.Length)].position;
        }
    }

    public void UpdateLookTowards(CatState catState)
    {
        if (bone != null)
        {
            float lookUp = 0;
            float lookDown = 0;
            float lookLeft = 0;
            float lookRight = 0;
            // In any other state all weights stay 0, so the head eases back to neutral.
            if (catState == CatState.Sitting || catState == CatState.Purring || catState == CatState.Swatting)
            {
                var screenPos = Camera.main.ScreenToWorldPoint(GlobalReferences.GetMousePos());
                // Bone coordinates are scaled by 100 and then put through the skeleton's
                // transform, so they can be compared with the pointer's world position.
                Vector2 myPos = skeleton.transform.TransformPoint(new Vector3(bone.WorldX * 100, bone.WorldY * 100));
                // A pointer farther than 4 world units away leaves all weights at 0.
                if (Vector2.Distance(myPos, screenPos) < 4)
                {
                    // offset points from the pointer to the face, so a pointer straight to the
                    // right of the face gives an angle of 180 and one straight above gives -90.
                    var offset = myPos - (Vector2)screenPos;
                    var angle = Vector2.SignedAngle(Vector2.right, offset);

                    float absVal = Mathf.Abs(angle);

                    // Worked example: a pointer up and to the right at 45 degrees gives an angle
                    // of -135, so lookRight = 0.5, lookLeft clamps from -0.5 to 0, lookUp =
                    // (180-135)/90 = 0.5 and lookDown stays 0.
                    lookRight = (absVal - 90) / 90;
                    lookRight = Mathf.Clamp01(lookRight);

                    lookLeft = (90 - absVal) / 90;
                    lookLeft = Mathf.Clamp01(lookLeft);

                    // A negative angle means the pointer is above the face; the weight peaks at 1
                    // straight above and falls to 0 toward either side.
                    if (angle < 0)
                    {
                        if (absVal > 90)
                        {
                            lookUp = (180 - absVal) / 90;
                        }
                        else
                        {
                            lookUp = absVal / 90;
                        }
                    }
                    lookUp = Mathf.Clamp01(lookUp);

                    // A positive angle means the pointer is below the face, weighted the same way
                    // as up.
                    if (angle > 0)
                    {
                        if (absVal > 90)
                        {
                            lookDown = (180 - absVal) / 90;
                        }
                        else
                        {
                            lookDown = absVal / 90;
                        }
                    }
                    lookDown = Mathf.Clamp01(lookDown);
                }
            }
            // A negative ScaleX mirrors the art, so screen right is the skeleton's left and the
            // two side weights trade places.
            if (skeleton.Skeleton.ScaleX < 0)
            {
                var ogRight = lookRight;
                lookRight = lookLeft;
                lookLeft = ogRight;
            }
            // Adding a capped step instead of assigning makes the head turn smoothly over several
            // frames.
            track_LookRight.Alpha += GetDisplacement(track_LookRight, lookRight);
            track_LookLeft.Alpha += GetDisplacement(track_LookLeft, lookLeft);
            track_LookUp.Alpha += GetDisplacement(track_LookUp, lookUp);
            track_LookDown.Alpha += GetDisplacement(track_LookDown, lookDown);
        }
    }

    /// <summary>
    /// Returns the signed step that moves alpha toward look by at most lookSpeed times the frame
    /// time, and never past it; for example, alpha 0.95 with look 1 and a cap of 0.064 gives +0.05,
    /// which lands exactly on the target.
    /// </summary>
    private float GetDisplacement(TrackEntry track, float look)
    {
        var dir = 1;
        if (track.Alpha > look)
        {
            dir = -1;
        }
        var dif = Mathf.Abs(look - track.Alpha);
        var val = Mathf.Clamp(lookSpeed * Time.deltaTime, 0, dif);

        return dir * val;
    }
}
