/*
 * Animates firebug icons flying across a canvas along randomised curves. Activation reads
 * FlyingFirebugControllerArgs (or defaults), uses the given container or creates its own canvas,
 * loads the sprite and builds a pool of AnimatedFirebug objects. Firebugs are spawned directly
 * through SpawnFirebug or through a queue of delays consumed in GameUpdate. Each frame also
 * advances the live firebugs, releases those that have arrived, plays the arrive and collect
 * sounds through one throttler, and raises the spawned, arrived and queue-depleted events.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Audio;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Utils;
using Assets.Scripts.Game.Audio;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Controller
{
    /// <summary>
    /// Null positions become Vector3.zero; with the default duration of 0, a firebug counts as
    /// complete on its first update.
    /// </summary>
    class FlyingFirebugControllerArgs
    {
        public FlyingFirebugControllerArgs(RectTransform container = null, Vector3? startPosition = null, Vector3? endPosition = null, float duration = 0f, float scale = 1f)
        {
            Container = container;
            StartPosition = startPosition ?? Vector3.zero;
            EndPosition = endPosition ?? Vector3.zero;
            Duration = duration;
            Scale = scale;
        }

        public Vector3 StartPosition { get; set; }
        public Vector3 EndPosition { get; set; }
        public float Duration { get; set; }
        /// <summary>
        /// When null, activation creates a root canvas named FIREBUG_CANVAS_NAME instead.
        /// </summary>
        public RectTransform Container { get; private set; }
        public float Scale { get; private set; }
    }

    class FlyingFirebugController : AbstractCanvasController
    {
        public static readonly SpriteAssetID FIREBUG_SPRITE = new SpriteAssetID("Textures/UI/firebug", "firebug");

        public const string FIREBUG_CANVAS_NAME = "FireBugAnimationCanvas";

        public const int SORT_ORDER = 10;

        public event Action OnFirebugArrived;
        public event Action OnFirebugSpawned;
        public event Action OnSpawnQueueDepleted;

        private PooledList<AnimatedFirebug> firebugs;
        /// <summary>
        /// Each entry is the delay in seconds before one spawn, counted from the previous spawn;
        /// only the front entry is ever decremented.
        /// </summary>
        private List<float> spawnQueue;
        private FlyingFirebugControllerArgs args;
        private RectTransform container;

        private readonly AudioThrottler audioThrottler;
        private AudioClip arriveSound;
        private AudioClip collectSound;


        public FlyingFirebugController(GameManager gameManager, AbstractController parent) : base(gameManager, parent, true)
        {
            spawnQueue = new List<float>();
            audioThrottler = new AudioThrottler(gameManager.AudioManager, 0.08f);
        }

        /// <summary>
        /// Returns 0 until activation has built the pool.
        /// </summary>
        public int ActiveFirebugCount => firebugs != null ? firebugs.Count : 0;

        public override TaskChain GetInitialisationTasks(object initData = null)
        {
            var tasks = base.GetInitialisationTasks(initData);

            tasks.Add(CreateLoadAssetsTask( Game.Audio.AudioDefines.SoundFX.FirebugArrive
                                          , Game.Audio.AudioDefines.SoundFX.FirebugCollect));

            tasks.AddFunctionCallTask(() =>
            {
                // Runs after the load task in the chain, so the clips are available by then.
                arriveSound = (AudioClip)GetLoadedObject(Game.Audio.AudioDefines.SoundFX.FirebugArrive);
                collectSound = (AudioClip)GetLoadedObject(Game.Audio.AudioDefines.SoundFX.FirebugCollect);
            });

            return tasks;
        }

        public override TaskChain GetActivationTasks(object activationData = null)
        {
            // Read immediately rather than inside a task, so args is set before any of the queued
            // tasks run.
            args = activationData is FlyingFirebugControllerArgs ? (FlyingFirebugControllerArgs)activationData : new FlyingFirebugControllerArgs();

            var tasks = base.GetActivationTasks(activationData);

            tasks.AddFunctionCallTask(() =>
            {
                container = args.Container ?? CreateEmptyRootElement(FIREBUG_CANVAS_NAME);
            });

            tasks.Add(CreateLoadAssetsTask(FIREBUG_SPRITE));

            tasks.AddFunctionCallTask(() =>
            {
                // New pool entries are built lazily with the sprite loaded by the preceding task
                // and parented to the container.
                firebugs = new PooledList<AnimatedFirebug>(() =>
                {
                    var firebug = new AnimatedFirebug();
                    firebug.Init(container, GetLoadedObject(FIREBUG_SPRITE) as Sprite);
                    return firebug;
                });

                // The container must carry a Canvas; its sortingOrder of 10 draws it above
                // canvases with lower orders.
                container.GetComponent<Canvas>().sortingOrder = SORT_ORDER;
            });

            return tasks;
        }
        
        public override void GameUpdate(float dt)
        {
            base.GameUpdate(dt);

            // Spends this frame's time across the queue; for example, [0.1, 0.1, 0.1] with dt 0.25
            // spawns two firebugs and leaves 0.05 on the third.
            if (spawnQueue.Count > 0)
            {
                float dtRemaining = dt;
                while (dtRemaining > 0f)
                {
                    float queuedTime = spawnQueue[0];
                    if (queuedTime <= dtRemaining)
                    {
                        dtRemaining -= queuedTime;
                        SpawnFirebug();
                        spawnQueue.RemoveAt(0);

                        // The depleted event fires once, when the last queued spawn happens, and
                        // any leftover frame time is discarded.
                        if (spawnQueue.Count == 0)
                        {
                            if (OnSpawnQueueDepleted != null)
                            {
                                OnSpawnQueueDepleted();
                            }
                            break;
                        }
                    }
                    else
                    {
                        queuedTime -= dtRemaining;
                        spawnQueue[0] = queuedTime;
                        break;
                    }
                }
            }

            for (int i = firebugs.Count - 1; i >= 0; --i)
            {
                var firebug = firebugs[i];
                firebug.GameUpdate(dt);
                if (firebug.IsComplete)
                {
                    // An arrived firebug is returned to the pool and hidden, then the arrive sound
                    // and event follow.
                    firebugs.DestroyObj(firebug);
                    firebug.Destroy();
                    audioThrottler.Play(AudioChannelType.SFX, arriveSound);

                    if (OnFirebugArrived != null)
                    {
                        OnFirebugArrived();
                    }
                }
            }
        }

        /// <summary>
        /// Per-call overrides replace only the positions; duration and scale always come from args.
        /// </summary>
        public void SpawnFirebug(Vector3? overrideStartPosition = null, Vector3? overrideEndPosition = null)
        {
            Vector3 startPos = overrideStartPosition ?? args.StartPosition;
            Vector3 endPos = overrideEndPosition ?? args.EndPosition;

            AnimatedFirebug firebug = firebugs.CreateObj();
            firebug.Setup(startPos, endPos, args.Duration, args.Scale);

            if (OnFirebugSpawned != null)
            {
                OnFirebugSpawned();
            }

            audioThrottler.Play(AudioChannelType.SFX, collectSound);
        }

        /// <summary>
        /// Queues amount spawns spaced by interval; for example, (3, 0.2) spawns at 0.2, 0.4 and
        /// 0.6 seconds, and an amount of 0 or less queues nothing.
        /// </summary>
        public void QueueFirebugsToSpawn(int amount, float interval)
        {
            for (int i = 0; i < amount; ++i)
            {
                spawnQueue.Add(interval);
            }
        }

        /// <summary>
        /// These setters only affect later spawns, because Setup bakes positions and duration into
        /// each firebug's curves.
        /// </summary>
        public void SetStartPosition(Vector3 position)
        {
            args.StartPosition = position;
        }

        public void SetEndPosition(Vector3 position)
        {
            args.EndPosition = position;
        }

        public void SetFlightDuration(float duration)
        {
            args.Duration = duration;
        }

        /// <summary>
        /// Hides every pooled firebug through the clear callback.
        /// </summary>
        public void PurgeFirebugs()
        {
            firebugs.Clear(f => f.Destroy());
        }
    }

    /// <summary>
    /// One pooled firebug image whose position follows separate X and Y curves, each with three
    /// keys.
    /// </summary>
    class AnimatedFirebug
    {
        private RectTransform firebug;

        /// <summary>
        /// The size is this fraction of the root's height; for example, a 1080-unit root gives a
        /// 75.6-unit square.
        /// </summary>
        public float FIREBUG_SPRITE_TO_SCREEN_HEIGHT_RATIO = 0.07f;
        public float MIDPOINT_VARIANCE = 0.1f;
        /// <summary>
        /// Where the middle key falls, as a fraction of duration, before ±MIDPOINT_VARIANCE is
        /// applied.
        /// </summary>
        public float X_MIDPOINT = 0.5f;
        public float Y_MIDPOINT = 0.35f;

        public AnimatedFirebug()
        {
        }

        public bool IsComplete => Progress >= Duration;
        public float Progress { get; private set; }
        public float Duration { get; private set; }

        public AnimationCurve YCurve { get; private set; }
        public AnimationCurve XCurve { get; private set; }

        public void Init(RectTransform rootTransform, Sprite firebugSprite)
        {
            GameObject newGameObject = new GameObject("Firebug");
            Image image = newGameObject.AddComponent<Image>();
            image.sprite = firebugSprite;
            image.preserveAspect = true;
            newGameObject.transform.SetParent(rootTransform);

            firebug = (RectTransform)newGameObject.transform;

            float size = FIREBUG_SPRITE_TO_SCREEN_HEIGHT_RATIO * rootTransform.rect.height;
            firebug.sizeDelta = new Vector2(size, size);
        }

        /// <summary>
        /// Resets Progress so that a pooled instance can be reused, then activates it.
        /// </summary>
        public void Setup(Vector3 start, Vector3 end, float duration, float scale)
        {
            Progress = 0f;
            Duration = duration;
            XCurve = BuildRandomCurve(duration, start.x, end.x, X_MIDPOINT);
            YCurve = BuildRandomCurve(duration, start.y, end.y, Y_MIDPOINT);

            firebug.localScale = Vector3.one * scale;
            firebug.gameObject.SetActive(true);
        }

        /// <summary>
        /// For example, duration 1, start 0, end 100 and midpoint 0.5 put the middle key at a time
        /// in [0.4, 0.6] with a value of 50 plus a value in [-10, 10].
        /// </summary>
        private AnimationCurve BuildRandomCurve(float duration, float start, float end, float midpoint)
        {
            AnimationCurve curve = new AnimationCurve();

            //Add start time
            curve.AddKey(0f, start);

            //Add midpoint time - adjusted with variance
            float mpTime = UnityEngine.Random.Range(midpoint - MIDPOINT_VARIANCE, midpoint + MIDPOINT_VARIANCE) * duration;

            //Find position 50% of the way between the start & end points
            float amount = end - start;
            float mpValue = amount / 2f;

            //Then adjust it by +/- 10% of the amount
            float mpValueMod = UnityEngine.Random.Range(-MIDPOINT_VARIANCE, MIDPOINT_VARIANCE) * amount;

            float start2Middle = start + mpValue + mpValueMod;
            curve.AddKey(mpTime, start2Middle);

            //Add end time
            curve.AddKey(duration, end);
            return curve;
        }

        public void GameUpdate(float dt)
        {
            Progress += dt;
            Vector3 position = new Vector3();

            position.x = XCurve.Evaluate(Progress);
            position.y = YCurve.Evaluate(Progress);

            // Sets the world position, so start and end must be given in world space.
            firebug.position = position;
        }

        public void Destroy()
        {
            // Deactivates rather than destroys so that the pool can reuse the object.
            firebug.gameObject.SetActive(false);
        }
    }
}
