// Stand-in for the Unity engine: renderers, sprites, textures, audio, Animator and ParticleSystem. Nothing is drawn
// and nothing is heard: sounds print one line when they start and last their clip's length in game time.
namespace UnityEngine
{
    /// <summary>
    /// Plain data holders for sprites, renderers, audio and particles, timed against Time.time
    /// instead of drawing or playing anything. AudioSource and ParticleSystem count as playing from
    /// Play until their length runs out. With playOnAwake set, each calls Play when the engine
    /// enables it.
    /// </summary>
    public class Texture2D : Object
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int width { get; }
        public int height { get; }
    }

    public class Sprite : Object
    {
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }

        /// <summary>pivot is normalised (0..1) as in Unity; the size in world units is rect / pixelsPerUnit.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100) =>
            new Sprite { rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit };

        public Bounds bounds => new Bounds(
            new Vector3((rect.width / 2 - pivot.x) / pixelsPerUnit, (rect.height / 2 - pivot.y) / pixelsPerUnit),
            new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit));
    }

    public class Material : Object
    {
        public Vector2 mainTextureOffset;
    }

    public class Renderer : Component
    {
        [SerializeField] Material m_Material;
        public string sortingLayerName = "Default";
        public int sortingOrder;

        public Material material => m_Material ??= new Material();

        /// <summary>
        /// Every renderer here except a SpriteRenderer with a sprite, LineRenderer included, gets a
        /// zero-size box at its transform's position. Unity instead sizes the box to what the
        /// renderer draws, such as a line's points.
        /// </summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;

        public override Bounds bounds
        {
            get
            {
                if (sprite == null)
                {
                    return base.bounds;
                }
                Bounds local = sprite.bounds;
                Vector3 s = transform.lossyScale;
                // The box size is the sprite's size times lossyScale, so rotation does not change
                // it. Unity instead gives the world-space box around the rotated sprite.
                return new Bounds(transform.TransformPoint(local.center),
                    new Vector3(Mathf.Abs(local.size.x * s.x), Mathf.Abs(local.size.y * s.y), 0));
            }
        }
    }

    public class LineRenderer : Renderer
    {
        [SerializeField] Vector3[] m_Positions = new Vector3[0];

        public int positionCount
        {
            get => m_Positions.Length;
            set => System.Array.Resize(ref m_Positions, value);
        }

        public void SetPosition(int index, Vector3 position) => m_Positions[index] = position;
    }

    public class AudioClip : Object
    {
        public int samples { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency == 0 ? 0 : (float)samples / frequency;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool playOnAwake;
        bool playing;
        float startTime;

        public bool isPlaying => playing && !destroyed && clip != null && (loop || Time.time - startTime < clip.length);

        public void Play()
        {
            playing = true;
            startTime = Time.time;
            Engine.Print("sound: " + (clip == null ? "" : clip.name));
        }

        public void Stop() => playing = false;

        internal override void OnEngineEnable()
        {
            if (playOnAwake && !playing)
            {
                Play();
            }
        }
    }

    public class Animator : Behaviour
    {
        /// <summary>The state last played (host side: Unity would animate it).</summary>
        public string CurrentState { get; private set; }

        public void Play(string stateName) => CurrentState = stateName;
    }

    /// <summary>Emits nothing; it is alive for duration seconds after it starts playing (on enable when playOnAwake).</summary>
    public class ParticleSystem : Component
    {
        public float duration = 1;
        public bool playOnAwake = true;
        bool playing;
        float startTime;

        public bool isPlaying => playing && Time.time - startTime < duration;

        public void Play()
        {
            playing = true;
            startTime = Time.time;
        }

        public bool IsAlive(bool withChildren = true)
        {
            if (isPlaying)
            {
                return true;
            }
            if (withChildren)
            {
                foreach (ParticleSystem child in GetComponentsInChildren<ParticleSystem>())
                {
                    if (child != this && child.isPlaying)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        internal override void OnEngineEnable()
        {
            if (playOnAwake && !playing)
            {
                Play();
            }
        }
    }
}
