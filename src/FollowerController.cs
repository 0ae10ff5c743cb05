/*
 * Base behaviour for a follower that is driven by its subclasses. It holds the shared state:
 * follow and home flags, life, movement scratch values, materials and sound references. Start
 * gathers the AudioSource of every child of "Sounds" into walkSounds, picks a random current walk
 * sound and looks up the shared damage sound under the game camera. Damage lowers life, plays that
 * sound unless it is already playing, and notifies the GameManagerTest on the "GameManager"-tagged
 * object. When life reaches zero or below, Damage calls goHome and then starts waitToLive. Most
 * other methods are empty virtual hooks.
 */
using UnityEngine;

[System.Serializable]
public class FollowerController : MonoBehaviour
{
    protected Transform mesh;

    protected Animation anim;

    protected Renderer mRender;

    public Material normalMat;

    public Material damageMat;

    [HideInInspector]
    public bool shouldFollow = false;

    protected Transform toFollow;

    protected Transform mallaTransform;

    public float speed = 1f;

    protected bool shouldUpdate = false;

    protected Vector3 moveDirection;

    protected float gravity;

    protected Vector3 goToPoint;

    private float heightControler = 2;

    protected bool moving = false;

    protected float slowDown = 1;

    protected float mDistance;

    protected int animState = 0;

    protected float horizontalVelocity = 0;

    public float mGravity = 9;

    protected Vector3 offMesshDir;

    [HideInInspector]
    public int numFollower;

    private int upDown;

    [HideInInspector]
    public int goToHome = 0;

    [HideInInspector]
    public bool inPlatform = false;

    [HideInInspector]
    public int isBusy = 0;

    /// <summary>
    /// Starts at 1, so by default a single Damage call brings it to 0 and sends the follower home.
    /// </summary>
    [HideInInspector]
    public int life = 1;

    protected MayaController mMmayaController;

    public AudioSource[] walkSounds;

    protected AudioSource currentWalk;

    protected AudioSource damageSound;

    public GameObject alertObject;

    public virtual void Start()
    {

        int mCount = 0;

        walkSounds = new AudioSource[11];

        foreach (Transform mSound in transform.Find("Sounds"))
        {
            walkSounds[mCount] = (AudioSource) mSound.GetComponent(typeof(AudioSource));
            mCount++;
        }

        // Random.Range with ints excludes the upper bound, so with 4 sound children the index is 0
        // to 3.
        currentWalk = walkSounds[Random.Range(0, mCount)];
        damageSound = (AudioSource)GameObject.Find("00GameCamera/Sounds/antDamage").GetComponent(typeof(AudioSource));

    }

    public virtual System.Collections.IEnumerator activePlatform(Transform mPlatform)
    {

        yield return null;
    }

    public virtual void desactivePlatform()
    {
    }

    public virtual void Damage()
    {
        life --;
        if(!damageSound.isPlaying){
            damageSound.Play();
        }
        ( (GameManagerTest) GameObject.FindGameObjectWithTag("GameManager").GetComponent(typeof(GameManagerTest))).damageTime();

        // goHome runs before the coroutine starts, so the follower is already heading home while
        // the revival timer counts.
        if (life <= 0)
        {
            goHome();
            StartCoroutine(waitToLive());

        }
    }

    public virtual System.Collections.IEnumerator waitToLive()
    {

        // After 10 seconds life is restored to 3 and goToHome becomes 3.
        yield return new WaitForSeconds(10);
        goToHome = 3;
        life = 3;
    }

    public virtual void goHome()
    {
    }

    public virtual void Update()
    {
    }

    public virtual void animation()
    {
    }

    public virtual void normalMove()
    {
    }

    public virtual void OnCollisionEnter(Collision collision)
    {
    }

    public virtual void Main()
    {
    }
}
