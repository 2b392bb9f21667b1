/*
 * Controls a side-scrolling player. FixedUpdate reads the horizontal axis into Rigidbody velocity,
 * flips the sprite and sets the Speed animator float, and movement is frozen while playerTalking
 * is set. Entering a trigger tagged Interactable stores that Interactable and shows its prompt;
 * Space then hides the prompt, sets talking and starts its dialogue. DisplayInteractUI shows the
 * prompt again and clears talking after 0.5 seconds. A movement hint child is shown only in the
 * Spring scene and is switched off once the player has walked.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerBehaviour : MonoBehaviour
{
    #region Variables and References
    public float speed;
    private SpriteRenderer sprite;
    private Animator animator;
    private Rigidbody2D rb;
    private bool playerTalking;

    /// <summary>
    /// Holds at most one Interactable: the first one entered, until the player leaves it.
    /// </summary>
    private Interactable interactObj;

    /// <summary>
    /// Once set, these flags are never cleared.
    /// </summary>
    private bool walkRight;
    private bool walkLeft;
    private GameObject movementInstructions;
    private Animator movementInstructAnim;
    private GameObject rightArrow;
    private GameObject leftArrow;
    private Animator rightArrowAni;
    private Animator leftArrowAni;
    #endregion

    #region Default Unity States
    void Start()
    {
        // sets all the necessary components before the game starts
        sprite = GetComponent<SpriteRenderer>();
        animator = GetComponent<Animator>();
        rb = GetComponent<Rigidbody2D>();

        // The player needs a child named ButtonInstructions with an Animator.
        movementInstructions = transform.Find("ButtonInstructions").gameObject;
        movementInstructAnim = movementInstructions.GetComponent<Animator>();
        if (SceneManager.GetActiveScene().name == "Spring")
        {
            movementInstructions.SetActive(true);
        }
        else
        {
            movementInstructions.SetActive(false);
        }
    }

    void Update()
    {
        Interact();
    }

    void FixedUpdate()
    {
        Movement();

        // After the first step either way, this sets On to false on every physics step.
        if (walkLeft || walkRight)
        {
            movementInstructAnim.SetBool("On", false);
        }
    }
    #endregion

    #region Controls
    void Movement()
    {
        float horizontalMovement = Input.GetAxis("Horizontal");

        if (!playerTalking)
        {
            // Moves the player left or right
            rb.velocity = new Vector2(horizontalMovement * speed * Time.fixedDeltaTime, rb.velocity.y);

            // Abs makes the walk animation play in both directions.
            animator.SetFloat("Speed", Mathf.Abs(horizontalMovement));

            // Checks the direction of which the player is facing.
            if (horizontalMovement > 0)
            {
                walkRight = true;
                sprite.flipX = true;
            }
            else if (horizontalMovement < 0)
            {
                walkLeft = true;
                sprite.flipX = false;
            }
        }
        else
        {
            // Only horizontal velocity is zeroed, so vertical motion such as gravity continues
            // while talking.
            rb.velocity = new Vector2(0, rb.velocity.y);
            animator.SetFloat("Speed", 0);
        }
    }

    void Interact()
    {
        // Checking playerTalking stops Space from restarting a dialogue that is already running.
        if (interactObj != null && !playerTalking)
        {
            // if the player is interacting and presses the button, it notifies the the interact item to do something
            if (Input.GetKeyDown(KeyCode.Space))
            {
                SetPlayerTalking(true);
                interactObj.DisplayInteractUI(false);
                interactObj.TriggerDialogue();
            }
        }
    }
    #endregion

    #region Other functions
    /// <summary>
    /// interactObj must be non-null here. The 0.5 s delay keeps Interact from reacting to Space
    /// during that time.
    /// </summary>
    public void DisplayInteractUI()
    {
        interactObj.DisplayInteractUI(true);
        Invoke("StopTalking", 0.5f);
    }

    void StopTalking()
    {
        playerTalking = false;
    }

    public void SetPlayerTalking(bool _isTalking)
    {
        playerTalking = _isTalking;
    }
    #endregion

    #region Trigger Functions
    void OnTriggerEnter2D(Collider2D collider)
    {
        // If the item touches the item with the tag 'Interactable', display the interact icon
        if (collider.CompareTag("Interactable"))
        {
            // A second interactable entered while one is held is ignored.
            if (interactObj == null)
            {
                interactObj = collider.GetComponent<Interactable>();
                interactObj.DisplayInteractUI(true);
            }
        }
    }


    void OnTriggerExit2D(Collider2D collider)
    {
        // if the player exits out of the trigger, stop displaying the interact icon
        if (collider.CompareTag("Interactable"))
        {
            // Only leaving the stored interactable clears it; leaving another one does nothing.
            if (interactObj != null && collider.GetComponent<Interactable>() == interactObj)
            {
                interactObj.DisplayInteractUI(false);
                interactObj = null;
            }
        }
    }
    #endregion
}
