/*
 * Runs a round-based matching game. Each round draws a target group, dresses the three flowers
 * with the target and two other groups in random order, and shows the target on the bee. Clicking
 * a flower plays its voice clip, and its check button scores it against the target, costing a life
 * on a miss. A hit, or two misses, makes the trunk water the right flower. The game then wins if
 * the randomizer is exhausted, or fades the screen, and the fade callback starts the next round
 * and unlocks the flowers.
 */
using DG.Tweening;
using EduUtils.Common;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Sound;
using EduUtils.Visual;
using EduUtils.Visual.FadeScreen;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

namespace Scripts.Games.cap5.Game3
{
    public class FlowersHappyGame : MainGameScript
    {
        [SerializeField] private LifeHUD lifeHUD;
        [SerializeField] private AudioClip[] flowersClips;
        [SerializeField] private AudioClip goodFX;
        [SerializeField] private AudioClip badFX;

        [SerializeField] private GameObject waterDrop;

        [SerializeField] private Transform trunk;
        [SerializeField] private ParticleSystemCleaner starsFX;
        [SerializeField] private Flower[] flowers;
        [SerializeField] private BeeController bee;

        private Randomizer groupRandomizer;
        private SoundManager _sManager;
        private SoundClip _goodClip;
        private SoundClip _badClip;
        private SoundClip[] _flowerClips;
        private FadeScreen _fadeScreen;
        private int _badClicks;


        void Start()
        {
            InitializeSoundManager();
            foreach (var flower in flowers)
            {
                flower.FlowerClicked += OnFlowerClicked;
            }

            // The first flower's group children define the pool for every draw, so all flowers are
            // expected to share the same groups.
            groupRandomizer = new Randomizer(flowers[0].GroupSequence.children);
            _fadeScreen = FadeScreen.CreateFadeScreen(FadeState.INVISIBLE, "foreground9");
            _fadeScreen.FadeEvent += OnFade;
            DoAsk();
        }

        private void OnFade(FadeScreen target, FadeState state)
        {
            switch (state)
            {
                // The fade started after a solved round arrives here: FINISHED draws the next
                // round, and INVISIBLE unlocks the flowers that the solved round had locked.
                case FadeState.FINISHED:
                    DoAsk();
                    break;
                case FadeState.INVISIBLE:
                {
                    foreach (var flower in flowers)
                    {
                        flower.CanClick = true;
                    }

                    break;
                }
                default:
                    break;
            }
        }


        private void InitializeSoundManager()
        {
            SoundManager.reset();
            _sManager = SoundManager.getInstance();
            _goodClip = _sManager.addSound(goodFX, "SFX");
            _badClip = _sManager.addSound(badFX, "SFX");
            _sManager.addSounds(flowersClips, "VOICE");
            _flowerClips = new SoundClip[flowersClips.Length];
            for (int i = 0; i < flowersClips.Length; i++)
            {
                _flowerClips[i] = _sManager.addSound(flowersClips[i], "VOICE");
            }
        }

        private void DoAsk()
        {
            // The bee is shown this value, and OnFlowerClicked judges answers against
            // groupRandomizer.randomRule.getLastBlock().
            var flowerCorrect = groupRandomizer.getRandom();
            Randomizer distractorRandom = new Randomizer(flowers[0].GroupSequence.children);
            // A fresh randomizer is made each round and blocks the target, so neither distractor
            // repeats it.
            distractorRandom.randomRule.addBlock(flowerCorrect);
            var flowerValues = new int[] { flowerCorrect, distractorRandom.getRandom(), distractorRandom.getRandom() };

            ArrayUtils.randomize(ref flowerValues);

            // flowerValues has exactly three entries, so this loop needs flowers to hold no more
            // than three elements.
            for (int i = 0; i < flowers.Length; i++)
            {
                flowers[i].SetFlower(flowerValues[i]);
            }

            bee.MoveBee(flowerCorrect);
            _badClicks = 0;
        }


