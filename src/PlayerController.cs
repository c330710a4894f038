/*
 * Runs a three-rail runner. Each physics step moves the body forward at a constant speed. Each
 * frame, a swipe or an axis press becomes a single action, and a small state machine turns that
 * action into a jump, a rail change or a duck. Rail changes and ducking run as coroutines that
 * animate position, roll and scale over several frames and write state_ back when they finish, so
 * the state machine and the coroutines share state_, rail_ and is_ducking_. A short downward ray
 * decides grounding, and leaving the ground forces the jumping state unless a turn is running.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public enum state_t { kJumping, kTurning, kStanding, kDucking, kWallWalking };
    public enum action_t { kJump, kTurnRight, kTurnLeft, kDuck, kNoAction };
    public state_t state_;
    action_t action_;

    [SerializeField] float jump_force_;
    [SerializeField] float speed_;
    /// <summary>
    /// Current rail, kept within -1..1 by turn; that rail's x position is rail_ * rail_gap_.
    /// </summary>
    [SerializeField] int rail_;
    [SerializeField] float rail_gap_;
    /// <summary>
    /// Seconds held fully crouched before raise begins; ducking_anim_time_ is the length of each
    /// scale animation.
    /// </summary>
    [SerializeField] float ducking_time_;
    [SerializeField] float ducking_anim_time_;
    [SerializeField] float turn_anim_time_;

    bool is_grounded_;
    /// <summary>
    /// True from the start of duck until raise finishes; landing and the end of a turn read it to
    /// choose the state to return to.
    /// </summary>
    [SerializeField] bool is_ducking_;
    Vector2 input_;

    Transform tr_;
    Rigidbody rb_;

    /// <summary>
    /// Swipe start, end and their difference in screen pixels, carried across frames between the
    /// touch's Began and Ended phases.
    /// </summary>
    Vector2 slide_dir_;
    Vector2 slide_init_pos_;
    Vector2 slide_end_pos_;

    public AudioManager am_;
    public AudioClip a_jump_;

    public GameObject ps_falling_;
    public GameObject ps_change_rail_;
    /// <summary>
    /// Offsets from the player's position where the landing and rail-change particle prefabs spawn.
    /// </summary>
    public Vector3 ps_falling_pos_;
    public Vector3 ps_change_rail_pos_left_;
    public Vector3 ps_change_rail_pos_right_;

    void Start()
    {
        tr_ = GetComponent<Transform>();
        rb_ = GetComponent<Rigidbody>();
        // Replaces any inspector value with the first AudioManager found in the scene.
        am_ = FindObjectOfType<AudioManager>();
        rail_ = 0;
        state_ = state_t.kStanding;
    }

	/// <summary>
	/// Forward motion is a plain translate along local z, separate from the jump force; inside
	/// FixedUpdate Time.deltaTime returns the fixed step.
	/// </summary>
	void FixedUpdate()
	{
        tr_.Translate(0, 0, speed_ * Time.deltaTime);
	}

    void Update()
    {
        // The action resets every frame, so an input counts only in the frame it occurs; a
        // keyboard press later in the same frame overrides a swipe.
        action_ = action_t.kNoAction;
        if(Input.touchCount > 0)
        {
            Touch t = Input.GetTouch(0);
            if(t.phase == TouchPhase.Began)
            {
                slide_init_pos_ = t.position;
            }
            else if(t.phase == TouchPhase.Ended)
            {
                slide_end_pos_ = t.position;
                slide_dir_ = slide_end_pos_ - slide_init_pos_;
                // Swipes of one pixel or less are ignored. After normalizing, 0.71 is about cos
                // 45°, which splits directions into four quarters: (300, 100) becomes about (0.95,
                // 0.32) and turns right. Horizontal is tested first, and anything not right, left
                // or up counts as a duck.
                if(slide_dir_.magnitude > 1)
                {
                    slide_dir_.Normalize();
                    if(slide_dir_.x > 0.71f)
                        action_ = action_t.kTurnRight;
                    else if(slide_dir_.x < -0.71f)
                        action_ = action_t.kTurnLeft;
                    else if(slide_dir_.y > 0.71f)
                        action_ = action_t.kJump;
                    else
                        action_ = action_t.kDuck;
                }
            }
        }

        // The ray starts 0.49 × localScale.y below the centre and reaches 0.1 further; at scale
        // 0.8 it starts 0.392 below.
        is_grounded_ = Physics.Raycast(tr_.position - new Vector3(0, tr_.localScale.y * 0.49f, 0), Vector3.down, 0.1f);

        input_.x = Input.GetAxis("Horizontal");
        input_.y = Input.GetAxis("Vertical");

        // GetButtonDown fires once per press, and the axis value only supplies the sign that picks
        // the direction.
        if(Input.GetButtonDown("Horizontal"))
        {
            if(input_.x > 0)
                action_ = action_t.kTurnRight;
            else if(input_.x < 0)
                action_ = action_t.kTurnLeft;
        }
        if(Input.GetButtonDown("Vertical"))
        {
            if(input_.y > 0)
                action_ = action_t.kJump;
            else if(input_.y < 0)
                action_ = action_t.kDuck;
        }

        // A turn keeps its own state in mid-air, and its coroutine sets jumping itself if it ends
        // off the ground.
        if(!is_grounded_ && state_ != state_t.kTurning)
            state_ = state_t.kJumping;

        // There is no case for kTurning, so input arriving during a turn is dropped.
        switch(state_)
        {
            // Turn and jump/duck are checked separately, but a frame holds one action, so at most
            // one of them starts.
            case state_t.kStanding:
                if(action_ == action_t.kTurnRight)
                    StartCoroutine(turn(rail_ + 1));
                else if(action_ == action_t.kTurnLeft)
                    StartCoroutine(turn(rail_ - 1));

                if(action_ == action_t.kJump)
                    jump();
                else if(action_ == action_t.kDuck)
                    StartCoroutine(duck());

                break;

            // Landing spawns the landing effect and returns to ducking or standing. In the air,
            // only rail changes and one duck are accepted, never a second jump.
            case state_t.kJumping:
                if(is_grounded_)
                {
                    if(ps_falling_)
                        Instantiate(ps_falling_, tr_.position + ps_falling_pos_, Quaternion.identity);
                    if(is_ducking_)
                        state_ = state_t.kDucking;
                    else
                        state_ = state_t.kStanding;
                }
                else
                {
                    if(action_ == action_t.kTurnRight)
                        StartCoroutine(turn(rail_ + 1));
                    else if(action_ == action_t.kTurnLeft)
                        StartCoroutine(turn(rail_ - 1));

                    if(action_ == action_t.kDuck && !is_ducking_)
                        StartCoroutine(duck());
                }
                break;

            // A jump can start from a crouch; because is_ducking_ stays true, landing returns to
            // ducking only if raise has not finished yet.
            case state_t.kDucking:
                if(action_ == action_t.kTurnRight)
                    StartCoroutine(turn(rail_ + 1));
                else if(action_ == action_t.kTurnLeft)
                    StartCoroutine(turn(rail_ - 1));

                if(action_ == action_t.kJump)
                    jump();
                break;
        }
    }

    /// <summary>
    /// Uses AddForce's default mode, so jump_force_ is a force accumulated for the next physics
    /// step rather than an impulse.
    /// </summary>
    void jump()
    {
        rb_.AddForce(Vector3.up * jump_force_);
        am_.PlaySfx(a_jump_, 0.2f);
        state_ = state_t.kJumping;
    }

    System.Collections.IEnumerator turn(int rail)
    {
        // A target outside -1..1 ends the coroutine at once, so pushing past an outer rail does
        // nothing.
        if(rail < -1 || rail > 1)
            yield break;

        // Ducking is sampled once, so a body that starts the turn crouched slides without rolling
        // even if it stands up mid-turn.
        bool ducking = is_ducking_;

        rail_ = rail;
        state_ = state_t.kTurning;
        float time = 0.0f;
        float starting_pos = tr_.position.x;
        // The target x is absolute: rail 1 with rail_gap_ 2 ends at x = 2, wherever the turn
        // started.
        float ending_pos = rail * rail_gap_;

        if(ps_change_rail_)
        {
            if(ending_pos > starting_pos)
                Instantiate(ps_change_rail_, tr_.position + ps_change_rail_pos_right_, Quaternion.identity);
            else
                Instantiate(ps_change_rail_, tr_.position + ps_change_rail_pos_left_, Quaternion.identity);
        }

        Vector3 starting_rot = tr_.rotation.eulerAngles;
        float ending_rot;

        // Moving toward lower x adds 90° of z rotation, and moving toward higher x subtracts it.
        if(starting_pos > ending_pos)
            ending_rot = starting_rot.z + 90.0f;
        else
            ending_rot = starting_rot.z - 90.0f;

        while(time < turn_anim_time_)
        {
            tr_.position = new Vector3(Mathf.Lerp(starting_pos, ending_pos, time / turn_anim_time_), tr_.position.y, tr_.position.z);
            if(!ducking)
                tr_.rotation = Quaternion.Euler(starting_rot.x, starting_rot.y, Mathf.Lerp(starting_rot.z, ending_rot, time / turn_anim_time_));
            time += Time.deltaTime;
            yield return null;
        }

        // Roll is reset to identity rather than starting_rot, which clears any other rotation too.
        if(!ducking)
            tr_.rotation = Quaternion.identity;

        // is_grounded_ holds the value from this frame's Update, because coroutines resume after
        // Update.
        if(!is_grounded_)
            state_ = state_t.kJumping;
        else if(is_ducking_)
            state_ = state_t.kDucking;
        else
            state_ = state_t.kStanding;

        // The loop exits before the lerp fraction reaches 1, so x is snapped to the exact target.
        if(tr_.position.x != ending_pos)
            tr_.position = new Vector3(ending_pos, tr_.position.y, tr_.position.z);
    }

    /// <summary>
    /// Shrinks height to half of the scale at call time over ducking_anim_time_, holds it for
    /// ducking_time_, then hands off to raise.
    /// </summary>
    System.Collections.IEnumerator duck()
    {
        state_ = state_t.kDucking;
        is_ducking_ = true;
        float time = 0.0f;
        Vector3 starting_sca = tr_.localScale;
        Vector3 ducking_sca = new Vector3(tr_.localScale.x, tr_.localScale.y * 0.5f, tr_.localScale.z);
        while(time < ducking_anim_time_)
        {
            tr_.localScale = Vector3.Lerp(starting_sca, ducking_sca, time / ducking_anim_time_);
            time += Time.deltaTime;
            yield return null;
        }
        yield return new WaitForSeconds(ducking_time_);
        StartCoroutine(raise());
    }

    System.Collections.IEnumerator raise()
    {
        float time = 0.0f;
        Vector3 starting_sca = tr_.localScale;
        // The target height is the constant 0.8, not the scale saved by duck, and as in the other
        // loops the last frame stops just short of it.
        Vector3 standup_sca = new Vector3(tr_.localScale.x, 0.8f, tr_.localScale.z);
        while(time < ducking_anim_time_)
        {
            tr_.localScale = Vector3.Lerp(starting_sca, standup_sca, time / ducking_anim_time_);
            time += Time.deltaTime;
            yield return null;
        }
        is_ducking_ = false;
        // A turn in progress keeps its state, since turn chooses the state itself when it ends.
        if(state_ != state_t.kTurning)
            state_ = state_t.kStanding;
    }

    /// <summary>
    /// TutorialManager reads this to test for the middle rail, 0.
    /// </summary>
    public int rail()
    {
        return rail_;
    }
}
