/*
 * Runs a side-scrolling launch game. The mouse sits on an aiming arrow until the first click fires
 * it along the arrow. After that, its horizontal speed is held at 11, and each further click
 * spends a collected lift arrow for an upward boost. Trigger hits on the mouse collect "plus"
 * pickups, or on "corn" freeze the mouse and end the game as a win once the effect finishes.
 * Dropping below mouseMinY costs one life and gives an automatic boost; losing the last life
 * reloads the scene, and the done flag halts Update once any ending begins.
 */
using UnityEngine;
using EduUtils.Interface;
using EduUtils.GameUtil;

using EduUtils.Interface.Navigation;

using EduUtils.Visual;
using EduUtils.Events;
using EduUtils.Sound;
using DG.Tweening;
public class FlyingMouseGame : MainGameScript
{
  public LifeHUD lifeHUD;
  public AudioClip clickFX;
  public AudioClip collectFX;
  public AudioClip goodFX;
  public AudioClip badFX;
  public AudioClip bamfFX;

  public float mouseLaunchForce = 1000;
  public float mouseMinY = -3.5f;
  public float mouseFlyZRotation = -60;
  public float jumpMaxForce = 15;

  [ReadOnly]
  public bool done = false;

  public ParticleSystemCleaner badEffectPrefab;
  public ParticleSystemCleaner goodEffectPrefab;
  public ParticleSystemCleaner pickupEffectPrefab;

  public Rigidbody2D mouse;

  public Transform arrow;
  public GameObject[] liftArrows;

  /// <summary>
  /// True until the first click launches the mouse; after that, clicks are read as boosts.
  /// </summary>
  bool aiming = true;

  public FollowerCam followerCam;
  public Animator mouseAnimator;

  public float startX;
  public float endX;

  public Transform greenBar;

  /// <summary>
  /// Latches after a fall below mouseMinY so only one life is lost per dip; it is cleared once the
  /// mouse climbs back above that line.
  /// </summary>
  bool isBad;

  SoundManager sManager;
  SoundClip clickFXClip;
  SoundClip goodFXClip;
  SoundClip badFXClip;
  SoundClip bamfFXClip;
  SoundClip collectFXClip;

  void Start()
  {
    SoundManager.reset();
    sManager = SoundManager.getInstance();
    clickFXClip = sManager.addSound(clickFX, "SFX");
    goodFXClip = sManager.addSound(goodFX, "SFX");
    badFXClip = sManager.addSound(badFX, "SFX");
    bamfFXClip = sManager.addSound(bamfFX, "SFX");
    collectFXClip = sManager.addSound(collectFX, "SFX");

    // Added at run time so that trigger entries on the mouse's collider reach liftArrowHit.
    mouse.gameObject.AddComponent<ColliderEventSystem>().TriggerEntered += liftArrowHit;
  }

  void liftArrowHit(ColliderEventSystem eventTarget, Collider2D other)
  {
    // Triggers are told apart by name prefix only; any other trigger is ignored.
    if (other.name.StartsWith("plus"))
    {
      Debug.Log("Collect lift arrow");
      Instantiate(pickupEffectPrefab, other.transform.position, Quaternion.identity);
      Destroy(other.gameObject);
      this.sManager.Play(collectFXClip);
      // setLiftArrowCount clamps to the number of arrow icons, so pickups beyond that are lost.
      setLiftArrowCount(getLiftArrowCount() + 1);
    }
    else if (other.name.StartsWith("corn"))
    {
      mouseAnimator.enabled = false;
      // Making the body kinematic with zero velocity holds the mouse still while the win effect
      // plays.
      this.mouse.isKinematic = true;
      this.mouse.velocity = Vector2.zero;

      Vector3 pos = new Vector3(this.mouse.transform.position.x, this.mouse.transform.position.y + 1, 0);
      sManager.Play(goodFXClip);
      Instantiate(goodEffectPrefab, pos, Quaternion.identity).ParticleSystemDone += EndGame;
      Destroy(this.mouse);
      done = true;
    }
  }


  void EndGame(ParticleSystemEvent target)
  {
    //end Game
    Debug.Log("end game good!");
    die(1);
  }