        SoundClip GetFlowerClip(Flower flower)
        {
            var clipName = flower.ToString();

            // The clip is found by name equality with Flower.ToString. Its index then picks the
            // registered SoundClip at the same position in _flowerClips.
            var matchingClip = System.Array.Find<AudioClip>(flowersClips, clip => { return clip.name == clipName; });

            var index = System.Array.IndexOf(flowersClips, matchingClip);

            return _flowerClips[index];
        }

        private void OnFlowerClicked(int flowerIndex, Flower flower, string action)
        {
            if (action == "playSound")
            {
                // A clip that is already playing is not restarted, so repeated clicks don't stack
                // the voice.
                if (SoundManager.getInstance().IsPlaying(GetFlowerClip(flower)))
                {
                    return;
                }

                SoundManager.getInstance().Play(GetFlowerClip(flower));
                return;
            }

            if (flower.GroupSequence.CurrentChildIndex == groupRandomizer.randomRule.getLastBlock())
            {
                if (action == "check")
                {
                    _goodClip.Play();
                }

                Debug.Log("Correct");
                foreach (var g in flowers)
                {
                    g.CanClick = false;
                }

                bee.Complete();
                // Flag 1 (check_last) delays the good sound until the drop lands, because a manual
                // check has already played it above.
                DoTrunkAnimation(flower, action == "check" ? 0 : 1);
                return;
            }

            _badClip.Play();
            Debug.Log("Incorrect");
            flower.SetFlowerState(2);
            // Lives are checked before the miss counter, so losing the last life ends the game
            // even on a first miss.
            if (lifeHUD.decreaseLifes() <= 0)
            {
                bee.Complete();
                die((int)END_GAME.DEFEAT);
                return;
            }

            _badClicks++;

            // With three flowers, two misses leave only the right one. That flower is answered
            // automatically by recursing with "check_last", which takes the correct branch and
            // returns.
            if (_badClicks >= 2)
            {
                bee.Complete();
                var lastOne = System.Array.Find(flowers,
                    f => f.GroupSequence.CurrentChildIndex == groupRandomizer.randomRule.getLastBlock());
                OnFlowerClicked(lastOne.GroupSequence.CurrentChildIndex, lastOne, "check_last");
            }
        }

        private void DoTrunkAnimation(Flower target, int flag = -1)
        {
            // The trunk lines up with the target's x and descends to y 5. It releases a drop 0.25
            // left of and 1.15 below its position, then rises back to y 7 while the drop falls.
            trunk.transform.setX(target.transform.position.x);
            trunk.transform.DOMoveY(5, 1).SetEase(Ease.Linear).OnComplete(() =>
            {
                var position = trunk.position;
                var dropPosition = new Vector3(position.x - 0.25f, position.y - 1.15f, position.z);
                var drop = Instantiate(waterDrop, dropPosition, Quaternion.identity).transform;

                drop.DOMoveY(target.DropPosition.localPosition.y, 1).SetEase(Ease.Linear).OnComplete(() =>
                {
                    if (flag == 1)
                    {
                        _goodClip.Play();
                    }
                    Destroy(drop.gameObject);
                    target.SetFlowerState(1);
                    var fx = Instantiate(starsFX, target.transform.position, Quaternion.identity);
                    // The outcome waits for the stars to finish. If groupRandomizer has no numbers
                    // left, the game is won; otherwise the fade leads through OnFade to the next
                    // round.
                    fx.ParticleSystemDone += (particleSystem) =>
                    {
                        if (!groupRandomizer.randomRule.hasNumbersLeft())
                        {
                            Debug.Log("END GAME");
                            die((int)END_GAME.VICTORY);
                        }
                        else
                        {
                            _fadeScreen.FadeInOut(0.7f, 0.5f);
                        }
                    };
                });

                trunk.transform.DOMoveY(7, 1).SetEase(Ease.Linear);
            });
        }
    }
}
