/*
 * Sizes and tints a pawn's shadow every frame, in edit mode as well: OnEnable caches the part
 * sprite renderers and this object's ink renderer, then Update fits the shadow's width under body
 * and head and copies the body's tint and shake.
 */
using UnityEngine;

[ExecuteInEditMode]
public class a3PawnShadow : MonoBehaviour
{
    public a3InkSpriterMkIIIRenderer HatInkRenderer;
    private SpriteRenderer hat;
    public a3InkSpriterMkIIIRenderer HeadInkRenderer;
    private SpriteRenderer head;
    public a3InkSpriterMkIIIRenderer BodyInkRenderer;
    private SpriteRenderer body;

    private a3InkSpriterMkIIIRenderer render;
    
    private void Awake()
    {
    }

    private void OnEnable()
    {
        this.head = this.HeadInkRenderer.GetComponent<SpriteRenderer>();
        this.hat = this.HatInkRenderer.GetComponent<SpriteRenderer>();
        this.body = this.BodyInkRenderer.GetComponent<SpriteRenderer>();
        this.render = this.GetComponent<a3InkSpriterMkIIIRenderer>();
    }

    private void Update()
    {
        // Body bounds plus a half-size head box; e.g. body x -0.5..0.5 and half head 0.1..0.5 give
        // width 1, x-scale 0.88, centre 0. Only x position and x scale change.
        var halfHead = new Bounds(this.head.bounds.center, this.head.bounds.size * 0.5f);
        var bounds = this.body.bounds;
        bounds.Encapsulate(halfHead);
        var pos = this.transform.position;
        pos.x = bounds.center.x;
        this.transform.position = pos;
        var scale = this.transform.localScale;
        scale.x = bounds.size.x * 0.88f;
        this.transform.localScale = scale;
        this.render.SetColorMultiplier(this.BodyInkRenderer.Multiplier);
        this.render.InkShake = this.BodyInkRenderer.InkShake;
    }
}