  void Update()
  {
    if (done) return;

    float barRight = -0.1214519f;
    // The bar's x scale grows linearly with the mouse's x; for example x = 235 gives (235 + 0.12)
    // / 470, about 0.5.
    greenBar.transform.localScale = new Vector3((mouse.transform.position.x - barRight) / 470, 1, 1);


    // Passing endX only sets done, which stops further updates; this branch calls neither die nor
    // the reload.
    if (this.mouse.transform.position.x >= endX)
    {
      done = true;
      return;
    }

    if (aiming)
    {
      if (Input.GetMouseButtonDown(0))
      {
        aiming = false;
        // Clearing kinematic and the parent lets physics carry the body once launchObj pushes it;
        // the camera and animation start at the same moment.
        mouse.isKinematic = false;
        this.mouse.transform.parent = null;
        this.followerCam.enabled = true;
        this.mouseAnimator.enabled = true;

        sManager.Play(bamfFXClip);
        Geom.launchObj(mouse.gameObject, arrow.position, arrow.GetChild(0).position, mouseLaunchForce);

        mouse.transform.DORotate(new Vector3(0, 0, mouseFlyZRotation), 1.5f).SetEase(Ease.Linear);
      }
    }
    else
    {   
      bool playerJump = false;
      if (Input.GetMouseButtonDown(0))
      {
        if (getLiftArrowCount() > 0)
        {
          // A boost needs a lift arrow; clicks with none left do nothing.
          setLiftArrowCount(getLiftArrowCount() - 1);
          addJump();
        }
      }

      // Horizontal speed is forced to 11 every frame, so after launch only vertical motion is left
      // to physics.
      if (mouse.velocity.x != 11)
      {
        Vector2 vel = mouse.velocity;
        vel.x = 11;
        mouse.velocity = vel;
      }

      if (mouse.transform.position.y < mouseMinY && !playerJump && !isBad)
      {

        // The rescue boost uses 1.25 times jumpMaxForce, e.g. 18.75 with the default 15.
        addJump(jumpMaxForce*1.25f);

        isBad = true;
        Debug.Log("plane fallen, take lifes here!");

        sManager.Play(badFXClip);

        ParticleSystemCleaner effect = Instantiate(badEffectPrefab, mouse.transform.position, Quaternion.identity);

        // A return of 0 ends the run, and the scene reloads through badEffectDone only after the
        // effect finishes.
        if (lifeHUD.decreaseLifes() == 0)
        {
          effect.ParticleSystemDone += badEffectDone;
          done = true;
          Destroy(mouse.gameObject);
          //note bad end game
          Debug.Log("END GAME BAD");
        }
      }

      if (mouse.transform.position.y > mouseMinY && isBad)
      {
        isBad = false;
      }
    }
  }

  void badEffectDone(ParticleSystemEvent target)
  {
    Navigator.getInstance().LoadLevel(Navigator.getInstance().currentScene);
  }

  /// <summary>
  /// Counts active icons from the start of the array and stops at the first inactive one. This
  /// relies on setLiftArrowCount keeping the active ones as a prefix; for example, active, active,
  /// inactive, active gives 2.
  /// </summary>
  int getLiftArrowCount()
  {
    int x = 0;
    for (int i = 0; i < liftArrows.Length; i++)
    {
      if (liftArrows[i].activeSelf) x++;
      else return x;
    }
    return x;
  }

  /// <summary>
  /// Clamps count to 0 through liftArrows.Length and shows exactly the first count icons; for
  /// example, 7 with 5 icons shows all 5.
  /// </summary>
  void setLiftArrowCount(int count)
  {
    if (count < 0) count = 0;
    if (count > liftArrows.Length) count = liftArrows.Length;
    for (int i = 0; i < liftArrows.Length; i++)
    {
      if (i < count) liftArrows[i].SetActive(true);
      else liftArrows[i].SetActive(false);
    }
  }

  void addJump(float overwrideForce = 0)
  {
    // Turns the vertical velocity into the force that would produce it over one physics step, so
    // the push tops up rather than adds. With vy 0.1, fixedDeltaTime 0.02, mass 1 and force 15,
    // this gives 5, so 10 is added. Under the default force mode that makes vy 0.3 after one step,
    // the same as from rest.
    float currentYVelocity = mouse.velocity.y / Time.fixedDeltaTime * mouse.mass;

    float force = jumpMaxForce;

    // Zero means no override, so jumpMaxForce is used.
    if (overwrideForce != 0) force = overwrideForce;

    // If the mouse already rises at least that fast, no force is applied and no click sound plays.
    if (force - currentYVelocity > 0)
    {
      this.sManager.Play(clickFXClip);
      mouse.AddForce(new Vector2(0, force - currentYVelocity));
    }
  }
}
