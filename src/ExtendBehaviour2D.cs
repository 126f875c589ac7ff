/*
 * Caches this object's Transform and optional components in public fields that hide the inherited
 * Component shortcuts of the same names. Subclasses that override Awake must call base.Awake, or
 * these fields stay null.
 */
using UnityEngine;

public class ExtendBehaviour2D : MonoBehaviour
{
    #region ### Caching ###
    [HideInInspector]
    public new Rigidbody2D rigidbody2D;
    
    [HideInInspector]
    public new Transform transform;
    
    [HideInInspector]
    public new Camera camera;
    
    [HideInInspector]
    public new Animation animation;
    
    [HideInInspector]
    public new Renderer renderer;
    #endregion

    /// <summary>
    /// On Awake()
    /// </summary>
    public virtual void Awake()
    {
        // GetComponent returns null when the component is absent, so for example camera is null on
        // any object without a Camera.
        this.transform = this.gameObject.transform;
        this.rigidbody2D = this.gameObject.GetComponent<Rigidbody2D>();
        this.camera = this.gameObject.GetComponent<Camera>();
        this.animation = this.gameObject.GetComponent<Animation>();
        this.renderer = this.gameObject.GetComponent<Renderer>();
    }
}
