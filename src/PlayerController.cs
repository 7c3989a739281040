/*
 * Drives one player character: movement and facing from the Move and Direction values that
 * Controller sets, grabbing, throwing and using an Item, and health with its on-screen gauge. Init
 * must run first, since it sets life, the animator hash, the skin textures for the player index
 * and the UI gauge. Hurt blocks further damage until FeedbackPlayer's flash ends and, once life
 * drops below zero, swaps the player for a corpse and tells Controller.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour
{
    [SerializeField] private PlayerDead playerDeadPrefab;
    [SerializeField] private UIPlayer uiPlayerPrefab;
    private UIPlayer  uIPlayer;
    [SerializeField] private Transform uiRefPoint; 

    [SerializeField] private Texture[] textBody;
    [SerializeField] private Texture[] textHead;
    private int textureIndex; 

    [SerializeField] private Renderer rendBody;
    [SerializeField] private Renderer rendHead;

    [SerializeField] private float baseSpeed; 

    public Vector2 Move { get; set; }
    public Vector2 Direction { get; set; }

    [SerializeField] private Rigidbody2D body;
    [SerializeField] private float grabRadius; 
    [SerializeField] private Transform grabPoint;
    [SerializeField] private float grabDistance;
    [SerializeField] private LayerMask grabLayers; 
    
    
    [SerializeField] private float throwingForce; 

    [SerializeField] private Animator anim;

    [SerializeField] private FeedbackPlayer feedbackPlayer;

    private int runHash; 

    [SerializeField] private float actionRate;
    private bool canDoAction = true;
    private bool canBeHurt = true;
    private float life;
    private float baseLife = 100;

    /// <summary>
    /// Speed factor from the held item's weight; it is 1 with empty hands.
    /// </summary>
    private float itemSpeed = 1; 

    [SerializeField] private Image gaugeFill;
    [SerializeField] private Color[] colorLife;

    public void Init(int index)
    {
        textureIndex = index;
        life = baseLife; 
        runHash = Animator.StringToHash("Run");

        rendBody.material.SetTexture("_BaseColorMap", textBody[index]);
        rendHead.material.SetTexture("_BaseColorMap", textHead[index]);

        // Needs an object tagged GaugeUI in the scene; the serialized gaugeFill is replaced by the
        // image of the spawned gauge.
        uIPlayer = Instantiate(uiPlayerPrefab, GameObject.FindGameObjectWithTag("GaugeUI").transform, false);
        uIPlayer.referencePoint = uiRefPoint;
        uIPlayer.player = this.transform; 
        gaugeFill = uIPlayer.gaugeFill; 
    }

    private void FixedUpdate()
    {
        body.AddForce(Move * baseSpeed * itemSpeed);

        // A squared length of 0.01 means a stick push of 0.1.
        if(Move.sqrMagnitude > 0.01f)
        {
            anim.SetBool(runHash, true); 
        } else
        {
            anim.SetBool(runHash, false); 
        }

        if(Direction.x != 0 || Direction.y != 0)
        {
            // Atan2(x, y) measures from +y; for example, Direction (1, 0) gives 90, minus 90 is 0,
            // so transform.right points along +x.
            float angle = Mathf.Atan2(Direction.x, Direction.y) * Mathf.Rad2Deg;
            transform.eulerAngles = new Vector3(0, 0, angle - 90f);
        }
    }

    private Item grabbedObject; 

    public Transform circleCastPoint; 

    public void GrabOrThrow()
    {
        if(grabbedObject == null)
        {
            // Casts along transform.right, the facing FixedUpdate sets, and hits only objects on
            // grabLayers.
            RaycastHit2D hit = Physics2D.CircleCast(circleCastPoint.position, grabRadius, transform.right, grabDistance, grabLayers);

            if(hit.transform != null)
            {
                grabbedObject = hit.transform.GetComponent<Item>(); 
                itemSpeed = grabbedObject.Grabbed(grabPoint, anim);

                
            }
        } else
        {
            // Turns this player's collider off for 0.1 s so the released item can move away
            // without touching the thrower.
            StartCoroutine(DisableCollider());
            grabbedObject.Throw(transform.right * throwingForce); 
            grabbedObject = null;
            itemSpeed = 1; 
            anim.SetTrigger(TriggerAnimator.SetIdle.ToString());

        }
    }

    public void Action()
    {
        if(grabbedObject != null && canDoAction)
        {
            grabbedObject.Use(); 

            canDoAction = false;

            // Actions stay blocked for actionRate seconds; CanDoActionAgain is found by name.
            this.Invoke(CanDoActionAgain, actionRate); 
        }
    }

    private void CanDoActionAgain()
    {
        canDoAction = true;
    }

    private void CanBeHurtAgain()
    {
        canBeHurt = true; 
    }

    public void Hurt(float damage)
    {
        if(!canBeHurt)
        {
            return; 
        }

        life -= damage;
        // At half life or below, the gauge goes from colorLife[0] toward colorLife[1] (life 25
        // gives t 0.5); above half, it goes from colorLife[2] at 100 toward colorLife[1] (life 75
        // gives t 0.5).
        if(life / baseLife <= 0.5)
        {
            gaugeFill.color = Color.Lerp(colorLife[0], colorLife[1], (life / (baseLife/2)));
        } else
        {
            gaugeFill.color = Color.Lerp(colorLife[2], colorLife[1], ((baseLife-life) / (baseLife/2)));
        }
        gaugeFill.fillAmount = life / baseLife; 
        canBeHurt = false;
        // The player cannot be hurt again until the flash coroutine calls CanBeHurtAgain.
        feedbackPlayer.Activate(CanBeHurtAgain);
        // The check is strictly below zero, so a player at exactly 0 life stays alive.
        if (life < 0)
        {
            uIPlayer.gameObject.SetActive(false);
            gameObject.SetActive(false);
            PlayerDead playerDead = Instantiate(playerDeadPrefab, transform.position, Quaternion.Euler(0, 0, Random.Range(0, 360f)));
            playerDead.Init(textBody[textureIndex], textHead[textureIndex]); 

            // Controller then stops sending input to this index.
            FindObjectOfType<Controller>().Dead(textureIndex); 
        }

        
    }

    IEnumerator DisableCollider()
    {
        GetComponent<Collider2D>().enabled = false;
        yield return new WaitForSeconds(0.1f);
        GetComponent<Collider2D>().enabled = true;

    }

}
