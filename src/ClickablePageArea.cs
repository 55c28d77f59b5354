using System;
using EduUtils.Events;
using EduUtils.Interface.VirtualRevista.Areas.Internal;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Invisible sprite-backed area on a book page that reports clicks and hovers along with its
/// metadata string.
/// </summary>
public class ClickablePageArea : MonoBehaviour
{
    [SerializeField]
    [ReadOnly]
    string _metadata;
    
    public string Metadata { get { return _metadata; } private set {_metadata = value;}}
    public bool CaptureEvents = true;

    /// <summary>
    /// OnAreaClick() Relevant parameter is metadata. To retrieve it use Metadata property of this class
    /// OnAreaOver() Relevant parameter is metadata. To retrieve it use Metadata property of this class
    /// OnAreaExit() No relevant paramenters, the collider has exited the ClickablePageArea trigger
    /// </summary>
    public event Action<string> OnAreaClick;
    public event Action<string> OnAreaOver;
    public event Action OnAreaExit;
    
    

    private SpriteRenderer _areaRenderer;
    private Vector4 _overlayColorVector = new Vector4(.25f,.25f,.25f, .25f); 
    public void Start()
    {
        // InitArea must run before the first OVER or EXIT event, because ShowOverlay uses the
        // renderer that InitArea creates.
        gameObject.AddComponent<MouseEventSystem>().MouseEvent += OnBookAreaClick;
        MouseEventProccessor.Instance.captureMouseMouveEvents = true;
        
    }

    /// <summary>
    /// The texture used to draw a page area in the book should be the same one used to draw here, 
    /// centered in all vector 1,1
    /// Used because a same area can be used to draw many tiles, 
    /// So we need to instantiate new sprites and delegate the handling of a texture with a predefined size
    /// </summary>
    public void InitArea(Rect rect, string metadata)
    {
        Metadata = metadata;
        transform.position = rect.center;
        string layer = "layer5";
        // Rect is in world units and Sprite.Create defaults to 100 pixels per unit, so a 2x1 rect
        // needs 200x100 pixels; the texture must be at least that large.
        Sprite sprite = Sprite.Create(Resources.Load<Texture2D>("Draw/rect"), new Rect(0,0,rect.width*100, rect.height*100), new Vector2(.5f,.5f));
        _areaRenderer = gameObject.AddComponent<SpriteRenderer>();
        _areaRenderer.sprite = sprite;
        _areaRenderer.sortingLayerName = layer;
        // Starts fully transparent; only hovering tints it.
        _areaRenderer.color = Vector4.zero;
        var collider = gameObject.AddComponent<BoxCollider2D>();
        // Taken from the sprite's own bounds, since the collider size is local and the object's
        // scale applies to it.
        collider.size = _areaRenderer.sprite.bounds.size;
    }
    
    private void OnBookAreaClick(GameObject target, MouseEventType type)
    {
        if( type == MouseEventType.CLICK)
        {
            if (CaptureEvents) OnAreaClick?.Invoke(Metadata);
        }
        if( type == MouseEventType.OVER)
        {
            if (CaptureEvents)
            {
                OnAreaOver?.Invoke(Metadata);
                ShowOverlay(true);
            }
        }
        else if( type == MouseEventType.EXIT)
        {
            if (CaptureEvents)
            {
                OnAreaExit?.Invoke();
                ShowOverlay(false);
            }
        }
    }

    public void ShowOverlay(bool show)
    {
        // Vector4 converts to Color; the overlay is a grey at 25% alpha.
        _areaRenderer.color = show ? _overlayColorVector : Vector4.zero;
    }
}
