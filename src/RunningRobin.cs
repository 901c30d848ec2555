/*
 * Drives a runner who jumps on mouse click under hand-written gravity and plays animation elements
 * for running, jumping, falling, eating and a power-up. Vertical motion runs in FixedUpdate
 * against a floor height taken at Start. Update and the landing code share the jump animation's
 * frame to hold and resume it. Hits start a frozen fall sequence that stops the background and
 * spawner until StandToRun ends. Each passed trigger raises a counter whose target ends the game
 * with the power-up. Input and landing subscriptions live in gameoverClean and are disposed when
 * gameover turns true.
 */
using UniRx;
using System;
using System.Linq;
using UnityEngine;

public class RunningRobin : MonoBehaviour {

    public Collider2D collisionCollider;

    public float gravityConstant;

    public float jumpStrength;


    public AfterEffectElement jumpAnimation;
    public AfterEffectElement runAnimation;

    public int jumpHoldFrame;
    public int jumpEndFrame;

    private float yFloor;
    private float verticalVelocity;
    private bool isJumping;
    public SpawnInLine passedDisp;

    Subject<int> obsPass = new Subject<int>();
    int _passScore;
    /// <summary>
    /// Every change to the count is pushed to obsPass and to the on-screen display, so increments
    /// must go through this property.
    /// </summary>
    int passed { get { return _passScore; } set { _passScore = value; obsPass.OnNext(value); passedDisp.dispValue = value; } }


    ObserveValue<float> obsVertical;
    public SpawnBG spawner;

    private bool gameover;
    private bool frozenAnim;

    ObserveValue<bool> obsGameOver;

    Element fxBg;

    CompositeDisposable gameoverClean = new CompositeDisposable();
    Subject<float> bikerVelocity = new Subject<float>();

    void Start () {
        verticalVelocity = 0;
        // The starting height is the ground: physics clamps to it, and jumping and the
        // run-on-landing check compare against it.
        yFloor = this.transform.position.y;
        isJumping = false;
        // Runs whenever the jump animation stops. Running starts only if it stopped at
        // jumpEndFrame, so the pause at the hold frame does not switch to running.
        jumpAnimation.onStopEvent = TransitionToRunning;
        // Jump on mouse down.
        Observable
            .EveryUpdate().Where( x => Input.GetMouseButtonDown(0))
            .Where( x => !gameover)
            .Where(_ => !frozenAnim)
            .Subscribe(x => Jump()).AddTo(gameoverClean);

        var fall = RegisterElement.Get("Fall");
        
        obsVertical = new ObserveValue<float>(() => this.transform.position.y);
        // Play the running animation if we've hit the ground.
        obsVertical.OnChange
            .Where(x => Mathf.Approximately(this.transform.position.y, yFloor))
            .Where(x => !fall.isPlaying)
            .Where(_ => !frozenAnim)
            .Subscribe(x => { runAnimation.Play(); })
            .AddTo(gameoverClean);

        obsGameOver = new ObserveValue<bool>(() => gameover);
        obsGameOver.EveryFrame();
        // A change to true disposes gameoverClean, which ends the click-to-jump and landing
        // subscriptions and the two ObserveValue objects added below.
        obsGameOver.OnChange.Where(x => x == true).Subscribe(_ => {gameoverClean.Dispose(); print("GameOver"); });
        obsVertical.EveryFrame();

        gameoverClean.Add(obsGameOver);
        gameoverClean.Add(obsVertical);
        // Not part of gameoverClean. When the count equals passedDisp.numToGen (for example the
        // 10th pass with numToGen 10), PlayWeightLoss runs one second later.
        obsPass.Where(x => x == passedDisp.numToGen).Delay(TimeSpan.FromSeconds(1f)).Subscribe(_ => { PlayWeightLoss(); });
	}


    void OnDisable() {
        // Marking the game over blocks any further jumps through the gameover filter.
        gameover = true;
    }

    void OnDestroy() {
        gameoverClean.Dispose();
    }

    void FixedUpdate () {
        ApplyPhysics();
	}

	// Update is called once per frame
	void Update () {
	    
        // Pauses the jump animation when it reaches the frame before jumpHoldFrame. ApplyPhysics
        // replays it on landing only if it sits at that frame.
        if (isJumping && jumpAnimation.isPlaying &&
            jumpAnimation.afterAffectAnim.currentFrame == jumpHoldFrame - 1) {
            jumpAnimation.Stop();
        }

	}

    private void TransitionToRunning()
    {
        if (jumpAnimation.afterAffectAnim.currentFrame == jumpEndFrame)
        {
            runAnimation.Play();
        }

    }

    /// <summary>
    /// Handles the animations and the vertical velocity gain.
    /// </summary>
    void Jump () {
        // A jump needs the runner on the floor, not already jumping and not frozen by a fall
        // sequence.
        if(isJumping || !Mathf.Approximately(this.transform.position.y, yFloor) || frozenAnim) return;
        isJumping = true;
        verticalVelocity += jumpStrength;
        jumpAnimation.Play();
    }

    void ApplyPhysics()
    {
        // change velocity in base of gravity
        verticalVelocity += gravityConstant*Time.fixedDeltaTime;
        // find new height and compare to floor.
        
        var newHeight = transform.position.y + verticalVelocity*Time.fixedDeltaTime;
        if (newHeight <= yFloor)
        {
            // Translating by the difference puts y exactly at yFloor, and the landing and jump
            // checks depend on that.
            transform.Translate(new Vector3(0, yFloor - transform.position.y, 0));
            verticalVelocity = 0;
            // if we were on a jump animation startup, trigger the next animation.
            if (isJumping && jumpAnimation.afterAffectAnim.currentFrame == jumpHoldFrame - 1)
            {
                jumpAnimation.Play();
            }
            isJumping = false;
        }
        else
        {
            transform.Translate(new Vector3(0, newHeight - transform.position.y, 0));   
        }

    }

    void OnHit (string what) {
        // The string "candy" plays the eating sequence; any other string plays a plain fall.
        if (what == "candy") {
            PlayEat();
        }
        else {
            PlayFallRun();
        }
    }

    void OnTrig(string what) {
        passed += 1;
        print(passed);
    }

    private void PlayEat() {

        // Chains Fall into Eat into StandToRun. Every link goes into one CompositeDisposable that
        // ChainStand disposes when StandToRun stops, so chains do not pile up from hit to hit.
        var fallElement = RegisterElement.Get("Fall");
        var eatElement = RegisterElement.Get("Eat");
        var standElement = RegisterElement.Get("StandToRun");
        var dispose = new CompositeDisposable();
        fallElement.ChainTo(eatElement).AddTo(dispose);
        eatElement.ChainTo(standElement).AddTo(dispose);
        eatElement.OnStartedPlaying.Subscribe(_ => {
            
        }).AddTo(dispose);
        ChainStand(dispose);
        fallElement.Play();
    }

    /// <summary>
    /// Freezes play while a fall sequence runs: the background and spawner stop and frozenAnim
    /// blocks jumping and the running restart. When StandToRun stops, its handler disposes the
    /// whole chain and restores all three.
    /// </summary>
    private void ChainStand(CompositeDisposable dispose) {
            var standElement = RegisterElement.Get("StandToRun");
        var BG = RegisterElement.Get("BG");
            standElement.OnStoppedPlaying.Subscribe(_ => {
                dispose.Dispose();
                spawner.StartSpawner();
                runAnimation.Play();
                BG.Play();
                frozenAnim = false;
            }).AddTo(dispose);
        BG.Stop();
        frozenAnim = true;
        spawner.StopSpawner();
    }

    private void PlayFallRun() {
        var fallElement = RegisterElement.Get("Fall");
        var standElement = RegisterElement.Get("StandToRun");
        var dispose = new CompositeDisposable();
        fallElement.ChainTo(standElement).AddTo(dispose);
        ChainStand(dispose);
        fallElement.Play();

    }

    /// <summary>
    /// Stops running, the background and the spawner, and plays Powerup. Setting gameover then
    /// disposes the input and landing subscriptions.
    /// </summary>
    private void PlayWeightLoss() {
        var powerupElement = RegisterElement.Get("Powerup");
        var BG = RegisterElement.Get("BG");
        runAnimation.Stop();
        BG.Stop();
        spawner.StopSpawner();
        powerupElement.Play();
        gameover = true;
    }
}
